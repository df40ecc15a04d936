/*
 * A WPF Grid that builds its child controls from an XML element taken from its parent
 * DynamicWindow's aspect data, looked up by the grid's Name. LoadConfigData first clears the
 * previous controls, then dispatches each child element by its local name to the matching
 * control's Load factory and keeps the result in configControls. Afterwards it raises
 * LoadedConfigData and notifies the parent window. Language changes and content edits are then
 * forwarded to the loaded controls through that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Serilog;
using System.Xml.Linq;
using System.Windows.Controls;
using Dice.DynamicWindow.Data;

namespace Dice.DynamicWindow.Controls
{
    public class DynamicGrid : Grid, IConfigControl, IConfigContainer
    {
        private static readonly ILogger _log = Log.ForContext<DynamicGrid>();
        public DynamicGrid()
        {
            // The grid is its own container, so controls loaded into it call ContentModified and
            // GetControlContainer on this instance.
            ConfigContainer = this;
        }

        /// <summary>
        /// Filled in config element order, so lookups that take the first match follow that order;
        /// UnloadConfigData uses it to know which children to remove.
        /// </summary>
        readonly List<IConfigControl> configControls = new List<IConfigControl>();
        public List<IConfigControl> ConfigControls { get => configControls; }

        private string _langue = "fr";
        /// <summary>
        /// Null or whitespace falls back to "fr", and only a real change notifies anything. Labels
        /// refresh with no argument, while user controls receive the new value.
        /// </summary>
        public string Langue
        {
            get => _langue;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = "fr";
                }
                if (_langue != value)
                {
                    _langue = value;
                    foreach (var w in configControls.Where(w => w is DynamicLabel).Cast<DynamicLabel>())
                    {
                        w.UpdateLangue();
                    }
                    foreach (var w in configControls.Where(w => w is DynamicUserControl).Cast<DynamicUserControl>())
                    {
                        w.UpdateLangue(Langue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first label with that Name in load order, or null when none matches or a
        /// same-named control has another type.
        /// </summary>
        public DynamicLabel FindLabel(string name)
        {
            return configControls.FirstOrDefault(f => f is DynamicLabel dl && dl.Name == name) as DynamicLabel;
        }

        public DynamicButton FindButton(string name)
        {
            return configControls.FirstOrDefault(f => f is DynamicButton button && button.Name == name) as DynamicButton;
        }

        public DynamicUserControl FindUserControl(string name)
        {
            return configControls.FirstOrDefault(f => f is DynamicUserControl uc && uc.Name == name) as DynamicUserControl;
        }

        public event EventHandler LoadedConfigData;
        /// <summary>
        /// UnloadingConfigData fires before anything is removed, so handlers can still reach the
        /// old controls.
        /// </summary>
        public void UnloadConfigData()
        {
            UnloadingConfigData?.Invoke(this, new EventArgs());

            foreach (var a in configControls)
            {
                Children.Remove(a as System.Windows.FrameworkElement);
            }
            configControls.Clear();
        }
        public event EventHandler UnloadingConfigData;

        /// <summary>
        /// Unloading first keeps a reload from adding a second copy of every control.
        /// </summary>
        public void LoadConfigData()
        {
            UnloadConfigData();
            var cfg = GetConfig();
            if (cfg != null)
            {
                foreach (var item in cfg.Elements())
                {
                    try
                    {
                        IConfigControl ctrl;
                        // Element names not listed here are skipped silently, and no control is
                        // added for them.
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
                                ctrl = DynamicUserControl.Load(item, this);
                                configControls.Add(ctrl);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, nameof(LoadConfigData));
                    }
                }
            }
            // Fires even when no config was found, which leaves the grid empty.
            LoadedConfigData?.Invoke(this, new EventArgs());
            if (cfg != null)
            {
                var dw = Parent as DynamicWindow;
                if (dw != null)
                {
                    dw.ConfigDataLoaded(this, cfg);
                }
            }
        }

        public void ShowConfig() { }

        public void DesignSelect() { }

        public void DesignUnselect() { }

        /// <summary>
        /// Null when the parent is not a DynamicWindow; GetConfig then returns null, and
        /// LoadConfigData produces an empty grid.
        /// </summary>
        public DynamicAspectData Aspect => (Parent as DynamicWindow)?.Aspect;

        public IConfigContainer ConfigContainer { get; private set; }

        public Panel GetControlContainer()
        {
            return this;
        }

        public XElement GetConfig()
        {
            var aspect = Aspect;
            return aspect?.GetWindowConfig(Name);
        }

        public string GetPath()
        {
            return Name;
        }

        /// <summary>
        /// Only a modified control that is itself a container has an effect: every other control of
        /// exactly the same runtime type reloads from the config. Plain controls such as
        /// DynamicImage trigger nothing here.
        /// </summary>
        public void ContentModified(IConfigControl configControl)
        {
            if (configControl is IConfigContainer)
            {
                foreach (var a in configControls)
                {
                    if (a != configControl
                        && a.GetType() == configControl.GetType()
                        )
                    {
                        a.LoadConfigData();
                    }
                }
            }
        }

        public IConfigControl FindConfigControl(string name)
        {
            return configControls.FirstOrDefault(f => (f as System.Windows.FrameworkElement)?.Name == name);
        }

        public IEnumerable<IConfigControl> FindConfigControlStartWith(string prefixe)
        {
            // Controls that are not FrameworkElements never match; a null prefix throws from
            // StartsWith.
            return configControls.Where(f => (f as System.Windows.FrameworkElement)?.Name.StartsWith(prefixe) == true);
        }

        /// <summary>
        /// Registers with the aspect after XAML initialization; if the parent is not a
        /// DynamicWindow at that point, the grid is not registered.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            Aspect?.AddGrid(this);
        }
    }
}
