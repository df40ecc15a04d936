// Replacement for the maker's card library (Dice.Card), which is not to be had: the production
// step that joins a card reader, a card factory and, in a printer, the printing of the faces.
using System.Drawing;

namespace Dice.Card;

public abstract class CardManufacture
{
    protected CardManufacture(ICardReader? cardReader) => CardReader = cardReader;

    public ICardReader? CardReader { get; }

    /// <summary>Why the last Open or Production failed.</summary>
    public string? LastError { get; protected set; }

    /// <summary>Whether a failed card leaves by the back instead of reaching the operator.</summary>
    public virtual bool CanBackEject => false;

    public virtual bool CanPrintVerso => false;

    public float DpiX => 300f;
    public float DpiY => 300f;

    /// <summary>An ID-1 card (85.60 × 53.98 mm) in pixels at DpiX and DpiY.</summary>
    public int Width => (int)Math.Round(85.60 / 25.4 * DpiX);
    public int Height => (int)Math.Round(53.98 / 25.4 * DpiY);

    public abstract bool Open();

    public abstract void Close();

    /// <summary>Makes one card: writes it with the factory and, on a printer, prints its faces.</summary>
    public abstract bool Production(ICardFactory? cardFactory, Bitmap? recto, Bitmap? verso);

    /// <summary>
    /// Waits up to the timeout for a card in the reader, checks it with the reader's validator,
    /// then has the factory personalise it; on a failure LastError says why.
    /// </summary>
    protected bool PersonalizeInReader(ICardFactory? cardFactory, Bitmap? recto, Bitmap? verso, int waitCardTimeout)
    {
        if (CardReader == null)
        {
            LastError = "Pas de lecteur";
            return false;
        }
        try
        {
            DateTime limit = DateTime.UtcNow.AddMilliseconds(waitCardTimeout);
            while (!CardReader.CardPresent && DateTime.UtcNow < limit)
            {
                CardReader.WaitStatusChange(Math.Max(1, (int)(limit - DateTime.UtcNow).TotalMilliseconds));
            }

            ICard? card = CardReader.Card;
            PersonalizeCardOptions options = new();
            if (card == null)
            {
                LastError = "Pas de carte dans le lecteur";
            }
            else if (CardReader.CardValidator?.IsValidCard(card) == false)
            {
                LastError = "Carte refusée";
            }
            else if (cardFactory?.PersonalizeCard(card, ref recto!, ref verso!, ref options) == false)
            {
                LastError = "Échec de l'écriture de la carte";
            }
            else
            {
                return true;
            }
        }
        catch (Exception exception)
        {
            LastError = exception.Message;
        }
        return false;
    }
}
