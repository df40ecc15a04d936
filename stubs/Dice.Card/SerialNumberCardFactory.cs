// Replacement for the maker's card library (Dice.Card), which is not to be had: the card factory
// that only records a card's serial number and type.
namespace Dice.Card;

public class SerialNumberCardFactory
{
    public enum CardType
    {
        MifareClassic,
        MifareUltralight,
    }
}
