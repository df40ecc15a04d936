using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Dice.DynamicWindow.Controls;
using Dice.DynamicWindow.Data;
using PersoCarte.Data;

namespace PersoCarte.Controls;

/// <summary>
/// A window of the terminal laid out by the current aspect, with the context menu that its grid
/// carries (Paramètres, Informations, A propos, Trace, Fermer).
/// </summary>
public class CustomWindow : DynamicWindow
{
    /// <summary>
    /// Set while a Paramètres or Informations dialog is open, so that no window of the terminal
    /// comes in front of it.
    /// </summary>
    public static bool ForceStop { get; set; }

    public CustomWindow()
    {
        // Set before the derived window's InitializeComponent, so that each DynamicGrid finds the
        // aspect in its EndInit and registers with it.
        Aspect = AspectData.Current;
    }

    public override DynamicAspectData Aspect { get; protected set; }

    /// <summary>The window takes the terminal screen's size, the space of the aspect's absolute positions.</summary>
    protected override void OnConfigDataLoaded(DynamicGrid grid)
    {
        Width = (double)Aspect.Width;
        Height = (double)Aspect.Height;
    }

    protected override object MajTextesDelegate(object args)
    {
        return null;
    }

    /// <summary>Shows and activates the window, from any thread, unless ForceStop is set.</summary>
    public void BringToFront()
    {
        if (!ForceStop)
        {
            Dispatcher.Invoke(() =>
            {
                Show();
                Activate();
            });
        }
    }

    /// <summary>Hides the window from any thread: the production worker hides WindowPerso when it stops.</summary>
    public new void Hide()
    {
        Dispatcher.Invoke(base.Hide);
    }

    protected void paramMenu_Click(object sender, RoutedEventArgs e)
    {
        ForceStop = true;
        WindowParametres.ShowParam();
        ForceStop = false;
    }

    protected void paramInfosMenu_Click(object sender, RoutedEventArgs e)
    {
        ForceStop = true;
        WindowInfosParametres.ShowInfosParam();
        ForceStop = false;
    }

    protected void aboutMenu_Click(object sender, RoutedEventArgs e)
    {
        AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();
        MessageBox.Show($"{assembly.Name} {assembly.Version}", "A propos", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>Opens the log file, the one that the server's "send logs" action reads.</summary>
    protected void traceMenu_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo(App.LogFile) { UseShellExecute = true });
    }

    protected void closeMenu_Click(object sender, RoutedEventArgs e)
    {
        WindowAccueil.Current.ForceClose();
    }
}
