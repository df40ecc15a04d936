// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had.
namespace Dice.Card.Mifare;

/// <summary>
/// The trailer of a Mifare Classic sector: its two keys, the access conditions of its three data
/// blocks (AC0 to AC2) and of the trailer itself (ACT), and the general purpose byte.
/// </summary>
public class Trailler
{
    public byte AC0 { get; set; }
    public byte AC1 { get; set; }
    public byte AC2 { get; set; }
    public byte ACT { get; set; }
    public byte GPB { get; set; }
    public byte[] KeyA { get; set; } = [];
    public byte[] KeyB { get; set; } = [];
}
