/*
 * Shows a modal dialog that summarises the terminal's setup: terminal, room, current service and
 * its options, the card reader, and the card printer with its remaining ribbon. ShowInfosParam is
 * the entry point and opens the dialog only when settings and current data are present; otherwise
 * it shows an error box. The constructor reads PersoCarteData.Current and App.Settings once to
 * fill the labels, and nothing refreshes them afterwards. The test-card button checks the printer
 * again before printing. Any way of closing the window resets CustomWindow.ForceStop.
 */
using PersoCarte.Controls;
using PersoCarte.Data;
using Dice.Card.EvolisSdkV3;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Serilog;

namespace PersoCarte;

public partial class WindowInfosParametres : Window
{
    #region Serilog logger context
    private static readonly ILogger _log = Log.ForContext<WindowInfosParametres>();
    #endregion

    #region Public Methods

    public static void ShowInfosParam()
    {
        // All four conditions must hold. The constructor tolerates missing Informations or
        // Service, but this entry point refuses to open without a current service.
        if (App.Settings.AdresseServeur != null
            && App.Settings.TermId != Guid.Empty
            && PersoCarteData.Current != null
            && PersoCarteData.Current.Service != null)
        {
            var w = new WindowInfosParametres();
            // ShowDialog blocks the caller until the window is closed.
            w.ShowDialog();
        }
        else
        {
            MessageBox.Show("Paramétrage incorrect, Veuillez d'abord correctement paramétrer le terminal", "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
    #endregion

    #region Constructors

    public WindowInfosParametres()
    {
        InitializeComponent();
        try
        {
            if (PersoCarteData.Current != null && PersoCarteData.Current.Informations != null)
            {
                terminalValue.Content = PersoCarteData.Current.Informations.Libelle;
                salleValue.Content = PersoCarteData.Current.Informations.Salle.Libelle;
                if (PersoCarteData.Current.Service != null)
                {
                    serviceValue.Content = PersoCarteData.Current.Service.Libelle;
                    // The "g" format gives the short date followed by the short time, using the
                    // current culture.
                    dhAccesValue.Content = PersoCarteData.Current.Service.DateHeureAcces.ToString("g");
                    dhDebutValue.Content = PersoCarteData.Current.Service.DateHeureDebut.ToString("g");
                    dhFinValue.Content = PersoCarteData.Current.Service.DateHeureFin.ToString("g");
                    modePersoValue.Content = PersoCarteData.Current.Service.ModeLibelle;
                    // Single throws unless exactly one aspect has the service's id. For example,
                    // id 3 with aspects 1 and 3 gives the label of aspect 3, while id 5 throws and
                    // falls into the catch below.
                    aspectCarteValue.Content = PersoCarteData.Current.Service.AspectCarteId.HasValue
                        ? PersoCarteData.Current.Informations.AspectsCarte.Single(s => s.Id == PersoCarteData.Current.Service.AspectCarteId).Libelle
                        : "";
                    filtreEtTriValue.Content = PersoCarteData.Current.Service.FiltreEtTriLibelle;
                    ordreInverseValue.IsChecked = PersoCarteData.Current.Service.OrdreInverse;
                    // The list is cleared first so it only holds the current service's categories.
                    categoriesValue.Items.Clear();
                    foreach (var cat in PersoCarteData.Current.Service.Categories)
                    {
                        categoriesValue.Items.Add(cat.Libelle);
                    }
                }
                else
                {
                    // Without a service, the service fields are blanked while terminal and room
                    // keep their values.
                    serviceValue.Content = "";
                    dhAccesValue.Content = "";
                    dhDebutValue.Content = "";
                    dhFinValue.Content = "";
                    aspectCarteValue.Content = "";
                    filtreEtTriValue.Content = "";
                    ordreInverseValue.IsChecked = false;
                    categoriesValue.Items.Clear();
                }
            }
            else
            {
                terminalValue.Content = "";
                salleValue.Content = "";
                serviceValue.Content = "";
                dhAccesValue.Content = "";
                dhDebutValue.Content = "";
                dhFinValue.Content = "";
                aspectCarteValue.Content = "";
                filtreEtTriValue.Content = "";
                ordreInverseValue.IsChecked = false;
                categoriesValue.Items.Clear();
            }
            // Reader and printer names are shown whether or not Informations is loaded.
            readerValue.Content = App.Settings.ReaderName;
            imprimanteValue.Content = App.Settings.EvolisPrinterName;
            if (!string.IsNullOrEmpty(App.Settings.EvolisPrinterName))
            {
                // If a name is set but no such printer exists, neither the ribbon label nor the
                // button visibility is set here, so both keep what the markup declares.
                if (EvolisSdkV3CardPrinter.IsExists(App.Settings.EvolisPrinterName))
                {
                    var printer = new EvolisSdkV3CardPrinter(App.Settings.EvolisPrinterName, null);
                    // A ribbon count of 250, for example, is shown as "250 cartes".
                    autonomieValue.Content = $"{printer.AutonomieRuban()} cartes";
                    buttonPrintCarteTest.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Hidden keeps the button's layout space, unlike Collapsed.
                buttonPrintCarteTest.Visibility = Visibility.Hidden;
            }
        }
        catch (Exception ex)
        {
            // Any failure while filling the fields, including the printer query, lands here. The
            // window is closed once shown, since a window closed before ShowDialog cannot be shown.
            _log.Error(ex, "Exception : {Exception}", ex.Message);
            MessageBox.Show(ex.Message);
            Loaded += (sender, e) => Close();
        }
    }


    #endregion

    #region Event Handlers

    private void Window_Closed(object sender, EventArgs e)
    {
        // Runs on every close path: the OK button, the title-bar close, or the close queued after
        // a load error.
        CustomWindow.ForceStop = false;
    }

    private void buttonOK_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void buttonPrintCarteTest_Click(object sender, RoutedEventArgs e)
    {
        // The printer is checked again at click time, because the constructor's check only
        // reflects the state when the window opened.
        if (!string.IsNullOrEmpty(App.Settings.EvolisPrinterName) && EvolisSdkV3CardPrinter.IsExists(App.Settings.EvolisPrinterName))
        {
            // A new printer object is created for each click.
            var printer = new EvolisSdkV3CardPrinter(App.Settings.EvolisPrinterName, null);
            printer.PrintTestCard();
        }
    }

    #endregion
}
