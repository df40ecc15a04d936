/*
 * A settings dialog for the server address, the terminal, the room (salle), the card printer, the
 * PC/SC reader and the lock-code option. On construction it records the current settings, fills
 * the printer and reader lists, and, if an address is already known, starts a background load of
 * rooms and terminals. That load reads the address and fills the combo boxes through the
 * dispatcher, because the controls belong to the UI thread. The OK handler runs a chain of checks
 * and saves on the UI thread, sharing one error flag, and the window closes only if every stage
 * succeeds. Closing aborts any pending server call and waits briefly for the background task.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using AccesCommon.Models;

using Dice.Card.EvolisSdkV3;
using Dice.Card.PcSc;

using Serilog;

using Models;

using PersoCarte.Config;
using PersoCarte.Controls;
using PersoCarte.Data;
using PersoCarte.Services;

namespace PersoCarte
{
    public partial class WindowParametres
    {
        /// <summary>
        /// Refresh invokes this empty action synchronously at Render priority, so the dispatcher
        /// first processes pending higher-priority work such as layout and rendering. Without it,
        /// the waiting message would not appear before the blocking network calls in the OK
        /// handler.
        /// </summary>
        private static readonly Action _emptyDelegate = delegate { };

        /// <summary>
        /// When the server address or the terminal id is missing, the dialog opens without a code.
        /// Because of short-circuit evaluation, the code form is shown only when both are set, and
        /// the dialog then opens only if that form returns OK.
        /// </summary>
        public static void ShowParam()
        {
            if (string.IsNullOrEmpty(App.Settings.AdresseServeur)
                || App.Settings.TermId == Guid.Empty
                || FormCode.AskCode() == System.Windows.Forms.DialogResult.OK)
                new WindowParametres().ShowDialog();
        }


        private static readonly ILogger _log = Log.ForContext<WindowParametres>();

        /// <summary>
        /// The combo boxes are filled in the same order as these arrays, so a combo's SelectedIndex
        /// doubles as an index into the matching array in the OK handler.
        /// </summary>
        private Salle[] _salles = [];
        private Terminal[] _terminaux = [];

        /// <summary>
        /// Captured once at construction. They preselect the terminal and room, decide whether
        /// local config must be cleared when the server or room changes, and restore the settings
        /// if reloading fails.
        /// </summary>
        private readonly string _ancienneAdresseServeur;
        private readonly Guid? _ancienTermId;
        private readonly Guid? _ancienSalleId;

        private CancellationTokenSource? _cts = null;
        private Task? _task = null;

        /// <summary>
        /// Set only while a background load is running, so that Window_Closing can abort a request
        /// that is still pending.
        /// </summary>
        private ProductionCarteService? _client;

        public WindowParametres()
        {
            InitializeComponent();

            _ancienneAdresseServeur = App.Settings.AdresseServeur.TrimEnd('/');
            adresseServeurTextBox.Text = _ancienneAdresseServeur;

            _ancienTermId = App.Settings.TermId;
            // When Informations is null, no previous room is known and no room gets preselected.
            _ancienSalleId = PersoCarteData.Current.Informations?.Salle.Id;

            // ReloadParams returns right away, so the constructor finishes before the room and
            // terminal lists arrive.
            if (!string.IsNullOrEmpty(adresseServeurTextBox.Text))
                ReloadParams();

            // Imprimantes
            evolisPrinterComboBox.Items.Clear();

            if (EvolisSdkV3CardPrinter.InstalledPrinters != null)
                foreach (var printer in EvolisSdkV3CardPrinter.InstalledPrinters)
                    evolisPrinterComboBox.Items.Add(printer);

            // A single installed printer is picked automatically only when no name is saved. In
            // every other case the saved name, possibly empty, is put into the text.
            if (string.IsNullOrEmpty(App.Settings.EvolisPrinterName)
                && evolisPrinterComboBox.Items.Count == 1)
                evolisPrinterComboBox.SelectedIndex = 0;
            else
                evolisPrinterComboBox.Text = App.Settings.EvolisPrinterName;

            // Lecteurs
            readerNameComboBox.Items.Clear();

            if (PcScCardReader.InstalledReaders != null)
                foreach (var reader in PcScCardReader.InstalledReaders)
                    readerNameComboBox.Items.Add(reader);

            // Same rule for readers: auto-select only when there is exactly one reader and no
            // saved name.
            if (string.IsNullOrEmpty(App.Settings.ReaderName)
                && readerNameComboBox.Items.Count == 1)
                readerNameComboBox.SelectedIndex = 0;
            else
                readerNameComboBox.Text = App.Settings.ReaderName;

            codeVerrouillageCheckBox.IsChecked = App.Settings.CodeVerrouillage;
        }

        /// <summary>
        /// The client is aborted first so that a blocked request can return, with 100 ms of grace.
        /// The background task is then cancelled and given up to two seconds before the window
        /// closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_client != null)
            {
                _client.Abort();
                Task.Delay(100).Wait();
            }

            _cts?.Cancel();
            _task?.Wait(TimeSpan.FromSeconds(2));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CustomWindow.ForceStop = false;
        }

        private void testButton_Click(object sender, RoutedEventArgs e)
        {
            // Reloads using whatever address is typed now, replacing the current cancellation
            // source and task.
            ReloadParams();
        }

        private void evolisPrinterButton_Click(object sender, RoutedEventArgs e)
        {
            // The cleared text is what the OK handler later saves as the printer name.
            evolisPrinterComboBox.Text = null;
        }

        private void visualKeyboardButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the on-screen keyboard. Any failure to launch it lands in the catch and
                // is reported to the user.
                _ = Process.Start("osk.exe");
            }
            catch
            {
                _ = MessageBox.Show("Clavier visuel introuvable", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void clearReaderNameButton_Click(object sender, RoutedEventArgs e)
        {
            readerNameComboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Each stage below runs only while erreurEnregistrement is still false, so the first
        /// failure skips every later stage and leaves the window open and enabled for correction.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            labelMessage.Content = "Récupération des paramètres en cours. Veuillez patienter";
            // Forces the waiting message to render before the synchronous server calls block the
            // UI thread.
            Refresh();

            var erreurEnregistrement = false;

            var adresse = adresseServeurTextBox.Text.TrimEnd('/');
            // A name typed but not picked from the list leaves SelectedIndex at -1 and gives
            // Guid.Empty here. The terminal stage may then create the terminal and set the id.
            var terminalId = listeTerminauxComboBox.SelectedIndex != -1 ? _terminaux[listeTerminauxComboBox.SelectedIndex].Id : Guid.Empty;
            var salleId = listeSallesComboBox.SelectedIndex != -1 ? _salles[listeSallesComboBox.SelectedIndex].Id : Guid.Empty;

            // A separate client from the _client field, used only for this save.
            var client = new ProductionCarteService(adresse);

            // Serveur
            if (!string.IsNullOrEmpty(adresse))
            {
                try
                {
                    // The terminal list is fetched only to prove the server answers, and the
                    // result is discarded. Any exception marks the address field in red and stops
                    // the save.
                    client.ListeTerminaux();

                    adresseServeurTextBox.Background = Brushes.LightGreen;
                }
                catch
                {
                    erreurEnregistrement = true;
                    adresseServeurTextBox.Background = Brushes.LightSalmon;
                }
            }
            else
            {
                erreurEnregistrement = true;
                adresseServeurTextBox.Background = Brushes.LightSalmon;
            }

            // Terminal
            if (!erreurEnregistrement)
            {
                if (!string.IsNullOrEmpty(listeTerminauxComboBox.Text))
                {
                    var inexistant = true;

                    if (_terminaux != null)
                    {
                        foreach (var terminal in _terminaux)
                        {
                            // Matching is case-insensitive in the current culture, so "poste 1"
                            // typed by the user matches a terminal called "Poste 1" and no
                            // creation is offered.
                            if (terminal.Libelle.Equals(listeTerminauxComboBox.Text, StringComparison.CurrentCultureIgnoreCase))
                                inexistant = false;
                        }
                    }

                    if (inexistant)
                    {
                        if (MessageBox.Show("Ce terminal n'existe pas.\nSouhaitez-vous le créer ?", "Attention", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            try
                            {
                                _log.Information("Création terminal : {Terminal}", listeTerminauxComboBox.Text);
                                // A null id means the server did not return the new terminal's id.
                                // In either case the list is reloaded so the combo shows the
                                // server's current terminals.
                                var id = client.NouveauTerminal(listeTerminauxComboBox.Text);
                                _terminaux = client.ListeTerminaux();
                                if (id != null)
                                {
                                    // The terminal list is rebuilt and the new terminal is
                                    // selected by id, which keeps combo indices aligned with
                                    // _terminaux.
                                    terminalId = (Guid)id;

                                    listeTerminauxComboBox.Items.Clear();

                                    foreach (var terminal in _terminaux)
                                    {
                                        _ = listeTerminauxComboBox.Items.Add(terminal.Libelle);

                                        if (terminal.Id == terminalId)
                                            listeTerminauxComboBox.SelectedIndex = listeTerminauxComboBox.Items.Count - 1;
                                    }
                                }
                                else
                                {
                                    // The typed name is kept and focused after the rebuild so the
                                    // user can retry or correct it, and the save stops.
                                    var nom = listeTerminauxComboBox.Text;

                                    listeTerminauxComboBox.Items.Clear();

                                    foreach (var terminal in _terminaux)
                                    {
                                        _ = listeTerminauxComboBox.Items.Add(terminal.Libelle);

                                        if (terminal.Libelle == nom)
                                            listeTerminauxComboBox.SelectedIndex = listeTerminauxComboBox.Items.Count - 1;
                                    }

                                    listeTerminauxComboBox.Text = nom;
                                    listeTerminauxComboBox.Focus();

                                    erreurEnregistrement = true;

                                    _ = MessageBox.Show("Erreur lors de la création du terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex, "Création terminal");

                                erreurEnregistrement = true;

                                _ = MessageBox.Show("Erreur lors de la création du terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                            erreurEnregistrement = true;
                    }
                }
                else
                {
                    erreurEnregistrement = true;

                    _ = MessageBox.Show("Sélectionnez ou saisissez un nom de terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Terminal/Salle
            if (!erreurEnregistrement)
                erreurEnregistrement = salleId == Guid.Empty;

            if (!erreurEnregistrement)
            {
                try
                {
                    // Only a false result from the server counts as failure here. An exception is
                    // handled separately below.
                    erreurEnregistrement = client.MiseAJourSalleAssociee(terminalId, salleId) == false;

                    if (erreurEnregistrement)
                        _ = MessageBox.Show("Échec de la mise à jour de la salle du terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Mise à jour de la salle du terminal");

                    erreurEnregistrement = true;

                    _ = MessageBox.Show("Erreur lors de la mise à jour de la salle du terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Informations
            if (!erreurEnregistrement)
            {
                try
                {
                    // Sends the assembly version, the previously saved reader name (the new one is
                    // saved later) and the local IP addresses along with the chosen terminal id.
                    var informations = client.GetInformations(terminalId, Assembly.GetExecutingAssembly().GetName().Version?.ToString(), App.Settings.ReaderName, PersoCarteData.GetAdressesIP());
                    // Missing information or an empty service list is only a warning. The save
                    // stops only if the user answers No. For example, a null result followed by
                    // Yes carries on with erreurEnregistrement left false.
                    erreurEnregistrement = (informations == null || informations.Services.Length == 0)
                        && (MessageBox.Show("Aucun service correctement configuré pour cette salle\nVeuillez vérifier les paramétrages pour cette dernière.\nDésirez-vous continuer quand même ?", "Erreur", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Récupération des informations du terminal");

                    erreurEnregistrement = true;

                    _ = MessageBox.Show("Erreur lors de la récupération des informations du terminal !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Enregistrement (Serveur / Terminal)
            if (!erreurEnregistrement)
            {
                // The server and terminal are saved before the data reload. If that reload throws,
                // the catch below writes back the values captured at construction.
                App.Settings.AdresseServeur = adresseServeurTextBox.Text.TrimEnd('/');
                App.Settings.TermId = terminalId;

                SettingsService.Save(App.Settings);

                try
                {
                    // Local config is wiped only when the server address or the room changed. For
                    // example, moving the same terminal from room A to room B clears it, while
                    // keeping both unchanged reloads without clearing.
                    if (_ancienneAdresseServeur != adresse || _ancienSalleId != salleId)
                        PersoCarteData.Current.EffaceConfig();

                    PersoCarteData.Current.MiseAJourGlobal();
                    PersoCarteData.Current.RechargeConfig();
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Rechargement des paramètres");

                    erreurEnregistrement = true;

                    _ = MessageBox.Show("Erreur lors du rechargement des paramètres !", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);

                    App.Settings.AdresseServeur = _ancienneAdresseServeur;
                    App.Settings.TermId = _ancienTermId.Value;
                    SettingsService.Save(App.Settings);
                }
            }

            // Enregistrement (Lecteur)
            if (!erreurEnregistrement)
            {
                // If the reader is not set for Mifare, the user is offered a change. The setting
                // is then checked again, because the change can be declined or can fail.
                if (!VerifParamLecteurAsk(readerNameComboBox.Text))
                    ModifParamLecteurAsk();

                if (!VerifParamLecteurAsk(readerNameComboBox.Text)
                    && MessageBox.Show("Voulez-vous vraiement quitter sans que le lecteur soit paramétré en Mifare ?", "Attention", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    // The window stays open, enabled, for the reader to be set.
                    IsEnabled = true;
                    labelMessage.Content = string.Empty;
                    return;
                }

                // The reader and printer names are stored only after the Mifare check has been
                // passed or knowingly skipped.
                App.Settings.ReaderName = readerNameComboBox.Text;
                App.Settings.EvolisPrinterName = evolisPrinterComboBox.Text;

                SettingsService.Save(App.Settings);
            }

            // Enregistrement (Options)
            if (!erreurEnregistrement)
            {
                SettingsService.Save(App.Settings);
            }

            // Enregistrement (Code de verrouillage)
            if (!erreurEnregistrement)
            {
                // A null check state counts as unchecked. Close runs only here, after every
                // earlier stage has succeeded.
                App.Settings.CodeVerrouillage = codeVerrouillageCheckBox.IsChecked ?? false;
                SettingsService.Save(App.Settings);
                Close();
            }

            // Reached when any stage failed, giving the user back a usable window with the message
            // cleared.
            IsEnabled = true;
            labelMessage.Content = string.Empty;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ReloadParams()
        {
            // Each load gets a fresh source and a new pool-thread task, so the network calls never
            // block the UI thread.
            _cts = new CancellationTokenSource();

            _task = Task.Run(() => ReloadParamsWork());
        }

        private void ReloadParamsWork()
        {
            try
            {
                string? adresseServeur = null;

                // Invoke is synchronous, so by the time it returns, the grid is disabled, the
                // address shows as pending, and the trimmed address has been read on the UI
                // thread.
                _ = grid.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate (object a)
                {
                    grid.IsEnabled = false;
                    adresseServeurTextBox.Background = Brushes.LightCoral;
                    adresseServeur = adresseServeurTextBox.Text.TrimEnd('/');

                    return null;
                }), null);

                if (adresseServeur != null)
                {
                    // Kept in the field during the requests so Window_Closing can abort them.
                    _client = new ProductionCarteService(adresseServeur);

                    try
                    {
                        // Blocking calls on the pool thread. The arrays assigned here are read
                        // later on the UI thread by the combos and the OK handler.
                        _salles = _client.ListeSalles();
                        _terminaux = _client.ListeTerminaux();

                        _ = grid.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate (object a)
                        {
                            adresseServeurTextBox.Background = Brushes.LightGreen;

                            // Saves the typed terminal name before Items.Clear wipes it, so it can
                            // be restored if no terminal gets preselected.
                            var nomTerm = listeTerminauxComboBox.Text;

                            listeTerminauxComboBox.Items.Clear();

                            foreach (var terminal in _terminaux)
                            {
                                _ = listeTerminauxComboBox.Items.Add(terminal.Libelle);

                                // Preselects the terminal whose id matches the one in the settings
                                // when the window opened. If several match, the last one wins.
                                if (terminal.Id == _ancienTermId)
                                    listeTerminauxComboBox.SelectedIndex = listeTerminauxComboBox.Items.Count - 1;
                            }

                            listeSallesComboBox.Items.Clear();

                            foreach (var salle in _salles)
                            {
                                _ = listeSallesComboBox.Items.Add(salle.Libelle);

                                if (salle.Id == _ancienSalleId)
                                    listeSallesComboBox.SelectedIndex = listeSallesComboBox.Items.Count - 1;
                            }

                            // With no previous terminal found, the typed name is restored.
                            // Otherwise the host name is used with underscores and hyphens turned
                            // into spaces, e.g. "POSTE_ACCUEIL-2" becomes "POSTE ACCUEIL 2", and
                            // it is matched case-insensitively against the list.
                            if (listeTerminauxComboBox.SelectedIndex == -1)
                            {
                                if (!string.IsNullOrEmpty(nomTerm))
                                {
                                    listeTerminauxComboBox.Text = nomTerm;
                                }
                                else
                                {
                                    var properties = IPGlobalProperties.GetIPGlobalProperties();
                                    nomTerm = properties.HostName.Replace("_", " ").Replace("-", " ");

                                    for (var i = 0; i < listeTerminauxComboBox.Items.Count; i++)
                                    {
                                        if (((string)listeTerminauxComboBox.Items[i]).Equals(nomTerm, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            listeTerminauxComboBox.SelectedIndex = i;
                                            break;
                                        }
                                    }

                                    // An unmatched host name stays as typed text, so pressing OK
                                    // will offer to create that terminal.
                                    if (listeTerminauxComboBox.SelectedIndex == -1)
                                        listeTerminauxComboBox.Text = nomTerm;

                                    // When a terminal with that name exists and has a room, that
                                    // room's position in the room combo is used as the selection.
                                    if (_terminaux.Any(x => x.Libelle.Equals(nomTerm, StringComparison.CurrentCultureIgnoreCase) && x.Salle != null))
                                    {
                                        var terminal = _terminaux.FirstOrDefault(f => f.Libelle.Equals(nomTerm, StringComparison.CurrentCultureIgnoreCase));
                                        if (terminal != null)
                                            listeSallesComboBox.SelectedIndex = listeSallesComboBox.Items.IndexOf(terminal.Salle);
                                    }
                                }
                            }

                            return null;
                        }), null);
                    }
                    catch (Exception ex)
                    {
                        // On a network or server error, the address turns salmon and the combos
                        // keep their previous contents.
                        _log.Error(ex, nameof(ReloadParamsWork));

                        _ = grid.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate (object a)
                        {
                            adresseServeurTextBox.Background = Brushes.LightSalmon;

                            return null;
                        }), null);
                    }
                }

                // Cleared once the load is over, so closing the window does not abort a client
                // that has already finished.
                _client = null;
            }
            catch (Exception ex)
            {
                _log.Error(ex, nameof(ReloadParamsWork));

                _ = grid.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate (object a)
                {
                    adresseServeurTextBox.Background = Brushes.LightSalmon;

                    return null;
                }), null);
            }
            finally
            {
                // Runs whether the load succeeded or failed, so the grid disabled at the start is
                // always re-enabled.
                _ = grid.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate (object a)
                {
                    grid.IsEnabled = true;

                    return null;
                }), null);
            }

            // Marks the work as finished, and clearing _task means Window_Closing has nothing left
            // to wait for.
            _cts?.Cancel();
            _task = null;
        }


        /// <summary>
        /// Called from the OK handler to push pending UI changes to the screen before the long
        /// synchronous work.
        /// </summary>
        public void Refresh()
        {
            _ = Dispatcher.Invoke(DispatcherPriority.Render, _emptyDelegate);
        }


        /// <summary>
        /// Vérifie que le lecteur a été préalablement paramétré pour le Mifare
        /// Le cas échéant affiche un message d'alerte
        /// </summary>
        /// <returns>True pas de problème, false problème</returns>
        private static bool VerifParamLecteurAsk(string lecteur)
        {
            // Paramétrage Mifare
            var result = true;

            // Only the two known reader name prefixes are actually checked. An empty name or any
            // other reader counts as correctly set.
            if (!string.IsNullOrEmpty(lecteur))
            {
                if (lecteur.StartsWith("ASK RDR4x7"))
                    result = AskRdr4x7MifareCard.CheckMifareSetting();
                else if (lecteur.StartsWith("ASK LoGO"))
                    result = AskLoGOMifareCard.CheckMifareSetting();
            }

            return result;
        }

        private void ModifParamLecteurAsk()
        {
            // Nothing changes unless the user answers Yes, and a reader with an unknown prefix is
            // left untouched. After a successful change the reader must be unplugged and plugged
            // back in, and a failure is reported as a registry permission problem.
            if (MessageBox.Show("Lecteur non paramétré en Mifare.\nVoulez-vous changer les paramètres", "Attention", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (readerNameComboBox.Text.StartsWith("ASK RDR4x7"))
                {
                    if (AskRdr4x7MifareCard.SetMifareSetting())
                        _ = MessageBox.Show("Mise à jour effectuée.\nDébrancher et rebrancher le lecteur", "Information", MessageBoxButton.OK, MessageBoxImage.Warning);
                    else
                        _ = MessageBox.Show("Mise à jour échouée.\nProblème de droit pour mettre à jour la base de registre", "Contactez votre administrateur", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if (readerNameComboBox.Text.StartsWith("ASK LoGO"))
                {
                    if (AskLoGOMifareCard.SetMifareSetting())
                        _ = MessageBox.Show("Mise à jour effectuée.\nDébrancher et rebrancher le lecteur", "Information", MessageBoxButton.OK, MessageBoxImage.Warning);
                    else
                        _ = MessageBox.Show("Mise à jour échouée.\nProblème de droit pour mettre à jour la base de registre", "Contactez votre administrateur", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
