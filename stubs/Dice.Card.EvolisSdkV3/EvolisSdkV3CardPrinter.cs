// Stand-in for an Evolis card printer, which is a device: it writes the card through its reader
// when it has one, then "prints" the faces by saving them as PNG files in a folder of its own
// (the temporary folder's EvolisSdkV3CardPrinter/<printer name>), one ribbon panel a card, and
// ejects the card.
using System.Drawing;
using System.Drawing.Imaging;

namespace Dice.Card.EvolisSdkV3;

public class EvolisSdkV3CardPrinter : CardManufacture
{
    private const int RibbonCapacity = 200;

    /// <summary>The stand-in's one printer.</summary>
    public static string[] InstalledPrinters => ["Evolis (stand-in)"];

    public static bool IsExists(string printerName) => InstalledPrinters.Contains(printerName);

    private readonly string _printerName;
    private readonly string _folder;

    public EvolisSdkV3CardPrinter(string printerName, ICardReader? cardReader) : base(cardReader)
    {
        _printerName = printerName;
        _folder = Path.Combine(Path.GetTempPath(), nameof(EvolisSdkV3CardPrinter), printerName);
    }

    public override bool CanBackEject => true;

    public override bool CanPrintVerso => true;

    public override bool Open()
    {
        LastError = IsExists(_printerName) ? null : $"Imprimante {_printerName} introuvable";
        return LastError == null;
    }

    public override void Close()
    {
    }

    public override bool Production(ICardFactory? cardFactory, Bitmap? recto, Bitmap? verso)
    {
        LastError = null;
        try
        {
            return (CardReader == null || PersonalizeInReader(cardFactory, recto, verso, 5000)) && Print(recto, verso);
        }
        finally
        {
            // The card leaves the printer, so the reader's slot is free for the next one.
            CardReader?.Card?.Disconnect();
        }
    }

    /// <summary>Cards left on the ribbon.</summary>
    public int AutonomieRuban()
    {
        int printed = Directory.Exists(_folder) ? Directory.GetFiles(_folder, "*-recto.png").Length : 0;
        return Math.Max(0, RibbonCapacity - printed);
    }

    /// <summary>Prints a blank test card.</summary>
    public void PrintTestCard() => Print(null, null, test: true);

    private bool Print(Bitmap? recto, Bitmap? verso, bool test = false)
    {
        if (recto == null && verso == null && !test)
        {
            return true;
        }
        if (AutonomieRuban() == 0)
        {
            LastError = "Ruban épuisé";
            return false;
        }

        Directory.CreateDirectory(_folder);
        string card = Path.Combine(_folder, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}{(test ? "-test" : "")}");
        using Bitmap blank = new(Width, Height);
        (recto ?? blank).Save(card + "-recto.png", ImageFormat.Png);
        verso?.Save(card + "-verso.png", ImageFormat.Png);
        return true;
    }
}
