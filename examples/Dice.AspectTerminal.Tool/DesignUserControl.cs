using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dice.DynamicWindow.Controls;

namespace Dice.AspectTerminal.Tool;

/// <summary>
/// The user control that DynamicUserControl.Load asks for by name in design mode: it lays its
/// children out on a panel of its own and opens its dialog when clicked outside them.
/// </summary>
public class DesignUserControl : DynamicUserControl
{
    private readonly Grid _panel = new() { Background = Brushes.Transparent };

    public DesignUserControl(IConfigContainer configContainer) : base(configContainer)
    {
        Content = _panel;
        MouseDown += DesignUserControl_MouseDown;
    }

    public override Panel GetControlContainer() => _panel;

    private void DesignUserControl_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // A click on one of its children opens that child's dialog, not this one.
        for (DependencyObject element = e.OriginalSource as DependencyObject; element != null && element != this; element = VisualTreeHelper.GetParent(element))
        {
            if (element is IConfigControl)
            {
                return;
            }
        }
        e.Handled = true;
        ShowConfig();
    }
}
