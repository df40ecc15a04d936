/*
 * Runs the card production loop for one service in the background and shows its progress on this
 * window. StartAttente starts a BackgroundWorker whose DoWork loop captures the current service
 * once, then repeats every 2 seconds. Depending on the service mode it recycles cards,
 * pre-personalizes them with placeholder data, or fetches queued cards and documents from
 * ProductionCarteService and produces them. Each pass builds a CardManufacture from the settings,
 * either a PC/SC reader alone or an Evolis printer with an optional reader. It renders the card
 * faces from an aspect definition and reports the outcome to the server. _suspend pauses the loop
 * on errors or Pause, and _stopping, set by StopAttente and cleared in RunWorkerCompleted, ends
 * it.
 */
using AccesCarte;
using AccesCommon;
using AccesImpDoc.Models;
using Dice.AspectCarte;
using Dice.Card;
using Dice.Card.EvolisSdkV3;
using Dice.Card.PcSc;
using Dice.DynamicWindow.Controls;
using PersoCarte.Controls;
using PersoCarte.Data;
using PersoCarte.Services;
using Models.ProductionCarte;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace PersoCarte
{
	/// <summary>
	/// Interaction logic for WindowPerso.xaml
	/// </summary>
	public partial class WindowPerso : CustomWindow
	{
		#region Private members

		/// <summary>
		/// Static so that the static print helpers at the end can log without an instance.
		/// </summary>
		private static readonly ILogger _log = Log.ForContext<WindowPerso>();

		/// <summary>
		/// Runs BackgroundWorker_DoWork. Cancellation is enabled, but the loop ends through
		/// _stopping.
		/// </summary>
		private readonly BackgroundWorker _backgroundWorker;
		/// <summary>
		/// Restarted on every non-empty change of CodeBarre. It fires 100 ms after the last change
		/// and empties the box.
		/// </summary>
		private readonly Timer _timerSaisieCodeBarre = new Timer() ;
		/// <summary>
		/// Stopped by every ShowErreur call. When it elapses after 2 seconds, it hides the error
		/// labels.
		/// </summary>
		private readonly Timer _timerMessageErreurRetraitCarte = new Timer();
		/// <summary>
		/// While true, the DoWork loop skips production but keeps polling every 2 seconds. Suspend
		/// sets it, Running clears it, and it also picks which of Pause and Continue is shown.
		/// </summary>
		private bool _suspend = false;
		/// <summary>
		/// Set by StopAttente while the worker is busy and cleared by RunWorkerCompleted. While it
		/// is set, StartAttente does nothing and the device wait loop in Production exits.
		/// </summary>
		private bool _stopping = false;
		/// <summary>
		/// Set once by Window_Closing and not cleared. It blocks StartAttente and keeps StopAttente
		/// and the visibility handler from showing or hiding windows.
		/// </summary>
		private bool _closing = false;
		/// <summary>
		/// Provides the screen DPI used to render the on-screen card previews. The printed bitmaps
		/// use the device DPI instead.
		/// </summary>
		private readonly Graphics _graphics;
		/// <summary>
		/// Recorded by GetCardManufacture and compared with the inserted chip in
		/// CardManufacture_OnPersonalizeCard.
		/// </summary>
		private AccesCarte.TypeCarte _typeCarteAFabriquer;

		/// <summary>
		/// Selects the single status label that ShowMessage shows. None hides all five.
		/// </summary>
		private enum MessageToShow
		{
			None = 0,
			MessageAttenteDonnees,
			MessageAttenteCarte,
			MessageImpressionCarte,
			MessageEcritureCarte,
			MessageAttenteRetraitCarte,
		}

		/// <summary>
		/// Selects the error label that ShowErreur shows, alongside the generic label whenever a
		/// message text is given.
		/// </summary>
		private enum ErreurToShow
		{
			None = 0,
			MessageErreur,
			MessageErreurImpression,
			MessageErreurEcriture,
		}

		#endregion // Private members


		#region Constructors

		/// <summary>
		/// Only wires the timers and the worker. Nothing runs until StartAttente is called.
		/// </summary>
		public WindowPerso() : base()
		{
			InitializeComponent();

			_timerSaisieCodeBarre.Interval = 100d;
			_timerSaisieCodeBarre.Elapsed += timerSaisieCodeBarre_Elapsed;
			_timerMessageErreurRetraitCarte.Interval = 2000d;
			_timerMessageErreurRetraitCarte.Elapsed += timerMessageErreurRetraitCarte_Elapsed;
			// Takes the native handle of this window through WindowInteropHelper to build the
			// Graphics used for DPI.
			_graphics = Graphics.FromHwnd(new WindowInteropHelper(this).Handle);
			_backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
			_backgroundWorker.DoWork += BackgroundWorker_DoWork;
			_backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// True from a StartAttente call that found a service until StopAttente finishes. Unloading
		/// and closing use it to decide whether a stop is needed.
		/// </summary>
		public bool AttenteActive { get; private set; }

		#endregion // Properties

		#region Config
		/// <summary>
		/// Either button may be absent from the loaded configuration, so each handler is attached
		/// only when FindButton finds it. The screen then starts with every message, preview and
		/// both buttons hidden.
		/// </summary>
		private void perso_LoadedConfigData(object sender, EventArgs e)
		{
			DynamicButton pause = perso.FindButton("Pause");
			if (pause != null)
			{
				pause.Click += Pause_Click;
			}
			DynamicButton resume = perso.FindButton("Continue");
			if (resume != null)
			{
				resume.Click += Continue_Click;
			}

			ShowMessage(MessageToShow.None);
			ShowErreur(ErreurToShow.None);
			SetVisibility("MessageNbCarteAPersonnaliser", false);
			SetVisibility("CarteRecto", false);
			SetVisibility("CarteVerso", false);
			SetVisibility("Pause", false);
			SetVisibility("Continue", false);
		}

		/// <summary>
		/// Stops the worker before the configuration is unloaded, but only when waiting is active.
		/// </summary>
		private void perso_UnloadingConfigData(object sender, EventArgs e)
		{
			if (AttenteActive)
			{
				StopAttente();
			}
		}
		#endregion // Config


		#region Window events

		/// <summary>
		/// _closing is set before StopAttente so that StopAttente neither hides this window nor
		/// brings the home window forward during the close.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_closing = true;
			if (AttenteActive)
			{
				StopAttente();
			}
		}

		/// <summary>
		/// Suspend only sets _suspend. The current pass finishes, and later passes skip production
		/// until Continue.
		/// </summary>
		private void Pause_Click(object sender, RoutedEventArgs e)
		{
			_log.Information("Pause");
			Suspend();
		}

		/// <summary>
		/// Clears the leftover message, error and previews first. Running then clears _suspend so
		/// the loop resumes on its next pass, within about 2 seconds.
		/// </summary>
		private void Continue_Click(object sender, RoutedEventArgs e)
		{
			_log.Information("Continue");
			ShowMessage(MessageToShow.None);
			ShowErreur(ErreurToShow.None);
			SetVisibility("MessageNbCarteAPersonnaliser", false);
			SetVisibility("CarteRecto", false);
			SetVisibility("CarteVerso", false);
			Running();
			CodeBarre.Focus();
		}

		/// <summary>
		/// When this window becomes visible it refreshes its own texts. When it is hidden, the home
		/// window refreshes its texts and is brought forward if it is not visible. Nothing happens
		/// while closing.
		/// </summary>
		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!_closing)
			{
				if ((bool)e.NewValue)
				{
					MajTextes();
				}
				else
				{
					WindowAccueil.Current?.MajTextes();
					if (WindowAccueil.Current?.IsVisible==false)
					{
						WindowAccueil.Current.BringToFront();
					}
				}
			}
		}

		/// <summary>
		/// The labels are filled only when a service exists. Pause is shown while running and
		/// Continue while suspended, so exactly one of the two is visible.
		/// </summary>
		protected override object MajTextesDelegate(object args)
		{
			Service service = PersoCarteData.Current.Service;

			if (service != null)
			{
				LabelContent("ServiceLibelle", service.Libelle);
				// Falls back to an empty text when Informations is null.
				LabelContent("Salle", PersoCarteData.Current.Informations?.Salle.Libelle ?? String.Empty);
				LabelContentFormat("DateHeureService",
					service.DateHeureDebut,
					service.DateHeureFin);
				SetVisibility("Pause", !_suspend);
				SetVisibility("Continue", _suspend);
			}

			return base.MajTextesDelegate(args);
		}
		#endregion // Window events


		#region Methods

		/// <summary>
		/// Does nothing while closing or while a stop is pending, or when no service is set. The
		/// worker is started only when it is not already busy, so a second call during a run only
		/// refreshes texts and keeps AttenteActive true. Exceptions are logged, not rethrown.
		/// </summary>
		public void StartAttente()
		{
			if (!_closing && !_stopping)
			{
				_log.Debug("Begin StartAttente");
				try
				{
					Service service = PersoCarteData.Current.Service;
					if (service != null)
					{
						base.MajTextes();
						AttenteActive = true;

						if (!_stopping)
						{
							if (_backgroundWorker?.IsBusy == false)
							{
								// The switch only logs the mode. DoWork reads the mode again to
								// choose the work.
								switch (service.Mode)
								{
									case ModePersoCarte.Recyclage:
										_log.Debug("Recyclage");
										break;

									case ModePersoCarte.PrePerso:
										_log.Debug("PrePerso");
										break;

									case ModePersoCarte.Lot:
										_log.Debug("Lot");
										break;

									case ModePersoCarte.Salle:
										_log.Debug("Salle");
										break;

									default:
										break;
								}
								// After the worker starts, this window comes to the front with the
								// focus in the barcode box and the home window is hidden.
								_backgroundWorker.RunWorkerAsync();
								BringToFront();
								CodeBarre.Focus();
								(WindowAccueil.Current as Window)?.Hide();
							}
						}
					}
				}
				catch (Exception exception)
				{
					_log.Error(exception, nameof(StartAttente));
				}
				_log.Debug("End StartAttente");

			}
		}

		/// <summary>
		/// Must run on the UI thread because it hides this window. It blocks the calling thread for
		/// up to one second while the worker ends. When the worker is idle, it only hides the
		/// window and clears AttenteActive.
		/// </summary>
		public void StopAttente()
		{
			_log.Debug("Begin StopAttente");
			if (!_closing)
			{
				WindowAccueil.Current?.BringToFront();
				Hide();
			}

			if (_backgroundWorker?.IsBusy==true)
			{
				// The DoWork loop tests _stopping, not CancellationPending, so this flag is what
				// ends the loop. CancelAsync only records the request.
				_stopping = true;
				_backgroundWorker.CancelAsync();

				DateTime limit = DateTime.UtcNow.AddMilliseconds(1000);
				// The wait ends when RunWorkerCompleted clears _stopping, or after about one second
				// (at most 10 sleeps of 100 ms). When the worker itself asks for the stop, the
				// flag cannot clear before DoWork returns, so the full second elapses.
				while (_stopping && (limit > DateTime.UtcNow))
				{
					System.Threading.Thread.Sleep(100);
				}
			}

			// Cleared even when the one-second wait ran out with the worker still busy.
			AttenteActive = false;

			_log.Debug("End StopAttente");
		}

		/// <summary>
		/// Each keystroke restarts the 100 ms timer, so the box is emptied 100 ms after the last
		/// character. For example, a scan typing 10 characters 20 ms apart is cleared about 100 ms
		/// after the tenth.
		/// </summary>
		private void CodeBarre_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (CodeBarre.Text.Length > 0)
			{
				_timerSaisieCodeBarre.Stop();
				_timerSaisieCodeBarre.Start();
			}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the text box is changed
		/// through Dispatcher.Invoke. Emptying the box raises TextChanged with length 0, which does
		/// not restart the timer.
		/// </summary>
		private void timerSaisieCodeBarre_Elapsed(object sender, EventArgs e)
		{
			_timerSaisieCodeBarre.Stop();
			Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				CodeBarre.Text = "";
				CodeBarre.Focus();
				return null;
			}), null);
		}

		/// <summary>
		/// Runs on a thread-pool thread like the barcode timer, so the labels are hidden through
		/// the dispatcher.
		/// </summary>
		private void timerMessageErreurRetraitCarte_Elapsed(object sender, EventArgs e)
		{
			_timerMessageErreurRetraitCarte.Stop();
			Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
			{
				ShowErreur(ErreurToShow.None);
				return null;
			}), null);
		}

		/// <summary>
		/// Runs on the worker thread. Recyclage and PrePerso keep one CardManufacture across passes
		/// and drop it only after a false result or an exception. Lot and Salle build a new one for
		/// each card and close it afterwards. Any exception shows its message, closes the device
		/// and suspends the loop, which keeps polling until Continue or a stop.
		/// </summary>
		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			_log.Debug("Begin BackgroundWorker_DoWork");
			ShowMessage(MessageToShow.None);
			ShowErreur(ErreurToShow.None);
			SetVisibility("MessageNbCarteAPersonnaliser", false);
			SetVisibility("CarteRecto", false);
			SetVisibility("CarteVerso", false);

			// Captured once per run. The check after each pass compares the captured service with
			// the current one.
			Informations informations = PersoCarteData.Current?.Informations;
			Service service = PersoCarteData.Current?.Service;

			CardManufacture cardManufacture = null;

			while (!_stopping)
			{
				if (!_suspend)
				{
					try
					{
						MajTextes();
						if ((informations != null) && (service != null))
						{
							switch (service.Mode)
							{
								case ModePersoCarte.Recyclage:
									try
									{
										// When GetCardManufacture returns null, for example when
										// the configured printer is not found, nothing is produced
										// and the next pass tries again. A false result closes and
										// drops the device so the next pass builds a new one.
										cardManufacture ??= GetCardManufacture(TypeCarte.Mifare1K);
										if ((cardManufacture != null) && (!Recyclage(cardManufacture, informations.Congres)))
										{
											cardManufacture.Close();
											cardManufacture = null;
										}
									}
									catch (Exception exception)
									{
										_log.Error(exception, "Recyclage : exception ");
										ShowErreur(ErreurToShow.MessageErreur, exception.Message);
										ShowMessage(MessageToShow.None);
										cardManufacture?.Close();
										cardManufacture = null;
										Suspend();
									}
									break;

								case ModePersoCarte.PrePerso:
									try
									{
										// Same reuse rule as Recyclage. A false result from
										// PrePerso, including a missing aspect, rebuilds the
										// device on the next pass.
										cardManufacture ??= GetCardManufacture(TypeCarte.Mifare1K);
										if ((cardManufacture != null) && (!PrePerso(cardManufacture, informations.Congres, service)))
										{
											cardManufacture.Close();
											cardManufacture = null;
										}
									}
									catch (Exception exception)
									{
										_log.Error(exception, "PrePerso : exception ");
										ShowErreur(ErreurToShow.MessageErreur, exception.Message);
										ShowMessage(MessageToShow.None);
										cardManufacture?.Close();
										cardManufacture = null;
										Suspend();
									}
									break;

								case ModePersoCarte.Lot:
								case ModePersoCarte.Salle:
									try
									{
										// Null when no card is queued or the server call failed.
										// Queued documents are then printed on their own.
										InfoCarte infoCarte = NextCard(service);
										if (infoCarte != null)
										{
											if (infoCarte.DocAImprimer)
											{
												_log.Debug("Document à imprimer");
												// DoPrint returns at once because its work runs on a
												// task, so card production does not wait for the
												// document.
												DoPrint(infoCarte);
											}
											_log.Debug("Impression carte type : {TypeCarteCategorie}", infoCarte.TypeCarteCategorie);
											// The card type sent by the server picks the reader.
											// Types other than Mifare1K and MifareUltraLight get
											// no reader, which throws when no printer is
											// configured.
											cardManufacture = GetCardManufacture(infoCarte.TypeCarteCategorie);
											if (cardManufacture != null)
											{
												// The result of LotSalle is not used here. LotSalle
												// and Production report failures themselves and may
												// suspend the loop.
												LotSalle(infoCarte, cardManufacture, informations, service);
												cardManufacture.Close();
												cardManufacture = null;
											}
											else
											{
												_log.Error("Erreur cardManufacture is null");
												ShowErreur(ErreurToShow.MessageErreur, "Imprimante ou lecteur introuvable");
												Suspend();
											}
										}
										else
										{
											infoCarte = NextDoc(service);
											if (infoCarte != null)
											{
												DoPrint(infoCarte);
											}
										}
									}
									catch (Exception exception)
									{
										_log.Error(exception, "Lot/Salle : exception ");
										ShowErreur(ErreurToShow.MessageErreur, exception.Message);
										ShowMessage(MessageToShow.None);
										cardManufacture?.Close();
										cardManufacture = null;
										Suspend();
									}
									break;
							}
						}
					}
					catch (Exception exception)
					{
						_log.Error(exception, "BackgroundWorker_DoWork : exception");
						ShowMessage(MessageToShow.None);
						ShowErreur(ErreurToShow.MessageErreur, exception.Message);
						cardManufacture?.Close();
						cardManufacture = null;
						Suspend();
					}
				}
				if (!_stopping)
				{
					// Service and informations were captured once before the loop. When the
					// current service has been replaced, the worker stops through StopAttente, run
					// on the UI thread since it hides this window, which sets _stopping and so ends
					// this loop.
					if (service != PersoCarteData.Current?.Service)
					{
						// Invoke blocks this worker until StopAttente returns on the UI thread.
						// The while condition then sees _stopping and the loop ends.
						Dispatcher.Invoke(StopAttente);
					}
					else
					{
						// The 2-second pause also applies while suspended, so Continue takes
						// effect within about 2 seconds.
						System.Threading.Thread.Sleep(2000);
					}
				}
			}

			_log.Debug("End BackgroundWorker_DoWork");
		}

		/// <summary>
		/// Raised on the UI thread because the worker is started from there. It either restarts
		/// waiting or acknowledges a stop.
		/// </summary>
		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			_log.Debug("Begin BackgroundWorker_RunWorkerCompleted");
			if (!_stopping)
			{
				// DoWork only leaves its loop once _stopping is set, unless something throws
				// outside its inner try blocks. In that case waiting is restarted.
				StartAttente();
			}
			else
			{
				// This acknowledges the stop request. Clearing _stopping ends the wait in
				// StopAttente and lets StartAttente run again.
				_stopping = false;
			}
			_log.Debug("End BackgroundWorker_RunWorkerCompleted");
		}

		/// <summary>
		/// Builds a reader for the two chip types: Mifare1K uses a BrideRoCardFactory as validator
		/// and hooks its personalize event, and MifareUltraLight uses a SerialNumberCardFactory.
		/// Then it picks the device. Without a printer name it returns a reader-only
		/// NoPrintCardManufacture. With a printer name it returns an Evolis printer, with whatever
		/// reader was built, or null when that printer does not exist. For example, a barcode card
		/// type with a printer configured gives a printer with no reader.
		/// </summary>
		private CardManufacture GetCardManufacture(TypeCarte typeCarteAFabriquer)
		{
			CardManufacture result = null;
			ICardReader cardReader = null;
			ICardFactory cardFactory = null;
			// Recorded before any check, so the field holds the requested type even when this
			// method throws.
			_typeCarteAFabriquer = typeCarteAFabriquer;
			switch (typeCarteAFabriquer)
			{
				case TypeCarte.Mifare1K:
					if (string.IsNullOrWhiteSpace(App.Settings.ReaderName))
					{
						throw new Exception("Pas de lecteur défini !");
					}
					cardFactory = new BrideRoCardFactory();
					PcScCardReader pcScCardReader = new PcScCardReader(App.Settings.ReaderName, [new MifarePcScCardProvider()]);
					pcScCardReader.CardValidator = cardFactory as BrideRoCardFactory;
					cardReader = pcScCardReader;
					((BrideRoCardFactory)cardFactory).OnPersonalizeCard += CardManufacture_OnPersonalizeCard;
					break;

				case TypeCarte.MifareUltraLight:
					if (string.IsNullOrWhiteSpace(App.Settings.ReaderName))
					{
						throw new Exception("Pas de lecteur défini !");
					}
					cardFactory = new SerialNumberCardFactory();
					PcScCardReader ultraLightPcScCardReader = new PcScCardReader(App.Settings.ReaderName, [new MifareUltraLightPcScCardProvider()]);
					ultraLightPcScCardReader.CardValidator = cardFactory as SerialNumberCardFactory;
					cardReader = ultraLightPcScCardReader;
					break;
			}

			// Without a printer name only a reader is used. Card types other than Mifare1K and
			// MifareUltraLight get no reader, so that case throws.
			if (string.IsNullOrWhiteSpace(App.Settings.EvolisPrinterName))
			{
				if (cardReader == null)
				{
					throw new Exception("Pas d'imprimante définie !");
				}
				result = new NoPrintCardManufacture(cardReader)
				{
					WaitCardTimeout = 1000
				};
			}
			else
			{
				if (EvolisSdkV3CardPrinter.IsExists(App.Settings.EvolisPrinterName))
				{
					result = new EvolisSdkV3CardPrinter(App.Settings.EvolisPrinterName, cardReader);
				}
			}

			return result;
		}

		/// <summary>
		/// Opens the device and throws if that fails. It then waits up to one second on the shared
		/// semaphore. If the semaphore is not obtained, it produces nothing and returns false.
		/// Inside the semaphore it produces the card, updates the messages, and for a reader alone
		/// waits until the card is removed. The device is closed before returning, so callers that
		/// retry reopen it on each attempt.
		/// </summary>
		private bool Production(CardManufacture cardManufacture, Bitmap recto, Bitmap verso)
		{
			_log.Debug("Begin Production");
			bool result = false;
			ICardFactory cardFactory = null;
			if (cardManufacture.CardReader != null)
			{
				// The reader validator doubles as the card factory passed to Production. It is
				// null when there is no reader.
				cardFactory = cardManufacture.CardReader.CardValidator as ICardFactory;
			}

			ShowErreur(ErreurToShow.None);
			if (cardManufacture is NoPrintCardManufacture)
			{
				ShowMessage(MessageToShow.MessageAttenteCarte);
			}
			else
			{
				ShowMessage(MessageToShow.MessageImpressionCarte);
			}
			if (cardManufacture.Open() == false)
			{
				throw new Exception(cardManufacture is NoPrintCardManufacture
					? "Lecteur introuvable !"
					: string.IsNullOrWhiteSpace(cardManufacture.LastError)
						? "Imprimante ou lecteur introuvable !"
						: cardManufacture.LastError);
			}

			// The semaphore serializes device use with any other code that holds
			// PersoCarteData.Current.Semaphore.
			if (PersoCarteData.Current.Semaphore.Wait(TimeSpan.FromSeconds(1)))
			{
				try
				{
					Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
					{
						BringToFront();
						return null;
					}), null);
					result = cardManufacture.Production(cardFactory, recto, verso);
					if (result)
					{
						// A reader alone asks the user to remove the card. A printer ejects it, so
						// no message remains.
						ShowMessage(cardManufacture is NoPrintCardManufacture
							? MessageToShow.MessageAttenteRetraitCarte
							: MessageToShow.None);
					}
					else
					{
						ShowMessage(MessageToShow.None);
						// When a reader exists and the card has already been removed, the failure
						// is left silent.
						if ((cardManufacture.CardReader == null) || cardManufacture.CardReader.CardPresent)
						{
							_log.Error("Erreur traitement carte : {LastError}", cardManufacture.LastError);
							ShowErreur(cardManufacture is NoPrintCardManufacture
								? ErreurToShow.MessageErreurEcriture
								: ErreurToShow.MessageErreurImpression, cardManufacture.LastError);
							// Suspends only when the device cannot eject the card backwards or has
							// no reader.
							if (!cardManufacture.CanBackEject || (cardManufacture.CardReader == null))
							{
								Suspend();
							}
						}
					}

					if (cardManufacture is NoPrintCardManufacture)
					{
						if (cardManufacture.CardReader?.CardPresent==true)
						{
							// Disconnects from the card first, then polls the reader every 100 ms
							// until the card is gone or a stop is requested.
							cardManufacture.CardReader.Card?.Disconnect();
							do
							{
								cardManufacture.CardReader.WaitStatusChange(100);
							} while (!_stopping && cardManufacture.CardReader.CardPresent);
						}
					}
				}
				finally
				{
					PersoCarteData.Current.Semaphore.Release();
				}
			}
			// Also reached when the semaphore wait timed out, so the device opened above is always
			// closed here.
			cardManufacture.Close();
			_log.Debug("End Production : {Result}", result);
			return result;
		}

		/// <summary>
		/// Needs all three keys and throws otherwise. It puts the validator in recycle-only mode
		/// and produces a card without images. It returns false when the validator is not a
		/// BrideRoCardFactory. The serial is logged as uppercase hex, two digits per byte: bytes
		/// 0x04 and 0xA1 give "04A1".
		/// </summary>
		private bool Recyclage(CardManufacture cardManufacture, Congres congres)
		{
			bool result = false;

			if ((congres.KeyA == null) || (congres.PublicKeyB == null) || (congres.PrivateKeyB == null))
			{
				throw new Exception("Clé mifare absente !");
			}
			if (cardManufacture.CardReader?.CardValidator is BrideRoCardFactory cardValidator)
			{
				cardValidator.KeyA = congres.KeyA;
				cardValidator.PrivateKeyB = congres.PrivateKeyB;
				cardValidator.PublicKeyB = congres.PublicKeyB;
				// Removing before adding keeps a single subscription, since the same device and
				// validator are reused across passes.
				cardValidator.OnRecycle -= BrideRoCardFactory_Recycle;
				cardValidator.OnRecycle += BrideRoCardFactory_Recycle;
				cardValidator.Personalize = false;
				cardValidator.Recycle = true;
				cardValidator.ClearOnRecycleFailure = true;
				result = Production(cardManufacture, null, null);
				if (result)
				{
					string serial = string.Join("", cardValidator.SerialNumber?.Select(s => s.ToString("X2")) ?? []);
					_log.Information("Recyclage : {Type} {Serial}", cardValidator.Type, serial);
				}
			}

			return result;
		}

		/// <summary>
		/// Writes fixed placeholder data and recycles right after personalizing. The faces come
		/// from the aspect named by the service. When no aspect has that Id, nothing is produced
		/// and false is returned.
		/// </summary>
		private bool PrePerso(CardManufacture cardManufacture, Congres congres, Service service)
		{
			bool result = false;

			if ((congres.KeyA == null) || (congres.PublicKeyB == null) || (congres.PrivateKeyB == null))
			{
				throw new Exception("Clé mifare absente !");
			}
			if (cardManufacture.CardReader?.CardValidator is BrideRoCardFactory cardValidator)
			{
				cardValidator.KeyA = congres.KeyA;
				cardValidator.PrivateKeyB = congres.PrivateKeyB;
				cardValidator.PublicKeyB = congres.PublicKeyB;
				cardValidator.Personalize = true;
				cardValidator.RecycleAfterPersonalize = true;
				cardValidator.Data = new BrideRoCardData
				{
					Titre = "XXXXX",
					Nom = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX",
					Prenom = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX",
					Societe = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX",
					Ville = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX",
					Pays = "FR",
					Langue = "fr",
					Matricule = "XXXXXXXXXXXX",
					Categorie = 0,
					DateFinValidite = new DateTime(2010, 1, 1),
					DureeValidite = 0,
					ServiceAutorises = [1, 208],
				};
				DefinitionAspectCarte aspect = 
					PersoCarteData.Current.Informations?.AspectsCarte.FirstOrDefault(f => f.Id == service.AspectCarteId);
				if (aspect!=null)
				{
					AspectCarte aspectCarte = new ();
					aspectCarte.Parse(aspect.Xml);
					// Empty values, so the aspect is rendered without any per-holder field.
					Dictionary<string, object> valeurs = [];
					Bitmap recto = null;
					if (aspectCarte.Recto != null)
					{
						SetVisibility("CarteRecto", true);
						// Rendered twice: once at screen DPI for the preview, and once at the
						// device size and DPI for the print.
						SetImage("CarteRecto", aspectCarte.Recto.Bitmap(
							_graphics.DpiX, _graphics.DpiY, 
							valeurs, true));
						recto = aspectCarte.Recto.Bitmap(
							cardManufacture.Width, cardManufacture.Height,
							cardManufacture.DpiX, cardManufacture.DpiY,
							valeurs);
					}
					else
					{
						SetVisibility("CarteRecto", false);
					}

					Bitmap verso = null;
					// The verso is rendered only when the device can print it. Otherwise its
					// preview is hidden too.
					if ((aspectCarte.Verso != null) && cardManufacture.CanPrintVerso)
					{
						SetVisibility("CarteVerso", true);
						SetImage("CarteVerso", aspectCarte.Verso.Bitmap(
							_graphics.DpiX, _graphics.DpiY, 
							valeurs, true));
						verso = aspectCarte.Verso.Bitmap(
							cardManufacture.Width, cardManufacture.Height,
							cardManufacture.DpiX, cardManufacture.DpiY,
							valeurs);
					}
					else
					{
						SetVisibility("CarteVerso", false);
					}

					result = Production(cardManufacture, recto, verso);
					if (result)
					{
						string serial = string.Join("", cardValidator.SerialNumber?.Select(s => s.ToString("X2")) ?? []);
						_log.Information("PrePerso : {Type} {Serial}", cardValidator.Type, serial);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A failed count is logged and treated as 0, so no card is requested and the label shows
		/// 0. A failed NextCard call shows a server error, suspends the loop and returns null.
		/// </summary>
		private InfoCarte NextCard(Service service)
		{
			InfoCarte result = null;

			using (ProductionCarteService serviceClient = new ProductionCarteService())
			{
				int count = 0;
				try
				{
					count = serviceClient.CountCard(App.Settings.TermId, service.Id);
				}
				catch (Exception exception)
				{
					_log.Error(exception, "serviceClient.CountCard : exception");
				}
				LabelContentFormat("MessageNbCarteAPersonnaliser",
					count);
				SetVisibility("MessageNbCarteAPersonnaliser", true);
				if (count > 0)
				{
					_log.Debug("Nb carte: {Count}", count);
					try
					{
						result = serviceClient.NextCard(App.Settings.TermId, service.Id);
					}
					catch (Exception exception)
					{
						_log.Error(exception, "serviceClient.NextCard : exception");
						ShowMessage(MessageToShow.None);
						ShowErreur(ErreurToShow.MessageErreur, "Erreur communication serveur !");
						Suspend();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns false without producing anything when the card has no CarteId. Otherwise it
		/// loads the card data and, for Mifare1K, the keys into the validator. It renders the
		/// aspect with values from the card and pictos and tries production up to three times. The
		/// outcome is reported to the server with ProductionOk, or with ProductionEchec after three
		/// failures.
		/// </summary>
		private bool LotSalle(InfoCarte infoCarte, CardManufacture cardManufacture, Informations informations, Service service)
		{
			bool ok = false;

			SetVisibility("MessageAttenteDonnees", false);
			// Shows the waiting-for-card label for a reader alone, or the printing label for an
			// Evolis printer.
			SetVisibility("MessageAttenteCarte", cardManufacture is NoPrintCardManufacture);
			SetVisibility("MessageImpressionCarte", cardManufacture is EvolisSdkV3CardPrinter);
			if (infoCarte.CarteId.HasValue)
			{
				Guid congressisteId = infoCarte.CarteId.Value;

				// Write card
				ICardValidator cardValidator = null;
				if (cardManufacture.CardReader != null)
				{
					cardValidator = cardManufacture.CardReader.CardValidator;
					if (cardValidator is BrideRoCardFactory brideRoCardFactory)
					{
						brideRoCardFactory.Personalize = true;
						brideRoCardFactory.Data = infoCarte.Data;
						if (infoCarte.TypeCarteCategorie == TypeCarte.Mifare1K)
						{
							// The Mifare keys are required only when the card type is Mifare1K.
							if ((informations.Congres.KeyA == null) || (informations.Congres.PublicKeyB == null) || (informations.Congres.PrivateKeyB == null))
							{
								throw new Exception("Clé mifare absente !");
							}
							brideRoCardFactory.KeyA = informations.Congres.KeyA;
							brideRoCardFactory.PrivateKeyB = informations.Congres.PrivateKeyB;
							brideRoCardFactory.PublicKeyB = informations.Congres.PublicKeyB;
						}
					}
				}

				// Read XML
				AspectCarte aspect = new AspectCarte();

				// A card whose aspect Id is not among the loaded aspects throws, and DoWork shows
				// the message and suspends.
				if (!informations.AspectsCarte.Any(f => f.Id == infoCarte.AspectId))
				{
					throw new Exception($"Aspect carte absent !");
				}
				DefinitionAspectCarte def = informations.AspectsCarte.FirstOrDefault(f => f.Id == infoCarte.AspectId);
				if (def!=null)
				{
					aspect.Parse(def.Xml);

					// Pictos are keyed by Id. Duplicate Ids make ToDictionary throw.
					var valeurs = infoCarte.GetvaleursCarte(informations.Pictos.ToDictionary(k => k.Id, v => v.Image));
					Bitmap recto = null;
					if (aspect.Recto != null)
					{
						SetVisibility("CarteRecto", true);
						SetImage("CarteRecto", aspect.Recto.Bitmap(
							_graphics.DpiX, _graphics.DpiY,
							valeurs, true));
						recto = aspect.Recto.Bitmap(
							cardManufacture.Width, cardManufacture.Height,
							cardManufacture.DpiX, cardManufacture.DpiY,
							valeurs);
					}
					else
					{
						SetVisibility("CarteRecto", false);
					}

					Bitmap verso = null;
					if ((aspect.Verso != null) && cardManufacture.CanPrintVerso)
					{
						SetVisibility("CarteVerso", true);
						SetImage("CarteVerso", aspect.Verso.Bitmap(
							_graphics.DpiX, _graphics.DpiY,
							valeurs, true));
						verso = aspect.Verso.Bitmap(
							cardManufacture.Width, cardManufacture.Height,
							cardManufacture.DpiX, cardManufacture.DpiY,
							valeurs);
					}
					else
					{
						SetVisibility("CarteVerso", false);
					}

					// For example, fail, fail, then succeed gives ok on the third call. Three
					// failures bring tentatives to 3 and leave ok false.
					int tentatives = 0;
					do
					{
						ok = Production(cardManufacture, recto, verso);
						if (ok)
						{
							break;
						}
						tentatives++;
					} while (tentatives < 3);
					SetVisibility("CarteRecto", false);
					SetVisibility("CarteVerso", false);

					if (ok)
					{
						// Clears a suspension that a failed earlier attempt may have set in
						// Production.
						Running();
						if (cardValidator is BrideRoCardFactory brideRoCardFactory)
						{
							TypeCarte type = TypeCarte.NonSupporte;
							// Only MifareClassic maps to Mifare1K. Any other chip is reported as
							// NonSupporte.
							switch (brideRoCardFactory.Type.Value)
							{
								case SerialNumberCardFactory.CardType.MifareClassic:
									type = TypeCarte.Mifare1K;
									break;
							}
							// The serial is the chip serial in uppercase hex, recorded with the
							// mapped card type.
							string serial = string.Join("", brideRoCardFactory.SerialNumber?.Select(s => s.ToString("X2")) ?? []);
							_log.Information("Lot/Salle : {Type} {Serial}", brideRoCardFactory.Type, serial);
							using (ProductionCarteService serviceClient = new ProductionCarteService())
							{
								if (!serviceClient.ProductionOk(congressisteId, service.Id, type, serial))
								{
									_log.Error("Erreur ProductionOK");
									ShowErreur(ErreurToShow.MessageErreur, "Erreur enregistrement congressiste !\nVeuillez vérifier le bon enregistrement du numéro de carte " + serial);
									Suspend();
								}
							}
						}
						else
						if (cardValidator is SerialNumberCardFactory serialNumberCardFactory)
						{
							TypeCarte type = TypeCarte.NonSupporte;
							switch (serialNumberCardFactory.Type.Value)
							{
								case SerialNumberCardFactory.CardType.MifareUltralight:
									type = TypeCarte.MifareUltraLight;
									break;
							}
							// Without a null guard here, unlike the Mifare branch, a missing
							// serial throws, and DoWork reports that.
							string serial = string.Join("", serialNumberCardFactory.SerialNumber.Select(s => s.ToString("X2")));
							_log.Information("Lot/Salle : {Type} {Serial}", serialNumberCardFactory.Type, serial);
							using (ProductionCarteService serviceClient = new ProductionCarteService())
							{
								if (!serviceClient.ProductionOk(congressisteId, service.Id, type, serial))
								{
									_log.Error("Erreur ProductionOK");
									ShowErreur(ErreurToShow.MessageErreur, "Erreur enregistrement congressiste !\nVeuillez vérifier le bon enregistrement du numéro de carte " + serial);
									Suspend();
								}
							}
						}
						else
						if (infoCarte.TypeCarteCategorie == TypeCarte.CodeABarresAvecDroits)
						{
							_log.Information("Lot/Salle : {Type} {Serial}", TypeCarte.CodeABarresAvecDroits, infoCarte.Barcode);
							using (ProductionCarteService serviceClient = new ProductionCarteService())
							{
								if (!serviceClient.ProductionOk(congressisteId, service.Id, TypeCarte.CodeABarresAvecDroits, infoCarte.Barcode))
								{
									_log.Error("Erreur ProductionOK");
									ShowErreur(ErreurToShow.MessageErreur, "Erreur enregistrement congressiste !\nVeuillez vérifier le bon enregistrement du numéro de carte " + infoCarte.Barcode);
									Suspend();
								}
							}
						}
						else
						{
							// Other cards without a recognised validator are recorded as
							// NonSupporte with the holder matricule.
							_log.Information("Lot/Salle : {Type} {Matricule}", TypeCarte.NonSupporte, infoCarte.Data.Matricule);
							using (ProductionCarteService serviceClient = new ProductionCarteService())
							{
								if (!serviceClient.ProductionOk(congressisteId, service.Id, TypeCarte.NonSupporte, infoCarte.Data.Matricule))
								{
									_log.Error("Erreur ProductionOK");
									ShowErreur(ErreurToShow.MessageErreur, "Erreur enregistrement congressiste !\nVeuillez vérifier le bon enregistrement du numéro de carte " + infoCarte.Data.Matricule);
									Suspend();
								}
							}
						}
					}
					else
					{
						// After three failed attempts, the server is told this card failed. A
						// false reply is only logged.
						using (ProductionCarteService serviceClient = new ProductionCarteService())
						{
							if (!serviceClient.ProductionEchec(congressisteId))
							{
								_log.Error("Erreur ProductionEchec");
							}
						}
					}
				}
			}

			return ok;
		}

		// Event
		private void CardManufacture_OnPersonalizeCard(object sender, CancelEventArgs args)
		{
			if (string.IsNullOrWhiteSpace(App.Settings.EvolisPrinterName))
			{
				ShowMessage(MessageToShow.MessageEcritureCarte);
			}
			if (sender is BrideRoCardFactory cardValidator)
			{
				TypeCarte type = TypeCarte.NonSupporte;
				switch (cardValidator.Type.Value)
				{
					case SerialNumberCardFactory.CardType.MifareClassic:
						type = TypeCarte.Mifare1K;
						break;
				}
				// Cancels when the inserted chip does not match the type given to
				// GetCardManufacture. Only MifareClassic counts as Mifare1K.
				args.Cancel = type != _typeCarteAFabriquer;
				if (args.Cancel)
				{
					ShowMessage(MessageToShow.None);
					ShowErreur(ErreurToShow.MessageErreur, "La carte n'est pas du bon modèle !");
					Suspend();
				}
			}
		}

		// Event
		private void BrideRoCardFactory_Recycle(object sender, CancelEventArgs args)
		{
			if (sender is BrideRoCardFactory cardValidator)
			{
				// Any chip other than MifareClassic is reported as MifareUltraLight.
				TypeCarte type = cardValidator.Type.Value == SerialNumberCardFactory.CardType.MifareClassic 
					? TypeCarte.Mifare1K 
					: TypeCarte.MifareUltraLight ;
				string serial = string.Join("", cardValidator.SerialNumber?.Select(s => s.ToString("X2")) ?? []);
				using ProductionCarteService serviceClient = new ProductionCarteService();
				args.Cancel = ! serviceClient.RecyclageCarte(type, serial);
			}
		}

		/// <summary>
		/// Exactly one label matches a non-None value. None hides all five.
		/// </summary>
		private void ShowMessage(MessageToShow messageToShow)
		{
			SetVisibility("MessageAttenteDonnees", messageToShow == MessageToShow.MessageAttenteDonnees);
			SetVisibility("MessageAttenteCarte", messageToShow == MessageToShow.MessageAttenteCarte);
			SetVisibility("MessageImpressionCarte", messageToShow == MessageToShow.MessageImpressionCarte);
			SetVisibility("MessageEcritureCarte", messageToShow == MessageToShow.MessageEcritureCarte);
			SetVisibility("MessageAttenteRetraitCarte", messageToShow == MessageToShow.MessageAttenteRetraitCarte);
		}

		/// <summary>
		/// Stops the auto-hide timer first. The generic label shows for MessageErreur or whenever a
		/// non-blank text is given. So ShowErreur(MessageErreurImpression, "text") shows both the
		/// printing label and the text.
		/// </summary>
		private void ShowErreur(ErreurToShow erreurToShow, string message = null)
		{
			_timerMessageErreurRetraitCarte.Stop();

			LabelContent("MessageErreur", message??String.Empty);
			SetVisibility("MessageErreur", (erreurToShow == ErreurToShow.MessageErreur) || !String.IsNullOrWhiteSpace(message));
			SetVisibility("MessageErreurImpression", erreurToShow == ErreurToShow.MessageErreurImpression);
			SetVisibility("MessageErreurEcriture", erreurToShow == ErreurToShow.MessageErreurEcriture);
		}

		/// <summary>
		/// Sets only the flag and the buttons. The worker checks the flag at the start of its next
		/// pass.
		/// </summary>
		private void Suspend()
		{
			_suspend = true;
			SetVisibility("Pause", false);
			SetVisibility("Continue", true);
		}

		/// <summary>
		/// Clears the flag so the next pass produces again, and swaps the buttons back.
		/// </summary>
		private void Running()
		{
			_suspend = false;
			SetVisibility("Pause", true);
			SetVisibility("Continue", false);
		}

		/// <summary>
		/// Same pattern as NextCard for queued documents, without the count label. A failed count
		/// is treated as 0.
		/// </summary>
		private InfoCarte NextDoc(Service service)
		{
			InfoCarte result = null;

			using (ProductionCarteService serviceClient = new ProductionCarteService())
			{
				int countDoc = 0;
				try
				{
					countDoc = serviceClient.CountDoc(App.Settings.TermId, service.Id);
				}
				catch (Exception exception)
				{
					_log.Error(exception, "serviceClient.CountDoc : exception");
				}
				if (countDoc > 0)
				{
					_log.Debug("Nb document à imprimer : {Count}", countDoc);
					try
					{
						result = serviceClient.NextDoc(App.Settings.TermId, service.Id);
					}
					catch (Exception exception)
					{
						_log.Error(exception, "serviceClient.Nextdoc : exception");
						ShowMessage(MessageToShow.None);
						ShowErreur(ErreurToShow.MessageErreur, "Erreur communication serveur !");
						Suspend();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Starts the work on a task and returns without waiting. Errors are caught and logged in
		/// ProcessPrint.
		/// </summary>
		private static void DoPrint(InfoCarte infoCarte)
		{
			System.Threading.Tasks.Task.Run(() =>
			{
				ProcessPrint(infoCarte);
			});
		}

		/// <summary>
		/// Logs the congressiste and reports the document as printed through ImpressionDocOk. It
		/// uses the informations and service current when it runs, not those captured by the loop.
		/// Nothing is sent when either is null, and every exception is only logged.
		/// </summary>
		private static void ProcessPrint(object param)
		{
			if (param is InfoCarte infoCarte)
			{
				try
				{
					_log.Debug("Impression document(s) congressiste : {CongressisteId}", infoCarte.CongressisteId);
					
					using (ProductionCarteService serviceClient = new ProductionCarteService())
					{
						try
						{
							if (PersoCarteData.Current?.Informations != null)
							{
								if ( PersoCarteData.Current?.Service != null)
								{
									serviceClient.ImpressionDocOk(
										PersoCarteData.Current.Informations.Id,
										PersoCarteData.Current.Service.Id,
										infoCarte.CongressisteId);
								}
							}
						}
						catch (Exception exception)
						{
							_log.Error(exception, "serviceClient.ImpressionDocOk : exception");
						}
					}

				}
				catch (Exception exception)
				{
					_log.Error(exception, "DoPrint : exception");
				}
			}
		}

		#endregion // Methods
	}
}
