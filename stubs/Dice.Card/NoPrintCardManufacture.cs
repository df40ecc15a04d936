// Replacement for the maker's card library (Dice.Card), which is not to be had: a station with a
// card reader and no printer.
using System.Drawing;

namespace Dice.Card;

public class NoPrintCardManufacture(ICardReader cardReader) : CardManufacture(cardReader)
{
    /// <summary>How long Production waits for a card, in milliseconds.</summary>
    public int WaitCardTimeout { get; set; }

    public override bool Open() => true;

    public override void Close()
    {
    }

    public override bool Production(ICardFactory? cardFactory, Bitmap? recto, Bitmap? verso)
    {
        LastError = null;
        return PersonalizeInReader(cardFactory, recto, verso, WaitCardTimeout);
    }
}
