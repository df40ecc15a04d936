/*
 * Shared fixtures for the badge tests: a blank in-memory Mifare Classic card with a four-byte
 * serial, one sample badge record, and a factory and a reader that carry the same three keys.
 * Produce runs the same check-then-personalise pair as a production step. Personalised chains
 * Blank and Produce to give a test a badge that is already written.
 */
using System.Drawing;
using AccesCarte;
using Dice.Card;
using Dice.Card.Mifare;

namespace AccesCarte.Tests;

/// <summary>Keys, sample data and the factory and reader set up as PersoCarte sets them.</summary>
internal static class Badge
{
    public static readonly byte[] KeyA = [0x11, 0x22, 0x33, 0x44, 0x55, 0x66];
    public static readonly byte[] PublicKeyB = [0x21, 0x32, 0x43, 0x54, 0x65, 0x76];
    public static readonly byte[] PrivateKeyB = [0x31, 0x42, 0x53, 0x64, 0x75, 0x86];

    /// <summary>
    /// The last serial byte is a parameter so that a test can make a second, distinct badge. With
    /// the default, the reader reports the serial as "04A13F5C".
    /// </summary>
    public static InMemoryMifareCard Blank(byte last = 0x5C) => new([0x04, 0xA1, 0x3F, last]);

    public static BrideRoCardData Data() => new()
    {
        Titre = "Mme",
        Nom = "Lefèvre",
        Prenom = "Hélène",
        Societe = "Acme",
        Ville = "Lyon",
        Pays = "FR",
        Langue = "fr",
        StandExposant = "B12",
        Matricule = "M000123",
        NombreInvitation = 3,
        DateFinValidite = new DateTime(2026, 12, 31),
        DureeValidite = 4,
        Categorie = 7,
        EtatObjets = [true, false, false, true, false, false, false, false],
        ServiceAutorises = [1, 42, 199, 200, 350, 575],
        Testeur = true,
    };

    public static BrideRoCardFactory Factory(BrideRoCardData data = null) => new()
    {
        KeyA = KeyA,
        PublicKeyB = PublicKeyB,
        PrivateKeyB = PrivateKeyB,
        Data = data,
    };

    public static BrideRoCard Reader() => new()
    {
        KeyA = KeyA,
        PublicKeyB = PublicKeyB,
        PrivateKeyB = PrivateKeyB,
    };

    /// <summary>What a production step does with a factory: check the card, then personalise it.</summary>
    public static bool Produce(BrideRoCardFactory factory, ICard card)
    {
        Bitmap recto = null, verso = null;
        PersonalizeCardOptions options = new();
        // The && keeps the order, so a card the factory refuses is never personalised and Produce
        // returns false.
        return factory.IsValidCard(card) && factory.PersonalizeCard(card, ref recto, ref verso, ref options);
    }

    public static InMemoryMifareCard Personalised(BrideRoCardData data = null)
    {
        InMemoryMifareCard card = Blank();
        // Asserting here makes a failed production fail the calling test at once.
        Assert.True(Produce(Factory(data ?? Data()), card));
        return card;
    }
}
