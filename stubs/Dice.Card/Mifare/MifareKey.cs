// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had.
namespace Dice.Card.Mifare;

/// <summary>
/// Both a key slot of the reader and a key type. As slots the values follow the badge layout
/// (0 transport key A, 1 transport key B, 4 KeyA, 5 PublicKeyB, 6 PrivateKeyB). As a key type,
/// KeyA means key A of a sector and every other value key B.
/// </summary>
public enum MifareKey : byte
{
    KeyA = 0,
    KeyB = 1,
    KeyB1 = 4,
    KeyB2 = 5,
    KeyB3 = 6,
}
