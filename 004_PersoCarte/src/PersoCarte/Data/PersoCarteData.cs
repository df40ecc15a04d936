/*
 * Keeps a card-personalisation terminal's configuration in step with a server and carries out
 * remote commands sent to it. A one-shot timer fires 100 ms after the singleton is created and
 * then 60 s after each run ends. Each run downloads Informations and the aspect XML files into a
 * "tmp" folder, swaps that folder in as "config", and reloads it into memory. A second timer polls
 * the server every minute for a pending action: send logs, reboot, shut down or self-update. The
 * SemaphoreSlim guards work on the config files, and a sync must be started only when the caller
 * does not hold it, because the final reload acquires it itself.
 */
using AccesCommon;
using AccesCommon.Models;
using Dice.DynamicWindow.Data;
using Models.ProductionCarte;
using PersoCarte.Services;
using Serilog;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Velopack;

namespace PersoCarte.Data;

/// <summary>
/// Shared aspect data, created on the first read of Current. RechargeConfig loads an aspect file
/// into it or unloads it.
/// </summary>
public class AspectData : DynamicAspectData
{
    private static AspectData _current;
    public static AspectData Current
    {
        get
        {
            if (_current == null)
            {
                _current = new AspectData();
            }
            return _current;
        }
    }
}
/// <summary>
/// donnée de l'application de Perso Carte.
/// </summary>
internal class PersoCarteData : IDisposable
{
    /// <summary>
    /// Logger pour cette classe.
    /// </summary>
    private static readonly ILogger _log = Log.ForContext<PersoCarteData>();

    /// <summary>
    /// Both timers are created with period -1, so each fires once. Each callback re-arms its own
    /// timer at its end, so runs of the same timer never overlap.
    /// </summary>
    private readonly System.Threading.Timer _timer;
    private readonly System.Threading.Timer _timerAction;
    /// <summary>
    /// Set to false after a successful reload and to true when reading the config files throws.
    /// </summary>
    private bool _isOffLine;
    /// <summary>
    /// Instance de cet objet.
    /// </summary>
    private static PersoCarteData _current = null;
    /// <summary>
    /// Obtiens l'instance de cet objet
    /// </summary>
    public static PersoCarteData Current
    {
        get
        {
            if (_current == null)
            {
                _current = new PersoCarteData();
            }
            return _current;
        }
    }

    /// <summary>
    /// Un sémaphore pour n'avoir qu'un action a la fois sur les xml de config.
    /// </summary>
    public readonly System.Threading.SemaphoreSlim Semaphore = new System.Threading.SemaphoreSlim(1,1);

    /// <summary>
    /// Obtient les informations sur les services
    /// </summary>
    public Informations Informations { get; private set; }

    /// <summary>
    /// Dernère date de récupération des informations d'un service
    /// </summary>
    private DateTime _lastGet = DateTime.MinValue;

    /// <summary>
    /// Indique si on est en mode déconnecté du serveur
    /// </summary>
    public bool IsOffLine => _isOffLine;

    /// <summary>
    /// Constructeur
    /// </summary>
    private PersoCarteData()
    {
        // The first sync starts about 100 ms after construction, and the first action poll starts
        // after one minute.
        _timer = new System.Threading.Timer(OnTimer);
        _timer?.Change(100, -1);
        _timerAction = new System.Threading.Timer(OnTimerAction);
        _timerAction.Change(60 * 1000, -1);
    }

    /// <summary>
    /// Ferme l'objet et toutes les connexions que l'objet pourrait avoir au serveur.
    /// </summary>
    public void Dispose()
    {
        // The timers are stopped first so that no new sync or poll starts while the in-flight
        // client is being aborted.
        _timer?.Dispose();
        _timerAction?.Dispose();
        if (_client != null)
        {
            _client.Abort();
            // On attends la fin de la requete en cours.
            System.Threading.Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Vide les configs
    /// </summary>
    public void EffaceConfig()
    {
        _log.Information("RAZXml");
        // Waits up to 20 s for the config lock. If the lock is not obtained, nothing is deleted
        // and no sync runs.
        if (Semaphore.Wait(TimeSpan.FromSeconds(20)))
        {
            try
            {
                string configPath = Path.Combine(App.DataPath, "config");
                if (Directory.Exists(configPath))
                {
                    Directory.Delete(configPath, true);
                }
                // With Informations null, the sync that follows takes the full-download branch of
                // MiseAJourConfig instead of asking the server whether anything changed.
                Informations = null;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "RAZXml exception");
            }
            finally
            {
                Semaphore.Release();
            }
            // Run once the semaphore is released, as in OnTimer: the reload that ends the sync
            // takes it itself.
            MiseAJourGlobal();

        }
    }

    /// <summary>
    /// Recharge la configuration depuis les fichiers xml.
    /// </summary>
    public void RechargeConfig()
    {
        _log.Debug("Begin ReloadXml");
        // Waits only 1 s. If another operation holds the lock, the reload is skipped silently and
        // the in-memory data stays as it was.
        if (Semaphore.Wait(TimeSpan.FromSeconds(1)))
        {
            try
            {
                string configPath = Path.Combine(App.DataPath, "config");
                if (File.Exists(Path.Combine(configPath, "Informations.xml")))
                {
                    using FileStream f = new FileStream(Path.Combine(configPath, "Informations.xml"), FileMode.Open);
                    XmlSerializer x = new XmlSerializer(typeof(Informations));
                    Informations = x.Deserialize(f) as Informations;
                    f.Close();
                    // Service depends on the current time, so which aspect file gets loaded
                    // depends on the moment of the reload.
                    if (Service != null)
                    {
                        AspectData.Current.Load(Path.Combine(configPath, $"a-{this.Service.AspectId}.xml"));
                    }
                    else
                    {
                        AspectData.Current.UnloadConfig();
                    }
                }
                else
                {
                    Informations = null;
                    AspectData.Current.UnloadConfig();
                }
                // Reaching this line, even with no Informations.xml present, counts as online. Any
                // exception while reading sets offline mode instead.
                _isOffLine = false;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "ReloadXml");
                _isOffLine = true;
            }
            finally
            {
                this.Semaphore.Release();
            }
        }
        _log.Debug("End ReloadXml");
    }

    /// <summary>
    /// Le service courant
    /// </summary>
    public Service Service
    {
        // Evaluated on every read against DateTime.Now. The first service whose half-open window
        // contains now is returned. Example: a window from 08:00 to 12:00 matches at 11:59 but not
        // at 12:00. The result is null when no window matches.
        get
        {
            if (Informations?.Services != null)
            {
                return Informations?.Services.FirstOrDefault(f => f.DateHeureAcces <= DateTime.Now && DateTime.Now < f.DateHeureFin);
            }
            return null;
        }
    }

    private void OnTimer(object state)
    {
        // Skips the whole run when no server address is configured or when the lock cannot be
        // taken within 20 s. In both cases the timer is still re-armed below.
        if (!String.IsNullOrEmpty(App.Settings.AdresseServeur) && Semaphore.Wait(TimeSpan.FromSeconds(20)))
        {
            // Released before the sync: the reload that ends it takes the semaphore itself.
            Semaphore.Release();
            try
            {
                MiseAJourGlobal();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "OnTimer");
                // _client is the connection created in MiseAJourGlobal. Aborting it here and
                // nulling it in finally stops a later Dispose from aborting a finished client.
                _client?.Abort();
            }
            finally
            {
                _client = null;
            }
        }
        _timer?.Change(60 * 1000, -1);
    }
    /// <summary>
    /// Counts consecutive IndexOutOfRangeException failures of MiseAJourGlobal. It is reset to 0
    /// after any run that gets past the service block.
    /// </summary>
    int _indexOutOfRangeExceptionCount  = 0;
    public void MiseAJourGlobal()
    {
        try
        {
            // The new service is also stored in _client so that Dispose and OnTimer can abort it
            // from another thread during the sync.
            using (ProductionCarteService serviceTerminaux = _client = new ProductionCarteService())
            {
                if (_client != null)
                {
                    // Nothing is synchronised until the terminal has a non-empty TermId.
                    if (App.Settings.TermId != Guid.Empty)
                    {
                        try
                        {
                            // Every exception from MiseAJourConfig is caught here. The outer catch
                            // clauses therefore only see failures from creating or disposing the
                            // service.
                            MiseAJourConfig();
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex, "MAJGlobal MAJService");
                        }
                        finally
                        {
                            _client?.Abort();
                            _client = null;
                        }
                    }
                }
                _client = null;
            }
            _indexOutOfRangeExceptionCount = 0;
        }
        catch (IndexOutOfRangeException ex)
        {
            _log.Error(ex, ex.Message);
            _indexOutOfRangeExceptionCount++;
            // Only the sixth consecutive failure triggers the immediate reboot. Counts 1 through 5
            // are just logged.
            if (_indexOutOfRangeExceptionCount > 5)
            {
                Process.Start("shutdown", "/r /t 0");
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, ex.Message);
        }
    }
    /// <summary>
    /// The connection of the sync in progress, or null between syncs.
    /// </summary>
    ProductionCarteService _client;

    private void MiseAJourConfig()
    {
        if (_client != null)
        {
            // A full download happens when the last successful download was not today, when
            // nothing is loaded, or when the server reports a change. Because || short-circuits,
            // HaveMiseAJour is only called when the first two tests are false.
            if (_lastGet.Date != DateTime.Today || Informations == null ||
                (Informations != null && _client.HaveMiseAJour(App.Settings.TermId, Informations.LastUpdate, Assembly.GetExecutingAssembly().GetName().Version?.ToString(), App.Settings.ReaderName, GetAdressesIP())))
            {
                Informations informations = _client.GetInformations(App.Settings.TermId, Assembly.GetExecutingAssembly().GetName().Version?.ToString(), App.Settings.ReaderName, GetAdressesIP());

                // Files are staged in "tmp" first, so a failure while downloading aspects leaves
                // the current "config" folder untouched.
                DirectoryInfo tmpDirInfo = new DirectoryInfo(Path.Combine(App.DataPath, "tmp"));
                if (tmpDirInfo.Exists)
                {
                    tmpDirInfo.Delete(true);
                }
                tmpDirInfo.Create();
                XmlSerializer x = new XmlSerializer(typeof(Informations));
                var f = new FileStream(Path.Combine(tmpDirInfo.FullName, "Informations.xml"), FileMode.Create);
                x.Serialize(f, informations);
                f.Close();

                // When the server returns null, the staged folder is not moved and _lastGet is not
                // updated. The reload below then re-reads the existing config.
                if (informations != null)
                {
                    // Each distinct AspectId is fetched once, even when several services share it.
                    // Services without an aspect are skipped.
                    foreach (Guid aspectId in informations.Services.Where(w => w.AspectId.HasValue).Select(s => s.AspectId.Value).Distinct())
                    {
                        XDocument.Parse(_client.GetAspect(aspectId)).Save(Path.Combine(tmpDirInfo.FullName, $"a-{aspectId}.xml"));
                    }


                    // The old config is deleted before the move, because MoveTo needs the target
                    // folder not to exist.
                    DirectoryInfo di = new DirectoryInfo(Path.Combine(App.DataPath, "config"));
                    if (di.Exists)
                    {
                        di.Delete(true);
                    }
                    tmpDirInfo.MoveTo(di.FullName);

                    // Marks today as synchronised, so later runs today only do a full download
                    // when HaveMiseAJour reports a change.
                    _lastGet = DateTime.Now;
                }
                // Called with the lock free, so the reload can take it and refresh Informations,
                // the current Service and the aspect data.
                RechargeConfig();
            }
        }
    }

    private void OnTimerAction(object state)
    {
        try
        {
            GetAction();
        }
        catch (Exception ex)
        {
            _log.Error(ex, "OnTimerAction MAJAction");
        }

        _timerAction?.Change(60 * 1000, -1);
    }

    /// <summary>
    /// Opens a fresh service connection for each poll. Nothing happens unless the TermId is set and
    /// the server returns both an action and its state.
    /// </summary>
    private static void GetAction()
    {
        using ProductionCarteService serviceTerminaux = new ProductionCarteService();
        if (serviceTerminaux != null && App.Settings.TermId != Guid.Empty)
        {
            TerminalAction action = serviceTerminaux.GetAction(App.Settings.TermId);
            if (action.ActionTerminal.HasValue && action.EtatActionTerminal.HasValue)
            {
                GestionAction(serviceTerminaux, App.Settings.TermId, (ActionTerminal)action.ActionTerminal, (EtatActionTerminal)action.EtatActionTerminal);
            }
        }
    }

    private static void GestionAction(ProductionCarteService serviceTerminaux, Guid termId, ActionTerminal actionTerminal, EtatActionTerminal etatActionTerminal)
    {
        // Only actions in the requested state are handled. Actions already in progress, finished
        // or failed are ignored.
        if (etatActionTerminal == EtatActionTerminal.Demande)
        {
            try
            {
                switch (actionTerminal)
                {
                    // Accepted but not acted on. The server state is not changed.
                    case ActionTerminal.SuppressionLogs:
                        break;
                    case ActionTerminal.DemandeLogs:
                        // Each action first reports itself as in progress and goes on only if the
                        // server returns true.
                        if (serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.EnCours))
                        {
                            _log.Information("Demande de logs");
                            try
                            {
                                using StreamReader sr = new StreamReader(new FileStream(App.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                                // The whole log is sent as one string. If EnvoiTraces returns
                                // false, the state is left as in progress rather than marked
                                // failed.
                                if (serviceTerminaux.EnvoiTraces(termId, sr.ReadToEnd()))
                                {
                                    serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Termine);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex, "Erreur demande de logs");
                                serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Echec);
                            }
                        }
                        break;
                    case ActionTerminal.Reboot:
                        if (serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.EnCours))
                        {
                            _log.Information("Reboot");
                            // The action is marked finished before the shutdown command runs,
                            // because the process will not get another chance to report.
                            serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Termine);
                            Process.Start("shutdown", "/r /t 0");
                        }
                        break;
                    case ActionTerminal.Arret:
                        if (serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.EnCours))
                        {
                            _log.Information("Arrêt");
                            serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Termine);
                            Process.Start("shutdown", "/s /t 0");
                        }
                        break;
                    case ActionTerminal.MiseAJour:
                        if (serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.EnCours))
                        {
                            _log.Information("Mise à jour");
                            // A false result, which includes "no update available", is reported to
                            // the server as a failure.
                            if (InstallUpdateSync())
                            {
                                serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Termine);
                                // Closing the window and restarting must run on the UI thread, so
                                // both are sent through its dispatcher. If no window exists,
                                // nothing is restarted.
                                WindowAccueil.Current?.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Windows.Threading.DispatcherOperationCallback)delegate
                                   {
                                       WindowAccueil.Current.ForceClose();
                                       System.Windows.Forms.Application.Restart();
                                       return null;
                                   }, null);
                            }
                            else
                            {
                                _log.Error("Erreur mise à jour");
                                serviceTerminaux.MiseAJourAction(termId, actionTerminal, EtatActionTerminal.Echec);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex, "GestionAction");
            }
        }
    }

    public static string GetAdressesIP()
    {
        string addresses = null;
        foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                netInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit ||
                netInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                netInterface.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT ||
                netInterface.NetworkInterfaceType == NetworkInterfaceType.Fddi ||
                netInterface.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet ||

                netInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                if (netInterface.Supports(NetworkInterfaceComponent.IPv4))
                {
                    IPInterfaceProperties ip = netInterface.GetIPProperties();
                    if (netInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        UnicastIPAddressInformationCollection uniCast = ip.UnicastAddresses;

                        if (uniCast.Count > 0)
                        {
                            foreach (UnicastIPAddressInformation uni in uniCast)
                            {
                                // Only IPv6 is filtered out by address family. Every other family
                                // on these interfaces is listed.
                                if (uni.Address.AddressFamily != AddressFamily.InterNetworkV6)
                                    addresses += $"{uni.Address}{(netInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? " (Wifi)" : "")}{(uni.DuplicateAddressDetectionState != DuplicateAddressDetectionState.Preferred ? " Pb adresse !!!" : "")}\n";
                            }
                        }
                    }
                }
            }
        }
        return addresses;
    }

    /// <summary>
    /// Returns false when no update is available or when any step throws, and true once the update
    /// has been downloaded and applied.
    /// </summary>
    public static bool InstallUpdateSync()
    {
        bool response = false;
        try
        {

            var mgr = new UpdateManager("https://applications.example/windows/PersoCarte/Releases");
            var update = mgr.CheckForUpdates();
            if (update == null) return false; // no update available

            // download new version
            mgr.DownloadUpdates(update);

            // install new version and restart app
            mgr.ApplyUpdatesAndRestart(update);
            response = true;
        }
        catch (Exception ex)
        {
            _log.Error(ex, "InstallUpdateSync");
            response = false;
        };
        return response;
    }

}
