using System.IO;
using System.Windows;
using PersoCarte.Config;
using PersoCarte.Data;
using PersoCarte.Services;
using Serilog;
using Velopack;

namespace PersoCarte;

/// <summary>
/// The program's start: its settings, its data folder, its log, and the home window.
/// </summary>
public partial class App : Application
{
    /// <summary>Folder of the settings and of config/, tmp/ and logs/.</summary>
    public static string DataPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PersoCarte");

    /// <summary>The log file, which the Trace menu opens and the server's "send logs" action reads.</summary>
    internal static string LogFile => Path.Combine(DataPath, "logs", AppDomain.CurrentDomain.FriendlyName + ".log");

    public static Settings Settings { get; private set; } = new();

    [STAThread]
    public static void Main()
    {
        // Velopack handles its install, update and uninstall hooks before anything else runs.
        VelopackApp.Build().Run();
        App app = new();
        app.InitializeComponent();
        app.Run();
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        Log.Logger = new LoggerConfiguration().WriteTo.File(LogFile).CreateLogger();
        Settings = SettingsService.Load();

        // The home window creates WindowPerso: both grids register with the aspect before the
        // configuration kept on disk is loaded, which also starts the sync with the server.
        MainWindow = new WindowAccueil();
        MainWindow.Show();
        PersoCarteData.Current.RechargeConfig();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        PersoCarteData.Current.Dispose();
        Log.CloseAndFlush();
        base.OnExit(e);
    }
}
