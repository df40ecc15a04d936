// Replacement for the maker's card library (Dice.Card), which is not to be had: the card reader
// interface that PersoCarte calls.
namespace Dice.Card;

public interface ICardReader
{
    /// <summary>Checks each card before it is used.</summary>
    ICardValidator? CardValidator { get; set; }

    bool CardPresent { get; }

    /// <summary>The card in the reader, or null.</summary>
    ICard? Card { get; }

    /// <summary>Waits up to that many milliseconds for a card to come or go; true when one did.</summary>
    bool WaitStatusChange(int milliseconds);
}
