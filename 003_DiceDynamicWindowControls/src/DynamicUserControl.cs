/*
 * Builds a nested control, or a fixed design-time control in design mode, from an XML element,
 * then places it and fills it with child labels, images, buttons and further nested user controls.
 * Placement, size, visibility and the Mandatory flag come from this instance's own config element,
 * looked up by Name, while the list of children comes from a config shared per Type and read
 * through the Aspect. LoadConfigData clears and rebuilds the children and is re-entered
 * recursively for nested user controls. In design mode, the editing form can save the geometry
 * back and reload it, and selection redraws the dashed outline. Changes are reported upward
 * through ContentModified.
 */
using Dice.DynamicWindow.Controls.Config;
using Dice.DynamicWindow.Data;

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using System.Globalization;

namespace Dice.DynamicWindow.Controls
{
   /// <summary>
   /// Element de configuration
   /// </summary>
   ///
   public class DynamicUserControl : UserControl, IConfigControl, IConfigContainer
   {
      /// <summary>
      /// Creates the control from the element's Type attribute through its IConfigContainer
      /// constructor; in design mode the Type attribute is ignored and one fixed design type is
      /// created instead, so all nested controls look alike there.
      /// </summary>
      public static DynamicUserControl Load(XElement item, IConfigContainer configContainer)
      {
         DynamicUserControl dynamicUserControl = null;

         if (!DynamicWindow.IsModeDesign)
         {
            Type type = Type.GetType(item.Attribute("Type").Value, true);
            if (type != null)
            { dynamicUserControl = Activator.CreateInstance(type, [configContainer]) as DynamicUserControl; }
         }
         else
         {
            Type type = Type.GetType("Dice.AspectTerminal.Tool.DesignUserControl,Dice.AspectTerminal.Tool", true);
            if (type != null)
            { dynamicUserControl = Activator.CreateInstance(type, [configContainer]) as DynamicUserControl; }
         }

         // Name must be set before LoadConfigData, because that method finds the instance config
         // by Name; the control is also attached to the parent's panel before its own children are
         // loaded.
         dynamicUserControl.Name = item.Attribute("Name")?.Value;
         configContainer.GetControlContainer()?.Children.Add(dynamicUserControl);
         dynamicUserControl.LoadConfigData();
         return dynamicUserControl;
      }

      public bool Mandatory
      { get; private set; }

      /// <summary>
      /// Children built by the last LoadConfigData; the Find methods and UpdateLangue search only
      /// this list, not the visual tree.
      /// </summary>
      readonly List<IConfigControl> configControls = [];

      public DynamicUserControl()
      { }

      /// <summary>
      /// The container is needed for every config lookup; with the parameterless constructor it
      /// stays null, and loading then skips all layout and children.
      /// </summary>
      public DynamicUserControl(IConfigContainer configContainer)
      {
         ConfigContainer = configContainer;
      }

      /// <summary>
      /// Sauvegarde la configuration courante
      /// </summary>
      private void SaveConfigData()
      {
         // Only design mode writes to the XML; in both modes the container is still told that
         // content changed.
         if (DynamicWindow.IsModeDesign)
         {
            if (ConfigContainer != null)
            {
               XElement config = DynamicAspectData.GetUserControlConfig(ConfigContainer, Name);
               if (config != null)
               {
                  string type = config.Attribute("Type").Value;
                  // RemoveAll drops every attribute and child node, so Type is read first and
                  // written back; other attributes not listed below are lost.
                  config.RemoveAll();
                  // XContainer.Add skips null items, so Mandatory is written only when true and
                  // Visible only as false. Opacity is 0.5 for a hidden control in design mode, so
                  // it is saved as Visible="false"; at opacity 1 no Visible attribute is written,
                  // which loading reads as true.
                  config.Add(
                     new XAttribute("Name", Name),
                     Mandatory ? new XAttribute("Mandatory", Mandatory) : null,
                     Opacity != 1 ? new XAttribute("Visible", false) : null,
                     new XAttribute("Type", type),
                     new XAttribute("Left", Margin.Left.ToString(CultureInfo.InvariantCulture)),
                     new XAttribute("Top", Margin.Top.ToString(CultureInfo.InvariantCulture)),
                     new XAttribute("Width", Width.ToString(CultureInfo.InvariantCulture)),
                     new XAttribute("Height", Height.ToString(CultureInfo.InvariantCulture)));
               }
            }
         }
         ConfigContainer?.ContentModified(this);
      }

      /// <summary>
      /// Recherche un DynamicLabel
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      public DynamicLabel FindLabel(string name)
      {
         // First child that is a DynamicLabel with that exact Name, or null; FindButton below
         // works the same way for buttons.
         return (DynamicLabel)configControls.FirstOrDefault(f => f is DynamicLabel label && label.Name == name);
      }

      /// <summary>
      /// Recherche un DynamicButton
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      public DynamicButton FindButton(string name)
      {
         return (DynamicButton)configControls.FirstOrDefault(f => f is DynamicButton button && button.Name == name);
      }

      public event EventHandler LoadedConfigData;

      public void UnloadConfigData()
      {
         foreach (IConfigControl item in configControls)
         {
            // Each child is taken off this control's panel, so a subclass must supply
            // GetControlContainer before any unload or reload.
            GetControlContainer()?.Children.Remove(item as UIElement);
         }
         configControls.Clear();
      }

      public IConfigContainer ConfigContainer
      { get; private set; }

      /// <summary>
      /// Recharge la configuration courante
      /// </summary>
      public void LoadConfigData()
      {
         // Clearing first makes reloading idempotent; without it every reload would add a second
         // copy of each child.
         UnloadConfigData();

         if (ConfigContainer != null)
         {
            XElement config = DynamicAspectData.GetUserControlConfig(ConfigContainer, Name);

            if (config != null)
            {
               HorizontalAlignment = HorizontalAlignment.Left;
               VerticalAlignment = VerticalAlignment.Top;

               // A missing attribute parses the text of false; any text other than true/false
               // (case-insensitive) makes bool.Parse throw.
               Mandatory = bool.Parse(config.Attribute("Mandatory")?.Value ?? $"{false}");

               // In design mode even hidden controls stay visible so they can be edited; at run
               // time Hidden keeps their layout space.
               if (bool.Parse(config.Attribute("Visible")?.Value ?? $"{true}") || DynamicWindow.IsModeDesign)
               {
                  Visibility = Visibility.Visible;
               }
               else
               { Visibility = Visibility.Hidden; }

               if (DynamicWindow.IsModeDesign)
               {
                  BorderThickness = new Thickness(1);
                  BorderBrush = Brushes.Black;

                  // Design mode shows a hidden control at half opacity instead of hiding it, which
                  // SaveConfigData reads back as Visible="false".
                  if (bool.Parse(config.Attribute("Visible")?.Value ?? $"{true}"))
                  {
                     Opacity = 1;
                  }
                  else
                  {
                     Opacity = 0.5;
                  }

                  // Position is a top-left margin, since alignment was set to Left/Top above;
                  // missing values default to 0,0 and a 100×100 size. For example, Left="12.5"
                  // Top="40" gives Margin (12.5, 40, 0, 0) under invariant culture in any UI
                  // locale.
                  double left = double.Parse(config.Attribute("Left")?.Value ?? "0", CultureInfo.InvariantCulture);
                  double top = double.Parse(config.Attribute("Top")?.Value ?? "0", CultureInfo.InvariantCulture);
                  Margin = new Thickness(left, top, 0, 0);
                  Width = double.Parse(config.Attribute("Width")?.Value ?? "100", CultureInfo.InvariantCulture);
                  Height = double.Parse(config.Attribute("Height")?.Value ?? "100", CultureInfo.InvariantCulture);

                  GeometryDrawing geometryDrawing = new();
                  RectangleGeometry geometry = new() { Rect = new Rect(0, 0, Width, Height) };
                  geometryDrawing.Geometry = geometry;
                  geometryDrawing.Brush = new SolidColorBrush(Colors.White);

                  Pen p = new(Brushes.Black, 1);

                  geometryDrawing.Pen = p;
                  // A zero-length dash every 4 units gives the dotted unselected outline; the
                  // drawing is frozen before use in the brush.
                  geometryDrawing.Pen.DashStyle = new DashStyle([0, 4], 0);
                  p.MiterLimit = 0;
                  geometryDrawing.Freeze();

                  BorderBrush = new DrawingBrush() { Drawing = geometryDrawing, Stretch = Stretch.Fill };
               }
               else
               {
                  BorderThickness = new Thickness(0);
                  BorderBrush = null;
                  double left = double.Parse(config.Attribute("Left")?.Value ?? "0", CultureInfo.InvariantCulture);
                  double top = double.Parse(config.Attribute("Top")?.Value ?? "0", CultureInfo.InvariantCulture);
                  Margin = new Thickness(left, top, 0, 0);
                  Width = double.Parse(config.Attribute("Width")?.Value ?? "100", CultureInfo.InvariantCulture);
                  Height = double.Parse(config.Attribute("Height")?.Value ?? "100", CultureInfo.InvariantCulture);
               }

               // Children come from the per-Type config through GetConfig, not from the instance
               // element; when it is null the loop runs zero times.
               foreach (XElement item in GetConfig()?.Elements() ?? [])
               {
                  IConfigControl ctrl;
                  // Element names other than these four are skipped; a userControl element
                  // recurses into Load with this control as its container.
                  switch (item.Name.LocalName)
                  {
                     case "label":
                        ctrl = DynamicLabel.Load(item, this);
                        configControls.Add(ctrl);
                        break;
                     case "image":
                        ctrl = DynamicImage.Load(item, this);
                        configControls.Add(ctrl);
                        break;
                     case "button":
                        ctrl = DynamicButton.Load(item, this);
                        configControls.Add(ctrl);
                        break;
                     case "userControl":
                        ctrl = Load(item, this);
                        configControls.Add(ctrl);
                        break;
                  }
               }
            }
         }

         // Raised after every reload, even when there is no container or config and no children
         // were built.
         LoadedConfigData?.Invoke(this, new EventArgs());
      }

      /// <summary>
      /// Appel la configuration IHM courante
      /// </summary>
      public void ShowConfig()
      {
         // Does nothing outside design mode.
         if (DynamicWindow.IsModeDesign)
         {
            FormConfigUserControl form = new(this);
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               SaveConfigData();
            }
            // Reloads whether or not the form returned OK, so the display matches the stored
            // config.
            LoadConfigData();
         }
      }

      /// <summary>
      /// Selection uses 8-on/8-off dashes; DesignUnselect restores the dotted 0/4 outline set by
      /// LoadConfigData. Both size the rectangle from the current Width and Height.
      /// </summary>
      public void DesignSelect()
      {
         GeometryDrawing geometryDrawing = new();
         RectangleGeometry geometry = new() { Rect = new Rect(0, 0, Width, Height) };
         geometryDrawing.Geometry = geometry;
         geometryDrawing.Brush = new SolidColorBrush(Colors.White);

         Pen p = new(Brushes.Black, 1);

         geometryDrawing.Pen = p;
         geometryDrawing.Pen.DashStyle = new DashStyle([8, 8], 0);
         p.MiterLimit = 0;
         geometryDrawing.Freeze();

         BorderBrush = new DrawingBrush() { Drawing = geometryDrawing, Stretch = Stretch.Fill };
      }

      public void DesignUnselect()
      {
         GeometryDrawing geometryDrawing = new();
         RectangleGeometry geometry = new() { Rect = new Rect(0, 0, Width, Height) };
         geometryDrawing.Geometry = geometry;
         geometryDrawing.Brush = new SolidColorBrush(Colors.White);

         Pen p = new(Brushes.Black, 1);

         geometryDrawing.Pen = p;
         geometryDrawing.Pen.DashStyle = new DashStyle([0, 4], 0);
         p.MiterLimit = 0;
         geometryDrawing.Freeze();

         BorderBrush = new DrawingBrush() { Drawing = geometryDrawing, Stretch = Stretch.Fill };
      }

      public DynamicAspectData Aspect
      {
         get
         {
            return ConfigContainer?.Aspect;
         }
      }

      /// <summary>
      /// Retourne le conteneur d'IU pour les composants visuel (Grille, Canvas, …)
      /// </summary>
      /// <returns></returns>
      public virtual Panel GetControlContainer()
      {
         // Subclasses must override this to return the panel that holds the children; the base
         // throws.
         throw new NotImplementedException("Doit être surchargé !");
      }

      public XElement GetConfig()
      {
         if (ConfigContainer == null)
         {
            return null;
         }

         // First finds this instance's element by Name, then uses its Type attribute to fetch the
         // shared child layout from the Aspect.
         XElement config = DynamicAspectData.GetUserControlConfig(ConfigContainer, Name);
         if (config == null)
         {
            return null;
         }

         return ConfigContainer?.Aspect?.GetUserControlConfig(config.Attribute("Type").Value);
      }

      public string GetPath()
      {
         // Appends this runtime type's full name, not Name, to the container's path; null when the
         // container has no path.
         if (ConfigContainer?.GetPath() != null)
         {
            return Path.Combine(ConfigContainer.GetPath(), GetType().FullName);
         }
         return null;
      }

      /// <summary>
      /// Récupère la signalisation 
      /// </summary>
      public void ContentModified(IConfigControl configControl)
      {
         // Reports this control as the source, so an upper container sees the nearest user control
         // rather than the inner child that changed.
         ConfigContainer?.ContentModified(this);
      }

      public IConfigControl FindConfigControl(string name)
      {
         // Matches any direct child that is a FrameworkElement by Name; children without that base
         // type never match.
         return configControls?.FirstOrDefault(f => (f as System.Windows.FrameworkElement)?.Name == name);
      }

      protected void LabelContent(string name, object obj)
      {
         FindLabel(name)?.SetContent(obj);
      }

      protected void LabelContentFormat(string name, params object[] args)
      {
         FindLabel(name)?.ContentFormat(args);
      }

      protected void SetVisibility(string name, bool visible)
      {
         if (FindConfigControl(name) is FrameworkElement ctrl)
         {
            // Hidden rather than Collapsed keeps the element's layout space.
            ctrl.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
         }
      }

      protected void SetImage(string name, byte[] image)
      {
         (FindConfigControl(name) as DynamicImage)?.SetImage(image);
      }

      /// <summary>
      /// An empty or null langue does nothing; labels refresh themselves, and nested user controls
      /// recurse with the same value.
      /// </summary>
      internal void UpdateLangue(string langue)
      {
         if (!string.IsNullOrEmpty(langue))
         {
            foreach (DynamicLabel d in configControls.Where(w => w is DynamicLabel).Cast<DynamicLabel>())
            {
               d.UpdateLangue();
            }

            foreach (DynamicUserControl uc in configControls.Where(w => w is DynamicUserControl).Cast<DynamicUserControl>())
            {
               uc.UpdateLangue(langue);
            }
         }
      }
   }
}
