/*
 * Validates a card presented to the reader, reads its holder information and up to three
 * application sectors into decoded data, and writes data back to the card. IsValidCard is the
 * entry point. It hands MAD cards to IsValidMifareCard, which loads the key fields into the card's
 * key slots and then either accepts a remembered card for a pending retry or reads it through
 * ReadCard. On success it records Card, its runtime type and its serial number. Both UpdateCard
 * overloads work on that recorded Card, so a successful validation must come first. The
 * parameterless one rewrites only sector 4F10 from Data; the other rewrites every sector and
 * re-reads the card to check it.
 */
using Dice.Card;
using Dice.Card.Mifare;
using Serilog;
using System;
using System.Linq;

namespace AccesCarte
{
    public class BrideRoCard : ICardValidator
    {
        private static readonly ILogger _log = Log.ForContext<BrideRoCard>();
        /// <summary>
        /// When true, block 2 of sector 4F10 is never written by either update, and the flag is
        /// also passed to BrideRoCardMifareData.Decode.
        /// </summary>
        public bool Test;

        /// <summary>
        /// Set only by IsValidMifareCard on success; a later failed IsValidCard clears the
        /// remembered serial but leaves this reference in place.
        /// </summary>
        public ICard Card { get; private set; }
        /// <summary>
        /// Uppercase hex of the card's serial bytes, two digits per byte, set to null whenever
        /// IsValidCard fails.
        /// </summary>
        public string SerialNumber { get; private set; }
        /// <summary>
        /// ReadCard sets this to null before reading and assigns it only after a full decode, so a
        /// failed read never leaves data from an earlier card.
        /// </summary>
        public BrideRoCardData? Data;
        /// <summary>
        /// Set from outside this class; while true, IsValidMifareCard accepts the same card again
        /// without reading it, and it is cleared as soon as a different or non-MAD card is seen.
        /// </summary>
        public bool WaitForRetryUpdate;

        /// <summary>
        /// Type and serial of the last card accepted by a successful read; the retry shortcut
        /// compares against them, and IsValidCard resets both on failure.
        /// </summary>
        private System.Type? _lastCardType = null;
        private byte[]? _lastSerialNumber = null;

        /// <summary>
        /// All three keys must be non-null before any card validates; KeyA and PrivateKeyB also
        /// become the trailer keys when sectors are written.
        /// </summary>
        public byte[]? KeyA;
        public byte[]? PublicKeyB;
        public byte[]? PrivateKeyB;

        /// <summary>
        /// Resets the card, then writes only sector 4F10 from the current Data; a non-MAD or null
        /// Card, a failed reset, or any exception gives false, and exceptions are logged rather
        /// than thrown.
        /// </summary>
        public bool UpdateCard()
        {
            bool result = false;

            try
            {
                if (Card is IMifareMADCard card)
                {
                    if (card.Reset())
                    {
                        result = UpdateMifareCard();
                    }
                }
                else
                {
                    _log.Error("Carte non supportée ({FullName})", Card?.GetType().FullName);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, nameof(UpdateCard));
            }

            return result;
        }

        /// <summary>
        /// Resets the card, then performs the full write-and-verify of newData; a null newData
        /// throws inside the try and is logged here, so the caller just gets false.
        /// </summary>
        public bool UpdateCard(BrideRoCardData newData, bool includeHolderInformation)
        {
            bool result = false;

            try
            {
                if (Card is IMifareMADCard card)
                {
                    if (card.Reset())
                    {
                        result = UpdateMifareCard(newData, includeHolderInformation);
                    }
                }
                else
                {
                    _log.Error("Carte non supportée ({FullName})", Card?.GetType().FullName);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, nameof(UpdateCard));
            }

            return result;
        }

        /// <summary>
        /// Returns false without touching the card when any key field is null or the card is not a
        /// MAD card.
        /// </summary>
        public bool IsValidMifareCard(ICard card)
        {
            bool result = false;
            if (KeyA != null && PublicKeyB != null && PrivateKeyB != null && card is IMifareMADCard _card)
            {
                // Slot names differ from the key fields: slot KeyA gets the transport keys, KeyB1
                // gets KeyA, KeyB2 gets PublicKeyB, KeyB3 gets PrivateKeyB. Reads authenticate
                // with slot KeyB1, 4F10 writes with KeyB2, all other writes with KeyB3.
                _card.LoadKey((byte)MifareKey.KeyA, TransportKeys.KeyA);
                _card.LoadKey((byte)MifareKey.KeyB1, KeyA);
                _card.LoadKey((byte)MifareKey.KeyB2, PublicKeyB);
                _card.LoadKey((byte)MifareKey.KeyB3, PrivateKeyB);

                // Points the card object at the slots holding the transport keys and PrivateKeyB.
                _card.TransportKeyNumber = (byte)MifareKey.KeyA;
                _card.UpdateMadKeyNumber = (byte)MifareKey.KeyB3;

                if (WaitForRetryUpdate)
                {
                    // Retry shortcut: same runtime type and identical serial bytes means the card
                    // is accepted as-is, without re-reading, so Data keeps its previous contents.
                    if (_lastCardType == card.GetType() && _lastSerialNumber.SequenceEqual(card.SerialNumber))
                    {
                        Card = card;
                        result = true;
                    }
                    else
                    {
                        WaitForRetryUpdate = false;
                    }
                }

                if (!result)
                {
                    // A card with no MAD is rejected before any sector is read.
                    result = _card.Mad != null && ReadCard(_card);

                    if (result)
                    {
                        Card = card;
                        _lastCardType = card.GetType();
                        _lastSerialNumber = _card.SerialNumber;

                        // For serial bytes 0x0A, 0xFF the result is "0AFF".
                        SerialNumber = string.Join("", _lastSerialNumber.Select(s => s.ToString("X2")));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads holder information, then locates sectors by application id, where 0 means not
        /// found. Sectors 4F00 and 4F10 are required and 4F01 is optional. Blocks 0, 1 and 2 of
        /// each sector are read and concatenated in order. Every failure is thrown, then caught and
        /// logged, so callers only see false; a null card returns false with nothing logged.
        /// </summary>
        public bool ReadCard(IMifareMADCard card)
        {
            _log.Debug("ReadCard start");
            bool result = false;
            Data = null;

            try
            {
                if (card is not null)
                {
                    BrideRoCardMifareData mifareData = new BrideRoCardMifareData();

                    mifareData.CardHolderInformation = new CardHolderInformation();
                    if (!mifareData.CardHolderInformation.Read(card, (byte)MifareKey.KeyB1, MifareKey.KeyA))
                    {
                        throw new Exception("Erreur lecture informations porteur !");
                    }

                    byte sector4F00 = card.FindSectorById(0x4f00);
                    byte sector4F01 = card.FindSectorById(0x4f01);
                    byte sector4F10 = card.FindSectorById(0x4f10);

                    if (sector4F00 == 0)
                    {
                        throw new Exception("Secteur 4F00 introuvable !");
                    }
                    else if (sector4F10 == 0)
                    {
                        throw new Exception("Secteur 4F10 introuvable !");
                    }

                    //Lecture des secteurs 4F00, 4F01 et 4F10
                    //=======================================
                    //Secteur 4F00
                    if (!card.Authenticate(sector4F00, (byte)MifareKey.KeyB1, MifareKey.KeyA))
                    {
                        throw new Exception($"Erreur authentification du secteur {sector4F00}");
                    }
                    mifareData.Sector4F00 = [.. card.ReadBlock(sector4F00, 0),
                                            .. card.ReadBlock(sector4F00, 1),
                                            .. card.ReadBlock(sector4F00, 2)];

                    //Secteur 4F01
                    if (sector4F01 != 0)
                    {
                        // When 4F01 is absent, its field is left unset and decoding receives no
                        // data for it.
                        if (!card.Authenticate(sector4F01, (byte)MifareKey.KeyB1, MifareKey.KeyA))
                        {
                            throw new Exception($"Erreur authentification du secteur {sector4F01}");
                        }
                        mifareData.Sector4F01 = [.. card.ReadBlock(sector4F01, 0),
                                                 .. card.ReadBlock(sector4F01, 1),
                                                 .. card.ReadBlock(sector4F01, 2)];
                    }

                    //Secteur 4F10
                    if (!card.Authenticate(sector4F10, (byte)MifareKey.KeyB1, MifareKey.KeyA))
                    {
                        throw new Exception($"Erreur authentification du secteur {sector4F10}");
                    }

                    mifareData.Sector4F10 = [.. card.ReadBlock(sector4F10, 0),
                                             .. card.ReadBlock(sector4F10, 1),
                                             .. card.ReadBlock(sector4F10, 2)];

                    // Only a successful decode makes the result true and fills Data.
                    Data = BrideRoCardMifareData.Decode(mifareData, Test);

                    result = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Exception dans ReadCard");
                result = false;
            }
            _log.Debug("ReadCard end");
            return result;
        }

        /// <summary>
        /// Partial rewrite of sector 4F10 only, authenticated with slot KeyB2. It returns false
        /// when Data is null, the sector is missing, authentication fails, or the partial encoding
        /// yields no 4F10 bytes. Unlike the other overload, it does not re-read the card
        /// afterwards.
        /// </summary>
        private bool UpdateMifareCard()
        {
            bool result = false;

            if (Data != null && Card is IMifareMADCard card)
            {
                BrideRoCardMifareData newData = BrideRoCardMifareData.EncodePartial(Data);

                byte sector4F10 = card.FindSectorById(0x4F10);

                if (sector4F10 != 0 &&
                        card.Authenticate(sector4F10, (byte)MifareKey.KeyB2, MifareKey.KeyB1) &&
                        newData.Sector4F10 != null)
                {
                    // The 4F10 bytes are split into 16-byte blocks: 0–15 to block 0, 16–31 to
                    // block 1, 32–47 to block 2.
                    result = card.UpdateBlock(sector4F10, 0, newData.Sector4F10.GetRange(0, 16).ToArray());
                    result = (card.UpdateBlock(sector4F10, 1, newData.Sector4F10.GetRange(16, 16).ToArray())) || result;
                    // Block 2 is written only outside Test mode, and its outcome then becomes the
                    // result.
                    if (result && !Test)
                    {
                        result = card.UpdateBlock(sector4F10, 2, newData.Sector4F10.GetRange(32, 16).ToArray());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Steps run in a fixed order: holder information, 4F00, 4F01, 4F10, then a verifying
        /// re-read. Each step runs only if every earlier one succeeded. Holder information is
        /// skipped, counting as success, when includeHolderInformation is false or the encoding has
        /// none. Both KeyA and PrivateKeyB must be set, or nothing is written.
        /// </summary>
        private bool UpdateMifareCard(BrideRoCardData newData, bool includeHolderInformation)
        {
            _log.Debug("UpdateMifareCard start");
            bool result = false;

            ArgumentNullException.ThrowIfNull(newData, nameof(newData));

            if (KeyA != null && PrivateKeyB != null && Card is IMifareMADCard card)
            {
                // Encodage des attributs de la carte
                BrideRoCardMifareData newMifareData = BrideRoCardMifareData.Encode(newData);

                // This trailer, carrying KeyA and PrivateKeyB, is used for the holder information
                // update and for a newly appended 4F01 sector.
                Trailler trailler = new Trailler()
                {
                    ACT = 6,
                    AC0 = 0,
                    AC1 = 0,
                    AC2 = 0,
                    GPB = 0,
                    KeyA = KeyA,
                    KeyB = PrivateKeyB
                };

                // Mise à jour des informations porteur
                result = !includeHolderInformation || (newMifareData.CardHolderInformation is null || newMifareData.CardHolderInformation.Update(card, trailler, (byte)MifareKey.KeyB3, MifareKey.KeyB1));

                // Mise à jour du secteur 4F00
                if (result)
                {
                    // Sector 4F00 must already exist; the && chain stops at the first failed
                    // authentication or block write.
                    byte sector4F00 = card.FindSectorById(0x4F00);

                    result = sector4F00 != 0 &&
                            card.Authenticate(sector4F00, (byte)MifareKey.KeyB3, MifareKey.KeyB1) &&
                            card.UpdateBlock(sector4F00, 0, [.. newMifareData.Sector4F00.GetRange(0, 16)]) &&
                            card.UpdateBlock(sector4F00, 1, [.. newMifareData.Sector4F00.GetRange(16, 16)]) &&
                            card.UpdateBlock(sector4F00, 2, [.. newMifareData.Sector4F00.GetRange(32, 16)]);
                }

                // Mise à jour du secteur 4F01
                if (result)
                {
                    // Card and new data are reconciled: an existing sector with no new data is
                    // removed, new data with no sector is appended under id 0x4F01 and succeeds
                    // when a nonzero sector is returned, and when both exist the blocks are
                    // overwritten. When neither exists, result stays true.
                    byte sector4F01 = card.FindSectorById(0x4F01);

                    if (sector4F01 != 0 && newMifareData.Sector4F01 == null)
                    {
                        result = card.RemoveApplicationSector(sector4F01, (byte)MifareKey.KeyB3, MifareKey.KeyB1);
                    }
                    else if (sector4F01 == 0 && newMifareData.Sector4F01 != null)
                    {
                        result = MifareMADCardExtension.AppendApplicationSector(card,
                                                    0x4F01,
                                                    trailler,
                                                    6,
                                                    MifareKey.KeyB1,
                                                    [.. newMifareData.Sector4F01]) != 0;
                    }
                    else if (sector4F01 != 0 && newMifareData.Sector4F01 != null)
                    {
                        result = card.Authenticate(sector4F01, (byte)MifareKey.KeyB3, MifareKey.KeyB1) &&
                                card.UpdateBlock(sector4F01, 0, [.. newMifareData.Sector4F01.GetRange(0, 16)]) &&
                                card.UpdateBlock(sector4F01, 1, [.. newMifareData.Sector4F01.GetRange(16, 16)]) &&
                                card.UpdateBlock(sector4F01, 2, [.. newMifareData.Sector4F01.GetRange(32, 16)]);
                    }
                }

                // Mise à jour du secteur 4F10
                if (result)
                {
                    // Reset so that a missing 4F10 sector, a failed authentication or no encoded
                    // 4F10 bytes all make the update fail.
                    result = false;
                    byte sector4F10 = card.FindSectorById(0x4F10);

                    if (sector4F10 != 0 &&
                            card.Authenticate(sector4F10, (byte)MifareKey.KeyB2, MifareKey.KeyB1) &&
                            newMifareData.Sector4F10 != null)
                    {
                        result = card.UpdateBlock(sector4F10, 0, newMifareData.Sector4F10.GetRange(0, 16).ToArray());
                        result = (card.UpdateBlock(sector4F10, 1, newMifareData.Sector4F10.GetRange(16, 16).ToArray())) || result;
                        if (result && !Test)
                        {
                            result = card.UpdateBlock(sector4F10, 2, newMifareData.Sector4F10.GetRange(32, 16).ToArray());
                        }
                    }
                }

                // Verification si tout est correcte
                if (result)
                {
                    // Re-reading replaces Data with what the card now holds. It is compared to
                    // newData only when holder information was written; otherwise a successful
                    // re-read is enough.
                    result = ReadCard(card) && Data is not null && (!includeHolderInformation || Data.Equals(newData));
                }
            }

            _log.Debug("UpdateMifareCard end {Result}", result);
            return result;
        }

        /// <summary>
        /// Non-MAD cards cancel any pending retry. Any failure forgets the remembered type, serial
        /// bytes and SerialNumber, so the next card cannot use the retry shortcut.
        /// </summary>
        public bool IsValidCard(ICard card)
        {
            bool result = false;

            if (card is IMifareMADCard)
            {
                result = IsValidMifareCard(card);
            }
            else
            {
                WaitForRetryUpdate = false;
            }

            if (!result)
            {
                _lastCardType = null;
                _lastSerialNumber = null;
                SerialNumber = null;
            }

            return result;
        }
    }
}
