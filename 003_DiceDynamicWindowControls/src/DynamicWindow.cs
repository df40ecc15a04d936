/*
 * Base window for windows whose Content is a DynamicGrid, giving subclasses helpers that find grid
 * children by name and change their text, visibility or image. Each setter first checks dispatcher
 * access: on the UI thread it acts directly, otherwise it re-invokes itself synchronously through
 * Dispatcher.Invoke, where the check then passes. When the grid reports its config loaded, the
 * subclass hook runs, texts are refreshed, and an optional base64 sound is loaded that plays each
 * time the window becomes visible. The static IsModeDesign flag is shared across the process and
 * read by the controls when choosing design or run-time behaviour.
 */
using Dice.DynamicWindow.Data;

using Serilog;

using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Dice.DynamicWindow.Controls
{
   public abstract class DynamicWindow : Window
   {
      private static readonly ILogger _log = Serilog.Log.ForContext<DynamicWindow>();

      /// <summary>
      /// Configuration courante
      /// </summary>
      public abstract DynamicAspectData Aspect
      {
         get;
         protected set;
      }

      /// <summary>
      /// Null until a config with a non-empty wave element has been loaded.
      /// </summary>
      public SoundPlayer Sound;

      protected abstract object MajTextesDelegate(object args);

      /// <summary>
      /// Static, so switching it affects every window and control loaded afterwards.
      /// </summary>
      public static bool IsModeDesign { get; set; }

      public DynamicWindow()
      {
         this.IsVisibleChanged += DynamicWindow_IsVisibleChanged;
      }

      /// <summary>
      /// Joue le son de la fenêtre
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void DynamicWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // IsVisibleChanged fires on both show and hide; only becoming visible plays, and
         // SoundPlayer.Play returns without waiting for the end of the sound.
         if (IsVisible && Sound != null) { Sound.Play(); }
      }

      /// <summary>
      /// Les données de configuration sont chargées
      /// </summary>
      /// <param name="grid"></param>
      internal void ConfigDataLoaded(DynamicGrid grid, XElement config)
      {
         _log.Information("ConfigDataLoaded : {0}", grid.Name);

         if (config != null)
         {
            // Order matters: the subclass hook runs before texts are refreshed, and the sound is
            // loaded last.
            OnConfigDataLoaded(grid);
            this.MajTextes();

            XElement xmlSon = config?.Element("wave");
            if (!string.IsNullOrEmpty(xmlSon?.Value))
            {
               // Invalid base64 makes Convert.FromBase64String throw, and nothing here catches it;
               // the stream is rewound to 0 so the player reads the wave from its start.
               byte[] soundData = Convert.FromBase64String(xmlSon.Value);
               MemoryStream ms = new();
               ms.Write(soundData, 0, soundData.Length);
               ms.Position = 0;
               this.Sound = new(ms);
            }
         }
         else
         {
            _log.Error("Configuration fenêtre '{0}' absent !", grid.Name);
         }
      }

      /// <summary>
      /// La configuration est chargée
      /// </summary>
      /// <param name="grid"></param>
      protected virtual void OnConfigDataLoaded(DynamicGrid grid)
      {
      }

      /// <summary>
      /// Mets à jour les libellés
      /// </summary>
      public void MajTextes()
      {
         try
         {
            // Runs synchronously on the UI thread; failures in dispatching are logged, not thrown.
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(DoMajTextesDelegate), null);
         }
         catch (Exception ex)
         {
            _log.Error(ex, "MajTextes exception");
         }
      }

      /// <summary>
      /// Actualisation des libellés
      /// </summary>
      /// <param name="arg"></param>
      /// <returns></returns>
      private object DoMajTextesDelegate(object args)
      {
         object ret = null;
         try
         {
            // Exceptions from the subclass are logged and the result stays null.
            ret = MajTextesDelegate(args);
         }
         catch (Exception ex)
         {
            _log.Error(ex, "DoMajTextesDelegate exception");
         }
         return ret;
      }

      /// <summary>
      /// Met à jour un label dans le thread Ui ( diffusion / déffusion ... )
      /// </summary>
      /// <param name="name"></param>
      /// <param name="obj"></param>
      protected void LabelContent(string name, object obj)
      {
         if (this.CheckAccess())
         {
            // Silently does nothing when Content is not a DynamicGrid or no label has that name.
            if (this.Content is DynamicGrid grid)
            {
               grid.FindLabel(name)?.SetContent(obj);
            }
         }
         else
         {
            // Re-enters this method on the UI thread, where CheckAccess then succeeds; the caller
            // blocks until it finishes.
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { LabelContent(name, obj); return null; }), null);
         }
      }

      /// <summary>
      /// Met à jour un label dans le thread Ui ( diffusion / déffusion ... )
      /// </summary>
      /// <param name="name"></param>
      /// <param name="args"></param>
      protected void LabelContentFormat(string name, params object[] args)
      {
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               grid.FindLabel(name)?.ContentFormat(args);
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { LabelContentFormat(name, args); return null; }), null);
         }
      }

      /// <summary>
      /// Change la visibilité d'un élément
      /// </summary>
      /// <param name="name"></param>
      /// <param name="visible"></param>
      protected void SetVisibility(string name, bool visible)
      {
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               if (grid.FindConfigControl(name) is FrameworkElement element)
               {
                  // Elements owned by another dispatcher are skipped silently rather than changed.
                  if (element.CheckAccess())
                  {
                     element.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
                  }
               }
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { SetVisibility(name, visible); return null; }), null);
         }
      }

      /// <summary>
      /// Change la visibilité d'un élément dont le nom commence par ...
      /// </summary>
      /// <param name="prefixe"></param>
      /// <param name="visible"></param>
      protected void SetVisibilityStartWith(string prefixe, bool visible)
      {
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               // Applies to every control whose name starts with the prefix, as returned by the
               // grid.
               foreach (FrameworkElement element in grid.FindConfigControlStartWith(prefixe).Cast<FrameworkElement>())
               {
                  if (element != null && element.CheckAccess())
                  {
                     element.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
                  }
               }
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { SetVisibilityStartWith(prefixe, visible); return null; }), null);
         }
      }

      /// <summary>
      /// Lit la visibilité d'un élément
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      protected bool GetVisibility(string name)
      {
         // False when Content is not a DynamicGrid, the name is unknown, or the element is Hidden
         // or Collapsed; unlike the setters, this reads without marshaling to the UI thread.
         bool visible = false;

         if (this.Content is DynamicGrid grid)
         {
            if (grid.FindConfigControl(name) is FrameworkElement element)
            {
               visible = element.Visibility == Visibility.Visible;
            }
         }

         return visible;
      }

      /// <summary>
      /// Change l'image d'un élément
      /// </summary>
      /// <param name="name"></param>
      /// <param name="image"></param>
      protected void SetImage(string name, byte[] image)
      {
         // Raw bytes are passed to the named DynamicImage; a name that resolves to another control
         // type is ignored. The Bitmap and ImageSource overloads below follow the same path.
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               (grid.FindConfigControl(name) as DynamicImage)?.SetImage(image);
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { SetImage(name, image); return null; }), null);
         }
      }

      /// <summary>
      /// Change l'image d'un élément
      /// </summary>
      /// <param name="name"></param>
      /// <param name="image"></param>
      protected void SetImage(string name, Bitmap image)
      {
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               (grid.FindConfigControl(name) as DynamicImage)?.SetImage(image);
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { SetImage(name, image); return null; }), null);
         }
      }

      /// <summary>
      /// Change l'image d'un élément
      /// </summary>
      /// <param name="name"></param>
      /// <param name="image"></param>
      protected void SetImage(string name, ImageSource image)
      {
         if (this.CheckAccess())
         {
            if (this.Content is DynamicGrid grid)
            {
               (grid.FindConfigControl(name) as DynamicImage)?.SetImage(image);
            }
         }
         else
         {
            this.Dispatcher?.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(_ => { SetImage(name, image); return null; }), null);
         }
      }
   }
}
