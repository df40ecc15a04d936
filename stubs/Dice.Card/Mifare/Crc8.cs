// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had.
namespace Dice.Card.Mifare;

/// <summary>The CRC-8 of the MAD: polynomial x^8 + x^4 + x^3 + x^2 + 1 (0x1D), preset 0xC7.</summary>
public static class Crc8
{
    public static byte GetCrc(byte[] data, int length) => GetCrc(data, 0, length);

    public static byte GetCrc(byte[] data, int offset, int length)
    {
        byte crc = 0xC7;
        for (int index = offset; index < offset + length; index++)
        {
            crc ^= data[index];
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x1D) : (byte)(crc << 1);
            }
        }
        return crc;
    }
}
