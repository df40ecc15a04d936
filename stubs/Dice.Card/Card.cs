// Replacement for the maker's card library (Dice.Card), which is not to be had: the card
// interfaces that the badge library and PersoCarte call, with only the members they use.
using System.Drawing;

namespace Dice.Card;

/// <summary>A card presented to a reader.</summary>
public interface ICard
{
    byte[] SerialNumber { get; }

    /// <summary>Releases the card; a reader then treats it as gone.</summary>
    void Disconnect();
}

/// <summary>A card that gives its serial number.</summary>
public interface ICardSerialNumber
{
    byte[] SerialNumber { get; }
}

/// <summary>Decides whether a presented card may be used.</summary>
public interface ICardValidator
{
    bool IsValidCard(ICard card);
}

/// <summary>Writes a card during its production.</summary>
public interface ICardFactory
{
    bool PersonalizeCard(ICard card, ref Bitmap recto, ref Bitmap verso, ref PersonalizeCardOptions options);
}

/// <summary>Options handed to a card factory with each card; none are read here.</summary>
public class PersonalizeCardOptions
{
}
