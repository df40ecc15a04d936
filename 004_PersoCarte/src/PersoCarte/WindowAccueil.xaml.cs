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
    /// <summary>Id of the service whose aspect this window last had loaded; null for no service.</summary>
    private Guid? _serviceCharge;
    private bool _forceClose;

    public WindowAccueil()
    {
        Current = this;
        InitializeComponent();
        _perso = new WindowPerso();
        // WindowPerso's worker stops itself when the service changes; this loads the new service's
        // aspect (or unloads it when no service is current), then starts the worker again.
        _timerAttente.Tick += (sender, e) =>
        {
            Guid? serviceId = PersoCarteData.Current.Service?.Id;
            if (serviceId != _serviceCharge)
            {
                _serviceCharge = serviceId;
                PersoCarteData.Current.RechargeConfig();
            }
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
