/*
 * Converts badge data between a BrideRoCardData object, the raw Mifare sector layout and a
 * semicolon-separated hex string. Encode validates the fields and calls EncodePartial to build the
 * 48-byte 4F10 area. It then fills the holder items and the 48-byte 4F00 and 4F01 sectors, each
 * ending in a Crc8 byte. Decode(string) turns the tagged hex segments that AppletString writes
 * back into sector lists and passes them to Decode(object), which checks lengths and CRCs and
 * unpacks the bit fields, using FindCurrentBlocIndex to choose one of the three 16-byte copies in
 * 4F10.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dice.Card.Mifare;
using Type = Dice.Card.Mifare.Type;

namespace AccesCarte;

public class BrideRoCardMifareData
{
    
    /// <summary>
    /// Holder items in the order Titre, Nom, Prenom, Societe, Ville, Pays, Langue and optionally
    /// StandExposant, plus the image bytes carried by the 0004 segments.
    /// </summary>
    public CardHolderInformation CardHolderInformation;
    /// <summary>
    /// 48 bytes: ASCII matricule in bytes 0-15, version, invitation count, packed end date with
    /// tester flag, category, duration, service bits 0 to 199 in bytes 22 to 46, CRC in byte 47.
    /// </summary>
    public List<byte> Sector4F00;

    /// <summary>
    /// 48 bytes holding service bits 200 to 575 in bytes 0 to 46 with the CRC in byte 47; Encode
    /// leaves it null when no service above 199 is set.
    /// </summary>
    public List<byte> Sector4F01;
    /// <summary>
    /// 48 bytes made of three 16-byte blocks, each with its own CRC in byte 15.
    /// </summary>
    public List<byte> Sector4F10;

    /// <summary>
    /// Encode les informations de la carte dans les secteurs mifare 4F00, 4F01 et 4F10
    /// </summary>
    public static BrideRoCardMifareData Encode(BrideRoCardData data)
    {
        // Only mapping version 3 is written; the range checks below match the bit widths the
        // fields get in the sectors, such as 4 bits for invitations and for the consumption
        // counter.
        if (data.VersionMapping != 3)
        {
            throw new ArgumentOutOfRangeException("data.VersionMapping", $"Version de mapping {data.VersionMapping} non supportée !");
        }
        if (data.NombreInvitation < 0 || data.NombreInvitation > 0x0F)
        {
            throw new ArgumentOutOfRangeException("data.NumeroSysteme", "Le nombre d'invitation doit être compris entre 0 et 15 !");
        }
        if (data.Categorie < 0 || data.Categorie > 0xFF)
        {
            throw new ArgumentOutOfRangeException("data.Categorie", "La catégorie doit être comprise entre 0 et 255 !");
        }
        if (data.DureeValidite < 0 || data.DureeValidite > 0xFF)
        {
            throw new ArgumentOutOfRangeException("data.DureeValidite", "La durée de validité doit être comprise entre 0 et 255 !");
        }
        if (data.EtatObjets != null && data.EtatObjets.Length > 8)
        {
            throw new ArgumentOutOfRangeException("data.DureeValidite", "Le nombre de d'état d'objet doit être compris entre 0 et 8 !");
        }
        if (data.CompteurConsomation < 0 || data.CompteurConsomation > 0x0F)
        {
            throw new ArgumentOutOfRangeException("data.DureeValidite", "Le nombre de consommation doit être compris entre 0 et 15 !");
        }
        
        // 576 services fill a 72-byte bitmap: 25 bytes in 4F00 and 47 in 4F01. A null or empty
        // list skips this check.
        if (data.ServiceAutorises != null && data.ServiceAutorises.Count != 0 && (data.ServiceAutorises.Count > 8 * 8 * 9 ||
                                                                                  data.ServiceAutorises.Max() >
                                                                                  8 * 8 * 9 - 1))
        {
            throw new ArgumentOutOfRangeException("data.ServiceAutorises", "Trop de services (max 576) ou N° bits de service > 575 !");    
        }

        BrideRoCardMifareData res = EncodePartial(data);

        // Decode reads the holder items by position, so a missing field is written empty and the
        // ones after it keep their place; only the stand, last, is left out when missing.
        res.CardHolderInformation = new CardHolderInformation();
        res.CardHolderInformation.Add(Type.Name, data.Titre ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Nom ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Prenom ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Societe ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Ville ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Pays ?? string.Empty);
        res.CardHolderInformation.Add(Type.Name, data.Langue ?? string.Empty);
        if (data.StandExposant != null)
        {
            res.CardHolderInformation.Add(Type.Name, data.StandExposant);
        }

        res.Sector4F00 = new byte[48].ToList();
        res.Sector4F01 = new byte[48].ToList();
        bool hasSector4F01Data = false;

        // A null matricule is replaced on the input object itself, leaving bytes 0 to 15 at zero.
        if (data.Matricule == null) data.Matricule = string.Empty;
        // Only the first 16 characters are kept, and ASCIIEncoding turns non-ASCII characters into
        // '?'. Shorter values stay zero-padded, and Decode trims that padding off.
        byte[] matriculeBytes = (new ASCIIEncoding()).GetBytes(data.Matricule.ToCharArray(0, Math.Min(16, data.Matricule.Length)));
        for (int bIndex = 0; bIndex < Math.Min(16, matriculeBytes.Length); bIndex++)
        {
            res.Sector4F00[bIndex] = matriculeBytes[bIndex];
        }

        res.Sector4F00[16] = (byte)(data.VersionMapping & 0x07);


        res.Sector4F00[17] = (byte)((data.NombreInvitation & 0x0F) << 4);

        // Byte 18 holds the day in bits 0-4 and the low 3 month bits in bits 5-7; byte 19 holds
        // month bit 3, a 6-bit year offset from 2010 and the tester flag. For 2025-12-31, byte 18
        // = 31 | (4 << 5) = 0x9F and byte 19 = 1 | (15 << 1) = 0x1F, or 0x9F for a tester.
        res.Sector4F00[18] =
            (byte)((data.DateFinValidite.Day & 0x1F) | ((data.DateFinValidite.Month & 0x07) << 5));


        res.Sector4F00[19] = (byte)(((data.DateFinValidite.Month >> 3) & 0x01) | ((data.DateFinValidite.Year - 2010 & 0x3F) << 1) | (data.Testeur ? 0x80 : 0));

        res.Sector4F00[20] = (byte)(data.Categorie & 0xFF);

        res.Sector4F00[21] = (byte)(data.DureeValidite & 0xFF);

        // Service n below 200 sets bit n % 8 of 4F00 byte 22 + n / 8; a higher one sets bit n % 8
        // of 4F01 byte (n - 200) / 8, the same bit because 200 is a multiple of 8. Service 10 sets
        // bit 2 of byte 23; service 203 sets bit 3 of 4F01 byte 0.
        if (data.ServiceAutorises?.Count > 0)
        {
            foreach (int bitService in data.ServiceAutorises)
            {

                if (bitService <= (200 - 1))
                {
                    res.Sector4F00[bitService / 8 + 22] |= (byte)(0x01 << (bitService % 8));
                }
                else if (bitService <= (8 * 8 * 9 - 1))
                {
                    res.Sector4F01[(bitService - 200) / 8] |= (byte)(0x01 << (bitService % 8));
                    hasSector4F01Data = true;
                }

            }
        }

        
        // The CRC must be computed after every service bit is set, since Decode rejects the sector
        // when byte 47 no longer matches.
        res.Sector4F00[47] = Crc8.GetCrc(res.Sector4F00.ToArray(), 0, 47);
        
        if (hasSector4F01Data)
        {
            res.Sector4F01[47] = Crc8.GetCrc(res.Sector4F01.ToArray(), 0, 47);
        }
        else
        {
            // Without high services the sector is dropped, so AppletString writes no 4F01 segment.
            res.Sector4F01 = null;
        }


        return res;
    }

    /// <summary>
    /// Builds only the 4F10 area from the object states, the last restaurant use and the counter,
    /// returning an object with only Sector4F10 set. Byte 14 stays zero, so bit 7 of byte 14 is
    /// clear in every copy.
    /// </summary>
    public static BrideRoCardMifareData EncodePartial(BrideRoCardData data)
    {
        BrideRoCardMifareData res = new BrideRoCardMifareData
        {
            Sector4F10 = new byte[16].ToList(),
        };

        res.Sector4F10[0] = 0;
        // Bit i of byte 0 stores object state i, which is why at most 8 states are accepted; no
        // states leave the byte at 0.
        for (int etatObjetIndex = 0; etatObjetIndex < (data.EtatObjets?.Length ?? 0); etatObjetIndex++)
        {
            if (data.EtatObjets[etatObjetIndex])
            {
                res.Sector4F10[0] |= (byte)(1 << etatObjetIndex);
            }
        }

        if (data.DateHeureDerniereConsommationRestaurant.HasValue)
        {

            // The last restaurant use is packed as minute (6 bits), hour (5 bits split over bytes
            // 1 and 2), day (5 bits), month (4 bits) and year offset from 2010 (6 bits split over
            // bytes 3 and 4), followed by the 4-bit counter in bits 2 to 5 of byte 4, which holds the
            // counter without a date too.
            res.Sector4F10[1] = (byte)((data.DateHeureDerniereConsommationRestaurant.Value.Minute & 0x3f) | ((data.DateHeureDerniereConsommationRestaurant.Value.Hour & 0x03) << 6));
            res.Sector4F10[2] = (byte)(((data.DateHeureDerniereConsommationRestaurant.Value.Hour >> 2) & 0x07) | ((data.DateHeureDerniereConsommationRestaurant.Value.Day & 0x1F) << 3));
            res.Sector4F10[3] = (byte)(((data.DateHeureDerniereConsommationRestaurant.Value.Month & 0x0F)) | ((data.DateHeureDerniereConsommationRestaurant.Value.Year - 2010 & 0x0F) << 4));
            res.Sector4F10[4] = (byte)(((((data.DateHeureDerniereConsommationRestaurant.Value.Year - 2010) >> 4) & 0x03)) | (data.CompteurConsomation << 2));

        }
        else
        {
            // Without a date, bytes 1 to 3 stay zero, which Decode reads as no restaurant use.
            res.Sector4F10[4] = (byte)(data.CompteurConsomation << 2);
        }


        res.Sector4F10[15] = Crc8.GetCrc(res.Sector4F10.ToArray(), 0, 15);
        // Adding the list to itself doubles it to 32 bytes, and adding the first 16 again gives
        // 48: three identical blocks, so any one with a valid CRC can be read.
        res.Sector4F10.AddRange(res.Sector4F10);
        res.Sector4F10.AddRange(res.Sector4F10.GetRange(0, 16));

        return res;
    }

    /// <summary>
    /// Reads 'tag:hex;' segments such as those AppletString writes; the leading 'mifare' segment
    /// and unknown tags are ignored. An odd hex length makes Substring throw.
    /// </summary>
    public static BrideRoCardData? Decode(string stringData, bool test)
    {
        BrideRoCardMifareData cardData = new BrideRoCardMifareData
        {
            CardHolderInformation = new CardHolderInformation()
        };

        var datas = stringData.Split(';');

        // All 0004 segments are concatenated in order, so an image written as padded 48-byte
        // chunks comes back rounded up to a multiple of 48 bytes.
        if (datas.Any(a => a.StartsWith("0004:")))
        {
            List<byte> imagecodes = new List<byte>();
            foreach (string[] s in datas.Where(w => w.StartsWith("0004:")).Select(s => s.Split(':')))
            {
                imagecodes.AddRange(Enumerable.Range(0, s[1].Length).Where(x => x % 2 == 0)
                    .Select(x => Convert.ToByte(s[1].Substring(x, 2), 16)));
            }

            cardData.CardHolderInformation.Image = imagecodes.ToArray();
        }

        

        // Only the first segment with each sector tag is used; a missing tag leaves that sector
        // null, and Decode then skips it.
        if (datas.Any(a => a.StartsWith("4F00:")))
        {
            var sector4F00 = datas.First(f => f.StartsWith("4F00:")).Split(':')[1];
            cardData.Sector4F00 = Enumerable.Range(0, sector4F00.Length).Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(sector4F00.Substring(x, 2), 16)).ToList();
        }

        if (datas.Any(a => a.StartsWith("4F01:")))
        {
            var sector4F01 = datas.First(f => f.StartsWith("4F01:")).Split(':')[1];
            cardData.Sector4F01 = Enumerable.Range(0, sector4F01.Length).Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(sector4F01.Substring(x, 2), 16)).ToList();
        }

        if (datas.Any(a => a.StartsWith("4F10:")))
        {
            var sector4F10 = datas.First(f => f.StartsWith("4F10:")).Split(':')[1];
            cardData.Sector4F10 = Enumerable.Range(0, sector4F10.Length).Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(sector4F10.Substring(x, 2), 16)).ToList();
        }

        // The string carries no holder text, so the holder list stays empty, which Decode accepts
        // without setting the name fields.
        return Decode(cardData, test);

    }



    /// <summary>
    /// Reads the holder items, then 4F00 with the optional 4F01, then 4F10; a null part is skipped
    /// and a malformed one throws. The version read from 4F00 decides which 4F10 fields are read.
    /// </summary>
    public static BrideRoCardData Decode(BrideRoCardMifareData data, bool test)
    {
        BrideRoCardData res = new BrideRoCardData();
        

        // An empty item list is accepted and leaves the holder fields unset; null or one to six
        // items throws.
        if (data.CardHolderInformation != null && data.CardHolderInformation.Items.Count >= 7)
        {
            res.Titre = data.CardHolderInformation.Items[0].Value;
            res.Nom = data.CardHolderInformation.Items[1].Value;
            res.Prenom = data.CardHolderInformation.Items[2].Value;
            res.Societe = data.CardHolderInformation.Items[3].Value;
            res.Ville = data.CardHolderInformation.Items[4].Value;
            res.Pays = data.CardHolderInformation.Items[5].Value;
            res.Langue = data.CardHolderInformation.Items[6].Value;
            
            if (data.CardHolderInformation.Items.Count >= 8)
            {
                res.StandExposant = data.CardHolderInformation.Items[7].Value;
            }
        }
        else if (data.CardHolderInformation == null || (data.CardHolderInformation.Items.Count != 0 && data.CardHolderInformation.Items.Count < 7))
        {
            throw new ArgumentException("Informations porteur invalide !", "data.CardHolderInformation");
        }
        

        if (data.Sector4F00 != null)
        {
            if (data.Sector4F00.Count < 48)
            {
                throw new ArgumentException("Informations secteur 4F00 invalide !", "data.sector4F00");
            }

            // Controle CRC
            if (data.Sector4F00[47] != Crc8.GetCrc(data.Sector4F00.ToArray(), 47))
            {
                throw new ArgumentException("CRC 4F00 invalide !", "data.Sector4F00");
            }

            res.Matricule = new ASCIIEncoding().GetString(data.Sector4F00.GetRange(0, 16).ToArray()).Trim('\0');

            res.VersionMapping = data.Sector4F00[16] & 0x07;
            // Versions below 3 are rejected before any later field is read.
            if (res.VersionMapping >= 3)
            {
                res.NombreInvitation = data.Sector4F00[17] >> 4;
            }
            else
            {
                throw new ArgumentOutOfRangeException($"Version de mapping {res.VersionMapping} non supporté !");
            }
            // Reverses Encode: year = bits 1-6 of byte 19 + 2010, month = bits 5-7 of byte 18 with
            // bit 0 of byte 19 as bit 3, day = bits 0-4 of byte 18. A packed month or day of 0
            // makes DateTime throw.
            res.DateFinValidite = new DateTime(((data.Sector4F00[19] & 0x7f) >> 1) + 2010,
                (((data.Sector4F00[18] & 0xE0) >> 5) | (data.Sector4F00[19] & 0x01) << 3), data.Sector4F00[18] & 0x1f);
            res.Testeur = ((data.Sector4F00[19] & 0x80) != 0);
            res.Categorie = data.Sector4F00[20];

            if (res.VersionMapping == 1)
            {
                var serviceUtilisationBytes = data.Sector4F00.Skip(21).Take(26).ToList();

                if (data.Sector4F01 != null && data.Sector4F01.Count == 48)
                {
                    if (data.Sector4F01[47] != Crc8.GetCrc(data.Sector4F01.ToArray(), 47))
                    {
                        throw new ArgumentException("CRC 4F01 invalide !", "data.Sector4F01");
                    }

                    serviceUtilisationBytes.AddRange(data.Sector4F01.Take(47));
                }

                for (int serviceBit = 0; serviceBit < serviceUtilisationBytes.Count * 8; serviceBit++)
                {
                    if ((serviceUtilisationBytes[serviceBit / 8] >> (serviceBit % 8) & 0x01) != 0)
                    {
                        res.ServiceAutorises.Add(serviceBit);
                    }
                }
            }
            else if (res.VersionMapping >= 2)
            {
                // Bytes 22 to 46 give services 0 to 199. A 48-byte 4F01 with a valid CRC appends
                // bytes 0 to 46 as services 200 to 575; any other length is ignored.
                res.DureeValidite = data.Sector4F00[21];
                var serviceUtilisationBytes = data.Sector4F00.Skip(22).Take(25).ToList();

                if (data.Sector4F01 != null && data.Sector4F01.Count == 48)
                {
                    if (data.Sector4F01[47] != Crc8.GetCrc(data.Sector4F01.ToArray(), 47))
                    {
                        throw new ArgumentException("CRC 4F01 invalide !", "data.Sector4F01");
                    }

                    serviceUtilisationBytes.AddRange(data.Sector4F01.Take(47));
                }

                for (int serviceBit = 0; serviceBit < serviceUtilisationBytes.Count * 8; serviceBit++)
                {
                    if ((serviceUtilisationBytes[serviceBit / 8] >> (serviceBit % 8) & 0x01) != 0)
                    {
                        res.ServiceAutorises.Add(serviceBit);
                    }
                }
            }
        }

        if (data.Sector4F10 != null)
        {
            if (data.Sector4F10.Count < 48)
            {
                throw new ArgumentException("Informations secteur 4F10 invalide !", "data.sector4F10");
            }

            // -1 means no block passed the checks and is reported as an error.
            int currentBloc = data.FindCurrentBlocIndex(test);

            if (currentBloc != -1)
            {
                var bloc = data.Sector4F10.GetRange(currentBloc * 16, 16);

                if (res.VersionMapping >= 2)
                {
                    // The counter bits 2-5 of byte 4 are left out of this test, so a block holding
                    // only a counter yields no date. The XOR joins disjoint bits, so it acts like
                    // OR.
                    if (bloc[1] != 0 || bloc[2] != 0 || bloc[3] != 0 || (bloc[4] & 0x03) != 0)
                    {
                        res.DateHeureDerniereConsommationRestaurant = new DateTime(((bloc[4] & 0x03) << 4 ^ ((bloc[3] >> 4) & 0x0F)) + 2010, bloc[3] & 0x0F, (bloc[2] >> 3) & 0x1F, ((bloc[2] & 0x07) << 2) | (bloc[1] >> 6) & 0x03, bloc[1] & 0x3F, 0);
                    }
                }

                if (res.VersionMapping >= 3)
                {
                    // All 8 state bits of byte 0 are returned, even if fewer were encoded.
                    res.EtatObjets = new bool[8];
                    for (int etatObjetIndex = 0; etatObjetIndex < res.EtatObjets.Length; etatObjetIndex++)
                    {
                        res.EtatObjets[etatObjetIndex] = (bloc[0] >> etatObjetIndex & 0x01) != 0;
                    }

                    res.CompteurConsomation = (bloc[4] >> 2) & 0x0F;
                }
            }
            else throw new ArgumentException("Erreur contrôle secteur 4F10 !", "data.Sector4F10");
        }

        return res;
    }

    /// <summary>
    /// Compares byte 15 of each 16-byte block with its CRC. With test set, it takes block 0, then
    /// block 1, if the CRC holds and bit 7 of byte 14 is set. Otherwise it takes block 0, then 1,
    /// with a valid CRC and that bit clear, and finally block 2 on its CRC alone. For example, a
    /// bad block 0 and a valid, unflagged block 1 give 1.
    /// </summary>
    private int FindCurrentBlocIndex(bool test)
    {
        int currentBloc = -1;
        if (Sector4F10 != null)
        {
            var blocs = new List<List<byte>>(3) {
                Sector4F10.GetRange(0, 16),
                Sector4F10.GetRange(16, 16),
                Sector4F10.GetRange(32, 16),
            };
            var crcControls = blocs.Select(s => s[15] == Crc8.GetCrc(s.ToArray(), 0, 15)).ToArray();
            if (test)
            {
                if (crcControls[0] && ((blocs[0][14] & 0x80) != 0))
                {
                    currentBloc = 0;
                }
                else if (crcControls[1] && ((blocs[1][14] & 0x80) != 0))
                {
                    currentBloc = 1;
                }
            }

            if (currentBloc == -1)
            {
                if (crcControls[0] && ((blocs[0][14] & 0x80) == 0))
                {
                    currentBloc = 0;
                }
                else if (crcControls[1] && ((blocs[1][14] & 0x80) == 0))
                {
                    currentBloc = 1;
                }
                else if (crcControls[2])
                {
                    currentBloc = 2;
                }
            }
        }

        return currentBloc;
    }

    /// <summary>
    /// Writes 'mifare;' then 'tag:hex;' segments in uppercase two-digit hex. 4F01 is written only
    /// at exactly 48 bytes; 4F00 and 4F10 are always written, empty when null.
    /// </summary>
    public string? AppletString
    {
        get
        {
            string res = "mifare;";

            // The image is cut into 48-byte chunks with the last one zero-padded, so 100 bytes
            // give three segments. A null CardHolderInformation makes the comparison false, so no
            // image segment is written.
            for (int cptImage = 0; cptImage < CardHolderInformation?.Image.Length; cptImage += 48)
            {
                byte[] tmpData = new byte[48];
                Array.Copy(CardHolderInformation.Image, cptImage, tmpData, 0, Math.Min(48, CardHolderInformation.Image.Length - cptImage));

                res = $"{res}0004:{string.Join("", tmpData.Select(b => b.ToString("X02")))};";
            }

            res = $"{res}4F00:{string.Join("", Sector4F00?.Select(b => b.ToString("X02")) ?? [])};";
            if (Sector4F01 != null && Sector4F01.Count == 48)
            {
                res = $"{res}4F01:{string.Join("", Sector4F01?.Select(b => b.ToString("X02")) ?? [])};";
            }
            res = $"{res}4F10:{string.Join("", Sector4F10?.Select(b => b.ToString("X02")) ?? [])};";

            return res;
        }
    }
}
