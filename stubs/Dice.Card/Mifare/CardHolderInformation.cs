// Replacement for the maker's card library (Dice.Card.Mifare), which is not to be had: the card
// holder information, kept in the application sectors 0x0004 of the MAD, 48 bytes a sector.
using System.Text;

namespace Dice.Card.Mifare;

/// <summary>Kind of a card holder item.</summary>
public enum Type : byte
{
    Name = 1,
}

public class CardHolderInformation
{
    private const ushort Aid = 0x0004;

    public class Item(Type type, string value)
    {
        public Type Type { get; } = type;
        public string Value { get; } = value;
    }

    public List<Item> Items { get; } = [];

    /// <summary>Adds an item; its value takes at most 255 bytes in UTF-8.</summary>
    public void Add(Type type, string value)
    {
        if (Encoding.UTF8.GetByteCount(value) > 255)
        {
            throw new ArgumentOutOfRangeException(nameof(value), "Information porteur trop longue (255 octets max) !");
        }
        Items.Add(new Item(type, value));
    }

    /// <summary>
    /// The stored bytes: each item as its type, its length and its UTF-8 value. A type 0 (or the
    /// zeros that pad the last sector) ends the list.
    /// </summary>
    public byte[] Image
    {
        get
        {
            List<byte> image = [];
            foreach (Item item in Items)
            {
                byte[] value = Encoding.UTF8.GetBytes(item.Value);
                image.Add((byte)item.Type);
                image.Add((byte)value.Length);
                image.AddRange(value);
            }
            return [.. image];
        }
        set
        {
            Items.Clear();
            int index = 0;
            while (index + 1 < value.Length && value[index] != 0 && index + 2 + value[index + 1] <= value.Length)
            {
                Items.Add(new Item((Type)value[index], Encoding.UTF8.GetString(value, index + 2, value[index + 1])));
                index += 2 + value[index + 1];
            }
        }
    }

    /// <summary>Appends as many 0x0004 sectors as the items need.</summary>
    public bool Write(IMifareMADCard card, Trailler trailler, byte keyNumber, MifareKey keyType)
    {
        byte[] image = Image;
        for (int offset = 0; offset < image.Length; offset += 48)
        {
            if (card.AppendApplicationSector(Aid, trailler, keyNumber, keyType, image[offset..Math.Min(offset + 48, image.Length)]) == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Reads every 0x0004 sector, in the order of the MAD.</summary>
    public bool Read(IMifareMADCard card, byte keyNumber, MifareKey keyType)
    {
        Mad? mad = card.Mad;
        if (mad == null)
        {
            return false;
        }

        List<byte> image = [];
        for (byte sector = 1; sector <= mad.Directory.Length; sector++)
        {
            if (mad.Directory[sector - 1] == Aid)
            {
                if (!card.Authenticate(sector, keyNumber, keyType))
                {
                    return false;
                }
                image.AddRange([.. card.ReadBlock(sector, 0), .. card.ReadBlock(sector, 1), .. card.ReadBlock(sector, 2)]);
            }
        }
        Image = [.. image];
        return true;
    }

    /// <summary>Replaces the 0x0004 sectors of the card with these items.</summary>
    public bool Update(IMifareMADCard card, Trailler trailler, byte keyNumber, MifareKey keyType)
    {
        return card.RemoveApplicationSectorsById(Aid, keyNumber, keyType) && Write(card, trailler, keyNumber, keyType);
    }
}
