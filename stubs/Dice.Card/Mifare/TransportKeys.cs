// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had.
namespace Dice.Card.Mifare;

/// <summary>
/// Keys of a blank card (transport keys) and, as the alternate pair, the public keys of the MAD.
/// </summary>
public static class TransportKeys
{
    public static byte[] KeyA => [0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF];
    public static byte[] KeyB => [0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF];
    public static byte[] AltKeyA => [0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5];
    public static byte[] AltKeyB => [0xB0, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5];

    /// <summary>Trailer of a blank sector, opened by the transport keys.</summary>
    public static Trailler TransportTrailler => new() { ACT = 1, GPB = 0x69, KeyA = KeyA, KeyB = KeyB };

    /// <summary>Trailer of a blank sector 0: no MAD (its general purpose byte has no DA bit).</summary>
    public static Trailler TransportTraillerMADSector => new() { ACT = 1, GPB = 0x69, KeyA = KeyA, KeyB = KeyB };
}
