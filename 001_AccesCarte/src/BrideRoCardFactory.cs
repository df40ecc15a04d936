/*
 * Prepares MIFARE Classic cards that use a MAD, in up to three steps run by PersonalizeCard in a
 * fixed order. Recycling removes the application sectors and releases the MAD, clearing puts
 * sectors 0 to 15 back to transport keys, and personalization writes encoded Data into new
 * application sectors. The public flags pick the steps, and IsValidCard checks beforehand whether
 * a card fits that plan. Each step loads the same seven key slots into the card and authenticates
 * with key B from slot 6 or slot 5. Exceptions inside the Do* steps are logged and turned into
 * false.
 */
using Dice.Card;
using Dice.Card.Mifare;
using Serilog;
using System.ComponentModel;

namespace AccesCarte
{
    public class BrideRoCardFactory : ICardFactory, ICardValidator
    {
        static readonly ILogger _log = Serilog.Log.ForContext<BrideRoCardFactory>();

        /// <summary>
        /// Encoded with BrideRoCardMifareData.Encode when personalizing. When null, PersonalizeCard
        /// returns false, even after a recycle or clear has already run on the card.
        /// </summary>
        public BrideRoCardData Data { get; set; }

        /// <summary>
        /// With Personalize false, a successful Recycle or Clear makes PersonalizeCard return true
        /// at once. A failed one falls through to the branch that returns false.
        /// </summary>
        public bool Personalize = true;
        public bool Recycle = false;
        public bool Clear = false;
        public bool ClearOnRecycleFailure = false;
        public bool RecycleAfterPersonalize = false;
        /// <summary>
        /// All three keys must be non-null, or IsValidCard, recycle, clear and personalize do
        /// nothing and report false. They go into key slots 4, 5 and 6.
        /// </summary>
        public byte[] KeyA = null;
        public byte[] PublicKeyB = null;
        public byte[] PrivateKeyB = null;

        /// <summary>
        /// Set by PersonalizeCard from the accepted card. SerialNumber is reset at every call, but
        /// Type is not, so it keeps the last accepted card's value.
        /// </summary>
        public SerialNumberCardFactory.CardType? Type { get; private set; }
        public byte[] SerialNumber { get; private set; }

        /// <summary>
        /// Raised by DoRecycle before any card access. Setting Cancel makes that recycle return
        /// false before the ClearOnRecycleFailure fallback is reached.
        /// </summary>
        public CancelEventHandler OnRecycle = new CancelEventHandler((a, b) => { });

        /// <summary>
        /// The result is that of the last step run. Example: with Recycle and Personalize true and
        /// Data set, a failed recycle does not stop personalization, and its false is replaced by
        /// DoPersonalizeCard's result.
        /// </summary>
        public bool PersonalizeCard(ICard card, ref System.Drawing.Bitmap recto, ref System.Drawing.Bitmap verso,
            ref PersonalizeCardOptions options)
        {
            _log.Debug("Begin PersonalizeCard");

            bool bOk = false;

            SerialNumber = null;

            // Cards that are not both ICardSerialNumber and IMifareCard skip every step,
            // OnPersonalizeCard is not raised, and the method returns false.
            if (card != null && card is ICardSerialNumber && card is IMifareCard)
            {
                ICardSerialNumber cardSerialNumber = card as ICardSerialNumber;
                if (cardSerialNumber != null)
                    SerialNumber = cardSerialNumber.SerialNumber;
                Type = card is IMifareCard ? SerialNumberCardFactory.CardType.MifareClassic : null;

                // A handler can veto the whole operation by setting Cancel; the method then
                // returns false.
                CancelEventArgs args = new CancelEventArgs(false);
                OnPersonalizeCard(this, args);
                if (!args.Cancel)
                {
                    // Si on demande un recyclage, le faire avant toute chose
                    if (Recycle)
                    {
                        bOk = DoRecycle(card);

                        if (bOk && !Personalize)
                            return bOk;
                    }

                    if (Clear)
                    {
                        bOk = DoClear(card);

                        if (bOk && !Personalize)
                            return bOk;
                    }

                    // Reached with Personalize false after a failed or absent recycle or clear, or
                    // with Data null. It returns false without writing the End log line.
                    if (Personalize && Data != null)
                    {
                        _log.Information("{Data}", Data);
                        bOk = DoPersonalizeCard(card);

                        // Leaves the card with its application sectors removed right after
                        // writing. The recycle result replaces the personalization result.
                        if (bOk && RecycleAfterPersonalize)
                            bOk = DoRecycle(card);
                    }
                    else
                        return false;
                }
                else
                {
                    _log.Debug("Personnalisation annulée");
                }
            }

            _log.Debug("End PersonalizeCard : {Result}", bOk);

            return bOk;
        }

        public CancelEventHandler OnPersonalizeCard = new CancelEventHandler((a, b) => { });

        /// <summary>
        /// Loads the key slots into the card as a side effect. Returns false with an error log when
        /// a key is missing or the card is not an IMifareMADCard.
        /// </summary>
        public bool IsValidCard(ICard card)
        {
            bool bRes = false;
            if (KeyA != null && PublicKeyB != null && PrivateKeyB != null)
            {
                IMifareMADCard mifareCard = card as IMifareMADCard;
                if (mifareCard != null)
                {
                    // Slot layout shared by every step: 0 and 1 hold the transport key A and B, 2
                    // and 3 the alternate pair, 4 KeyA, 5 PublicKeyB and 6 PrivateKeyB. The
                    // properties below point at slots 0, 2 and 6.
                    mifareCard.LoadKey(0, TransportKeys.KeyA);
                    mifareCard.LoadKey(1, TransportKeys.KeyB);

                    mifareCard.LoadKey(2, TransportKeys.AltKeyA);
                    mifareCard.LoadKey(3, TransportKeys.AltKeyB);

                    mifareCard.LoadKey(4, this.KeyA);
                    mifareCard.LoadKey(5, this.PublicKeyB);
                    mifareCard.LoadKey(6, this.PrivateKeyB);

                    mifareCard.TransportKeyNumber = 0;
                    mifareCard.AltTransportKeyNumber = 2;

                    mifareCard.UpdateMadKeyNumber = 6;

                    // Reduces to Recycle || Clear || (Personalize && no MAD). Example: with
                    // Personalize true, Recycle and Clear false, and a card that already has a
                    // MAD, the result is false and the MAD directory is logged.
                    bRes = (!this.Personalize && (this.Recycle || this.Clear)) ||
                                    (this.Personalize && mifareCard.Mad == null) ||
                                    this.Recycle ||
                                    this.Clear;
                    if (!bRes)
                        _log.Error("IsValidCard erreur : MAD déjà présente ({MAD})", string.Join(", ", mifareCard.Mad.Directory.Select(s => s.ToString("X4"))));

                    return bRes;
                }
            }

            _log.Error("IsValidCard erreur : Carte non supportée ({Name})", card.GetType().FullName);

            return bRes;
        }

        private bool DoRecycle(ICard card)
        {
            bool bRes = false;

            try
            {
                var args = new CancelEventArgs(false);
                OnRecycle(this, args);
                if (args.Cancel)
                {
                    return false;
                }

                IMifareMADCard mifareCard = card as IMifareMADCard;
                if (mifareCard != null)
                {
                    bRes = DoRecycleMifare(mifareCard);
                    // Example: a sector removal returns false and ClearOnRecycleFailure is true;
                    // the result of clearing all sectors then becomes the recycle result.
                    if (!bRes && ClearOnRecycleFailure)
                        bRes = DoClearMifare(mifareCard);
                }
                else
                    _log.Error("Carte non supportée ({Name})", card.GetType().FullName);
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Exception dans DoRecycle");
                bRes = false;
            }

            return bRes;
        }

        private bool DoClear(ICard card)
        {
            bool bRes = false;

            try
            {
                IMifareMADCard mifareCard = card as IMifareMADCard;
                if (mifareCard != null)
                {
                    bRes = DoClearMifare(mifareCard);
                }
                else
                    _log.Error("Carte non supportée ({Name})", card.GetType().FullName);
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Exception dans DoClear");
                bRes = false;
            }

            return bRes;
        }

        private bool DoPersonalizeCard(ICard card)
        {
            bool bRes = false;

            try
            {
                IMifareMADCard mifareCard = card as IMifareMADCard;
                if (mifareCard != null)
                {
                    bRes = DoPersonalizeMifare(mifareCard);
                }
                else
                    _log.Error("Carte non supportée ({Name})", card.GetType().FullName);
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Exception dans DoPersonalizeCard");
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// A card without a MAD counts as already recycled. A card with a MAD but a missing key
        /// returns false.
        /// </summary>
        private bool DoRecycleMifare(IMifareMADCard card)
        {
            _log.Debug("Begin DoRecycleMifare");
            bool bRes = false;

            try
            {
                if (card.Mad == null)
                {
                    // Carte neuve rien à faire
                    bRes = true;
                }
                else
                {
                    if (this.KeyA != null && this.PublicKeyB != null && this.PrivateKeyB != null)
                    {
                        card.LoadKey(0, TransportKeys.KeyA);
                        card.LoadKey(1, TransportKeys.KeyB);

                        card.LoadKey(2, TransportKeys.AltKeyA);
                        card.LoadKey(3, TransportKeys.AltKeyB);

                        card.LoadKey(4, this.KeyA);
                        card.LoadKey(5, this.PublicKeyB);
                        card.LoadKey(6, this.PrivateKeyB);

                        card.TransportKeyNumber = 0;
                        card.AltTransportKeyNumber = 2;

                        // The removals run in order and && stops at the first failure, leaving the
                        // later sectors and the MAD in place. The ids removed with slot 5 are the
                        // ones DoPersonalizeMifare appends with the public trailer (key B =
                        // PublicKeyB); the others use slot 6.
                        card.UpdateMadKeyNumber = 6;

                        // On sait en principe désallouer
                        if (card.Mad != null)
                            bRes = card.RemoveApplicationSectorsById(0x0004, 6, MifareKey.KeyB)
                                    && card.RemoveApplicationSectorsById(0x4F00, 6, MifareKey.KeyB)
                                    && card.RemoveApplicationSectorsById(0x4F01, 6, MifareKey.KeyB)
                                    && card.RemoveApplicationSectorsById(0x4F10, 5, MifareKey.KeyB)
                                    && card.RemoveApplicationSectorsById(0xC700, 6, MifareKey.KeyB)
                                    && card.RemoveApplicationSectorsById(0xC701, 5, MifareKey.KeyB)
                                    && card.ReleaseMad(6, MifareKey.KeyB);
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Exception dans DoRecycleMifare");
                bRes = false;
            }

            _log.Debug("End DoRecycleMifare : {Result}", bRes);

            return bRes;
        }

        private bool DoClearMifare(IMifareMADCard card)
        {
            _log.Debug("Begin DoClearMifare");
            bool bRes = false;

            try
            {
                if (this.PrivateKeyB != null && this.KeyA != null && this.PublicKeyB != null)
                {
                    card.LoadKey(0, TransportKeys.KeyA);
                    card.LoadKey(1, TransportKeys.KeyB);

                    card.LoadKey(2, TransportKeys.AltKeyA);
                    card.LoadKey(3, TransportKeys.AltKeyB);

                    card.LoadKey(4, this.KeyA);
                    card.LoadKey(5, this.PublicKeyB);
                    card.LoadKey(6, this.PrivateKeyB);

                    card.TransportKeyNumber = 0;
                    card.AltTransportKeyNumber = 2;

                    card.UpdateMadKeyNumber = 6;

                    // Covers sectors 0 to 15, one at a time; a sector that cannot be cleared fails
                    // the whole clear.
                    bRes = true;
                    // &= does not short-circuit, so every sector is still attempted after one
                    // fails.
                    for (byte i = 0; i < 16; ++i)
                        bRes &= ClearSector(card, i);
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc, "Exception dans DoClear");
                bRes = false;
            }

            _log.Debug("End DoClearMifare : {Result}", bRes);

            return bRes;
        }

        /// <summary>
        /// Tries key slots 6 down to 0, and for each slot key B first, then key A. After
        /// authenticating, it writes the transport trailer and authenticates again with key A of
        /// TransportKeyNumber. It then zeroes the data blocks: blocks 1 and 2 in sector 0, where
        /// block 0 is the manufacturer block, and blocks 0 to 2 elsewhere.
        /// </summary>
        static bool ClearSector(IMifareMADCard mifareCard, byte sector)
        {
            bool bClear = false;

            // One block of zeros, 16 bytes, reused for every UpdateBlock call.
            byte[] attr = new byte[16];

            // keyIndex is a byte, so after slot 0 the decrement wraps to 255 and ends the loop:
            // seven slots tried in all.
            for (byte keyIndex = 6; keyIndex != 255; --keyIndex)
            {
                if (mifareCard.Authenticate(sector, keyIndex, MifareKey.KeyB))
                {
                    if (sector == 0) // Secteur MAD
                    {
                        if (mifareCard.UpdateTrailler(sector, TransportKeys.TransportTraillerMADSector))
                        {
                            if (mifareCard.TransportKeyNumber != null)
                            {
                                bClear = mifareCard.Authenticate(sector, mifareCard.TransportKeyNumber.Value, MifareKey.KeyA) &&
                                         mifareCard.UpdateBlock(sector, 1, attr) &&
                                         mifareCard.UpdateBlock(sector, 2, attr);
                            }
                        }
                    }
                    else
                    {
                        if (mifareCard.UpdateTrailler(sector, TransportKeys.TransportTrailler))
                        {
                            if (mifareCard.TransportKeyNumber != null)
                            {
                                bClear = mifareCard.Authenticate(sector, mifareCard.TransportKeyNumber.Value, MifareKey.KeyA) &&
                                         mifareCard.UpdateBlock(sector, 0, attr) &&
                                         mifareCard.UpdateBlock(sector, 1, attr) &&
                                         mifareCard.UpdateBlock(sector, 2, attr);
                            }
                        }
                    }

                    if (bClear)
                        _log.Information("Suces effacement secteur {Sector} keyset {Index} keyB", sector, keyIndex);
                }
                // Tente de zeroïser le secteur (avec une clé A)
                if (!bClear && mifareCard.Authenticate(sector, keyIndex, MifareKey.KeyA))
                {
                    if (sector == 0) // Secteur MAD
                    {
                        if (mifareCard.UpdateTrailler(sector, TransportKeys.TransportTraillerMADSector))
                        {
                            if (mifareCard.TransportKeyNumber != null)
                            {
                                bClear = mifareCard.Authenticate(sector, mifareCard.TransportKeyNumber.Value, MifareKey.KeyA) &&
                                         mifareCard.UpdateBlock(sector, 1, attr) &&
                                         mifareCard.UpdateBlock(sector, 2, attr);
                            }
                        }
                    }
                    else
                    {
                        if (mifareCard.UpdateTrailler(sector, TransportKeys.TransportTrailler))
                        {
                            if (mifareCard.TransportKeyNumber != null)
                            {
                                bClear = mifareCard.Authenticate(sector, mifareCard.TransportKeyNumber.Value, MifareKey.KeyA) &&
                                         mifareCard.UpdateBlock(sector, 0, attr) &&
                                         mifareCard.UpdateBlock(sector, 1, attr) &&
                                         mifareCard.UpdateBlock(sector, 2, attr);
                            }
                        }
                    }

                    if (bClear)
                        _log.Information("Succès effacement secteur {Sector} keyset {Index} keyA", sector, keyIndex);
                }

                // Stops at the first slot that fully clears the sector; later slots are not tried.
                if (bClear)
                    break;
            }

            if (!bClear)
                _log.Error("Échec effacement secteur {Sector}", sector);

            return bClear;
        }

        /// <summary>
        /// Runs without its own try, so exceptions reach the catch in DoPersonalizeCard. CreateMad
        /// runs before any sector is written, so a later failure leaves the MAD and any sectors
        /// already appended on the card for a recycle to remove.
        /// </summary>
        private bool DoPersonalizeMifare(IMifareMADCard card)
        {
            bool bRes = false;

            if (this.PrivateKeyB != null && this.KeyA != null && this.PublicKeyB != null && this.Data != null)
            {
                if (card.CreateMad(true, 1, 0, this.PrivateKeyB))
                {
                    BrideRoCardMifareData mifareData = BrideRoCardMifareData.Encode(Data);

                    // Both trailers share KeyA, ACT and GPB. They differ in key B and in the AC0
                    // to AC2 values given to the data blocks.
                    Trailler publicAccessTrailler = new Trailler()
                    {
                        AC0 = 1,
                        AC1 = 1,
                        AC2 = 1,
                        ACT = 6,
                        GPB = 0,
                        KeyA = this.KeyA,
                        KeyB = this.PublicKeyB,
                    };

                    Trailler privateAccessTrailler = new Trailler()
                    {
                        AC0 = 0,
                        AC1 = 0,
                        AC2 = 0,
                        ACT = 6,
                        GPB = 0,
                        KeyA = this.KeyA,
                        KeyB = this.PrivateKeyB
                    };

                    // Three 16-byte data blocks, one full application sector of zeros.
                    byte[] empty = new byte[48]; // Secteur RFU ou Table des droits d’accès des fichiers BTP

                    // && stops at the first failed write. A null CardHolderInformation or a null
                    // Sector4F01 counts as success, and an append counts as failed when it returns
                    // the type's default value.
                    bRes = (mifareData.CardHolderInformation?.Write(card, privateAccessTrailler, 6, MifareKey.KeyB) ?? true) &&
                            card.AppendApplicationSector(0x4F00, privateAccessTrailler, 6, MifareKey.KeyB, mifareData.Sector4F00.ToArray()) != default &&
                             (mifareData.Sector4F01 == null || (card.AppendApplicationSector(0x4F01, privateAccessTrailler, 6, MifareKey.KeyB, mifareData.Sector4F01.ToArray()) != default)) &&
                             card.AppendApplicationSector(0x4F10, publicAccessTrailler, 5, MifareKey.KeyB, mifareData.Sector4F10.ToArray()) != default &&
                             card.AppendApplicationSector(0xC700, privateAccessTrailler, 6, MifareKey.KeyB, empty) != default &&
                             card.AppendApplicationSector(0xC701, publicAccessTrailler, 5, MifareKey.KeyB, empty) != default; // Secteur RFU ou Table des droits d’accès des fichiers BTP
                }
            }

            return bRes;
        }
    }
}
