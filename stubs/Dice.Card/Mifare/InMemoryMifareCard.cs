// Stand-in for a physical card, which is a device: a Mifare Classic 1K card held in memory, 16
// sectors of 4 blocks of 16 bytes, each with its trailer (keys A and B), the MAD in sector 0.
// Access bits are kept but not enforced.
namespace Dice.Card.Mifare;

public class InMemoryMifareCard : IMifareMADCard, ICardSerialNumber
{
    private const int SectorCount = 16;

    private readonly byte[][] _blocks = new byte[SectorCount * 3][];
    private readonly Trailler[] _traillers = new Trailler[SectorCount];
    private readonly Dictionary<byte, byte[]> _keys = [];
    private readonly Action? _disconnected;
    private int _authenticatedSector = -1;

    /// <param name="disconnected">Told when the card is disconnected, as a reader is when it is taken away.</param>
    public InMemoryMifareCard(byte[] serialNumber, Action? disconnected = null)
    {
        SerialNumber = serialNumber;
        _disconnected = disconnected;
        for (int sector = 0; sector < SectorCount; sector++)
        {
            _traillers[sector] = TransportKeys.TransportTrailler;
        }
        for (int block = 0; block < _blocks.Length; block++)
        {
            _blocks[block] = new byte[16];
        }
        // Block 0 of sector 0 is the manufacturer block, which starts with the serial number.
        Array.Copy(serialNumber, _blocks[0], Math.Min(16, serialNumber.Length));
    }

    public byte[] SerialNumber { get; }

    public byte? TransportKeyNumber { get; set; }
    public byte? AltTransportKeyNumber { get; set; }
    public byte? UpdateMadKeyNumber { get; set; }

    public void Disconnect()
    {
        _authenticatedSector = -1;
        _disconnected?.Invoke();
    }

    public void LoadKey(byte keyNumber, byte[] key) => _keys[keyNumber] = [.. key];

    public bool Reset()
    {
        _authenticatedSector = -1;
        return true;
    }

    public bool Authenticate(byte sector, byte keyNumber, MifareKey keyType)
    {
        _authenticatedSector = sector < SectorCount &&
                               _keys.TryGetValue(keyNumber, out byte[]? key) &&
                               key.SequenceEqual(keyType == MifareKey.KeyA ? _traillers[sector].KeyA : _traillers[sector].KeyB)
            ? sector
            : -1;
        return _authenticatedSector == sector;
    }

    public byte[] ReadBlock(byte sector, byte block)
    {
        if (_authenticatedSector != sector || block > 2)
        {
            throw new InvalidOperationException($"Lecture refusée : secteur {sector} bloc {block}");
        }
        return [.. _blocks[sector * 3 + block]];
    }

    public bool UpdateBlock(byte sector, byte block, byte[] data)
    {
        // Block 0 of sector 0 (manufacturer) cannot be written, nor can a trailer through here.
        if (_authenticatedSector != sector || block > 2 || (sector == 0 && block == 0) || data.Length != 16)
        {
            return false;
        }
        _blocks[sector * 3 + block] = [.. data];
        return true;
    }

    public bool UpdateTrailler(byte sector, Trailler trailler)
    {
        if (_authenticatedSector != sector)
        {
            return false;
        }
        _traillers[sector] = new Trailler
        {
            AC0 = trailler.AC0,
            AC1 = trailler.AC1,
            AC2 = trailler.AC2,
            ACT = trailler.ACT,
            GPB = trailler.GPB,
            KeyA = [.. trailler.KeyA],
            KeyB = [.. trailler.KeyB],
        };
        return true;
    }

    /// <summary>
    /// The MAD is there when the general purpose byte of sector 0 has its DA bit and blocks 1 and 2
    /// hold a directory with a right CRC.
    /// </summary>
    public Mad? Mad => (_traillers[0].GPB & 0x80) != 0 ? Mad.FromBlocks([.. _blocks[1], .. _blocks[2]]) : null;

    public byte FindSectorById(ushort aid)
    {
        int index = Mad is Mad mad ? Array.IndexOf(mad.Directory, aid) : -1;
        return (byte)(index + 1);
    }

    public bool CreateMad(bool multiApplication, byte version, byte publisher, byte[] keyB)
    {
        byte[] blocks = new Mad(publisher).ToBlocks();
        return this.AuthenticateTransport(0) &&
               UpdateBlock(0, 1, blocks[..16]) &&
               UpdateBlock(0, 2, blocks[16..]) &&
               UpdateTrailler(0, new Trailler
               {
                   ACT = 3,
                   GPB = (byte)(0x80 | (multiApplication ? 0x40 : 0) | (version & 0x03)),
                   KeyA = TransportKeys.AltKeyA,
                   KeyB = keyB,
               });
    }

    public bool ReleaseMad(byte keyNumber, MifareKey keyType)
    {
        return Authenticate(0, keyNumber, keyType) &&
               UpdateTrailler(0, TransportKeys.TransportTraillerMADSector) &&
               this.AuthenticateTransport(0) &&
               UpdateBlock(0, 1, new byte[16]) &&
               UpdateBlock(0, 2, new byte[16]);
    }

    public bool RemoveApplicationSector(byte sector, byte keyNumber, MifareKey keyType)
    {
        Mad? mad = Mad;
        bool emptied = mad != null && sector > 0 && sector < SectorCount &&
                       Authenticate(sector, keyNumber, keyType) &&
                       UpdateTrailler(sector, TransportKeys.TransportTrailler) &&
                       this.AuthenticateTransport(sector) &&
                       UpdateBlock(sector, 0, new byte[16]) &&
                       UpdateBlock(sector, 1, new byte[16]) &&
                       UpdateBlock(sector, 2, new byte[16]);
        if (!emptied)
        {
            return false;
        }
        mad!.Directory[sector - 1] = 0x0000;
        return mad.Write(this);
    }

    public bool RemoveApplicationSectorsById(ushort aid, byte keyNumber, MifareKey keyType)
    {
        ushort[] directory = Mad?.Directory ?? [];
        for (byte sector = 1; sector <= directory.Length; sector++)
        {
            if (directory[sector - 1] == aid && !RemoveApplicationSector(sector, keyNumber, keyType))
            {
                return false;
            }
        }
        return true;
    }
}
