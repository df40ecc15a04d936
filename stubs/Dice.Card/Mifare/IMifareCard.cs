// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had: the
// Mifare Classic card interfaces, with only the members that the badge library calls.
namespace Dice.Card.Mifare;

/// <summary>A Mifare Classic card: keys loaded into reader slots, sector authentication, blocks.</summary>
public interface IMifareCard : ICard
{
    /// <summary>Slot holding the transport key A of a blank sector, or null.</summary>
    byte? TransportKeyNumber { get; set; }

    void LoadKey(byte keyNumber, byte[] key);

    /// <summary>Drops the current authentication, as a new selection of the card does.</summary>
    bool Reset();

    /// <summary>Authenticates a sector with the key in a slot, as key A or key B of its trailer.</summary>
    bool Authenticate(byte sector, byte keyNumber, MifareKey keyType);

    /// <summary>Reads data block 0 to 2 of the authenticated sector.</summary>
    byte[] ReadBlock(byte sector, byte block);

    /// <summary>Writes 16 bytes into data block 0 to 2 of the authenticated sector.</summary>
    bool UpdateBlock(byte sector, byte block, byte[] data);

    bool UpdateTrailler(byte sector, Trailler trailler);
}

/// <summary>A Mifare Classic card with a MAD (the directory of its application sectors).</summary>
public interface IMifareMADCard : IMifareCard
{
    /// <summary>Slot holding the alternate transport key A, or null.</summary>
    byte? AltTransportKeyNumber { get; set; }

    /// <summary>Slot holding the key B of the MAD sector, used for every change of the MAD.</summary>
    byte? UpdateMadKeyNumber { get; set; }

    /// <summary>The MAD, or null while the card has none.</summary>
    Mad? Mad { get; }

    /// <summary>The first sector holding that application, 0 when there is none.</summary>
    byte FindSectorById(ushort aid);

    bool CreateMad(bool multiApplication, byte version, byte publisher, byte[] keyB);

    /// <summary>Gives sector 0 back its transport trailer and empties the MAD.</summary>
    bool ReleaseMad(byte keyNumber, MifareKey keyType);

    /// <summary>Gives a sector back its transport trailer, empties it and frees it in the MAD.</summary>
    bool RemoveApplicationSector(byte sector, byte keyNumber, MifareKey keyType);

    /// <summary>Removes every sector of that application; true when there is none left.</summary>
    bool RemoveApplicationSectorsById(ushort aid, byte keyNumber, MifareKey keyType);
}
