// Replacement for the maker's card library (Dice.Card), which is not to be had: the card factory
// that only records a card's serial number and type.
using System.Drawing;
using Dice.Card.Mifare;

namespace Dice.Card;

public class SerialNumberCardFactory : ICardFactory, ICardValidator
{
    public enum CardType
    {
        MifareClassic,
        MifareUltralight,
    }

    public CardType? Type { get; private set; }
    public byte[]? SerialNumber { get; private set; }

    /// <summary>Accepts a card that gives a serial number.</summary>
    public bool IsValidCard(ICard card) => card is ICardSerialNumber { SerialNumber.Length: > 0 };

    public bool PersonalizeCard(ICard card, ref Bitmap recto, ref Bitmap verso, ref PersonalizeCardOptions options)
    {
        SerialNumber = null;
        Type = null;
        if (!IsValidCard(card))
        {
            return false;
        }
        SerialNumber = ((ICardSerialNumber)card).SerialNumber;
        Type = card is IMifareCard ? CardType.MifareClassic : CardType.MifareUltralight;
        return true;
    }
}
