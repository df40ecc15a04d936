using System.ComponentModel;
using System.Windows.Threading;
using PersoCarte.Controls;
using PersoCarte.Data;

namespace PersoCarte;

/// <summary>
/// The home window, shown while no production runs. It owns the terminal's one WindowPerso and
/// starts its production whenever the terminal has a current service and none is running.
/// </summary>
public partial class WindowAccueil : CustomWindow
{
    public static WindowAccueil Current { get; private set; }

    private readonly WindowPerso _perso;
    private readonly DispatcherTimer _timerAttente = new() { Interval = TimeSpan.FromSeconds(1) };
    private bool _forceClose;

    public WindowAccueil()
    {
        Current = this;
        InitializeComponent();
        _perso = new WindowPerso();
        // WindowPerso's worker stops itself when the service changes; this starts it again for the
        // new service.
        _timerAttente.Tick += (sender, e) =>
        {
            if (PersoCarteData.Current.Service != null && !_perso.AttenteActive)
            {
                _perso.StartAttente();
            }
        };
        _timerAttente.Start();
    }

    /// <summary>Closes the home window, which ends the program.</summary>
    public void ForceClose()
    {
        _forceClose = true;
        _timerAttente.Stop();
        Close();
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        // The terminal is a kiosk: only Fermer, an update or the end of the session close it.
        e.Cancel = !_forceClose;
    }
}
