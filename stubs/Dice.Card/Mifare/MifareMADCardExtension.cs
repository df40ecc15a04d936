// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had.
namespace Dice.Card.Mifare;

public static class MifareMADCardExtension
{
    /// <summary>
    /// Takes the first free sector of the MAD for an application: opens it with the transport key,
    /// writes its trailer, writes up to 48 bytes of data with the given key of that trailer, and
    /// records the AID in the MAD. Returns the sector used, 0 when none could be.
    /// </summary>
    public static byte AppendApplicationSector(this IMifareMADCard card, ushort aid, Trailler trailler, byte keyNumber, MifareKey keyType, byte[] data)
    {
        Mad? mad = card.Mad;
        byte sector = card.FindSectorById(0x0000);
        if (mad == null || sector == 0)
        {
            return 0;
        }

        byte[] blocks = new byte[48];
        Array.Copy(data, blocks, Math.Min(48, data.Length));
        bool written = card.AuthenticateTransport(sector) &&
                       card.UpdateTrailler(sector, trailler) &&
                       card.Authenticate(sector, keyNumber, keyType) &&
                       card.UpdateBlock(sector, 0, blocks[..16]) &&
                       card.UpdateBlock(sector, 1, blocks[16..32]) &&
                       card.UpdateBlock(sector, 2, blocks[32..]);
        if (!written)
        {
            return 0;
        }

        mad.Directory[sector - 1] = aid;
        return mad.Write(card) ? sector : (byte)0;
    }

    /// <summary>Opens a blank sector with the transport key A, else with the alternate one.</summary>
    internal static bool AuthenticateTransport(this IMifareMADCard card, byte sector)
    {
        return (card.TransportKeyNumber is byte transport && card.Authenticate(sector, transport, MifareKey.KeyA)) ||
               (card.AltTransportKeyNumber is byte alternate && card.Authenticate(sector, alternate, MifareKey.KeyA));
    }
}
