// Stand-in for the card providers of the maker's PC/SC reader library: each makes the blank card
// that the stand-in reader holds, told when that card is disconnected.
using System.Security.Cryptography;
using Dice.Card.Mifare;

namespace Dice.Card.PcSc;

public abstract class PcScCardProvider
{
    internal abstract ICard NewCard(Action disconnected);
}

/// <summary>Blank Mifare Classic 1K cards with a 4-byte serial number.</summary>
public class MifarePcScCardProvider : PcScCardProvider
{
    internal override ICard NewCard(Action disconnected) => new InMemoryMifareCard(RandomNumberGenerator.GetBytes(4), disconnected);
}

/// <summary>Blank Mifare Ultralight cards with a 7-byte serial number.</summary>
public class MifareUltraLightPcScCardProvider : PcScCardProvider
{
    internal override ICard NewCard(Action disconnected) => new UltralightCard(RandomNumberGenerator.GetBytes(7), disconnected);
}

/// <summary>Stand-in for a Mifare Ultralight card, a device: it gives its serial number and nothing else.</summary>
internal class UltralightCard(byte[] serialNumber, Action disconnected) : ICard, ICardSerialNumber
{
    public byte[] SerialNumber { get; } = serialNumber;

    public void Disconnect() => disconnected();
}
