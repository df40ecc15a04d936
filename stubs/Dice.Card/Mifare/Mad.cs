// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had: the MAD
// (Mifare Application Directory) of a Mifare Classic 1K card, held in blocks 1 and 2 of sector 0.
namespace Dice.Card.Mifare;

public class Mad
{
    /// <summary>The application (AID) of sectors 1 to 15, in that order; 0x0000 is a free sector.</summary>
    public ushort[] Directory { get; } = new ushort[15];

    private byte _info;

    internal Mad(byte info) => _info = info;

    /// <summary>Reads the MAD from the 32 bytes of blocks 1 and 2; null when their CRC is wrong.</summary>
    internal static Mad? FromBlocks(byte[] blocks)
    {
        if (blocks[0] != Crc8.GetCrc(blocks, 1, 31))
        {
            return null;
        }
        Mad mad = new(blocks[1]);
        for (int index = 0; index < mad.Directory.Length; index++)
        {
            mad.Directory[index] = (ushort)(blocks[2 + 2 * index] | blocks[3 + 2 * index] << 8);
        }
        return mad;
    }

    /// <summary>Blocks 1 and 2 of sector 0: CRC, info byte, then each AID low byte first.</summary>
    internal byte[] ToBlocks()
    {
        byte[] blocks = new byte[32];
        blocks[1] = _info;
        for (int index = 0; index < Directory.Length; index++)
        {
            blocks[2 + 2 * index] = (byte)Directory[index];
            blocks[3 + 2 * index] = (byte)(Directory[index] >> 8);
        }
        blocks[0] = Crc8.GetCrc(blocks, 1, 31);
        return blocks;
    }

    /// <summary>Writes this directory into sector 0 with the card's MAD key B.</summary>
    internal bool Write(IMifareMADCard card)
    {
        byte[] blocks = ToBlocks();
        return card.UpdateMadKeyNumber is byte key &&
               card.Authenticate(0, key, MifareKey.KeyB) &&
               card.UpdateBlock(0, 1, blocks[..16]) &&
               card.UpdateBlock(0, 2, blocks[16..]);
    }
}
