/*
 * Tests the rules of the badge data layout: range checks in Encode, CRC checks in Decode, holder
 * items that stay in place when fields are missing, and equality that ignores the order of
 * services. Helpers build copies of the first Sector4F10 block, which can be damaged or marked for
 * tests, so that Decode's choice of copy can be checked in normal and test mode. The last tests
 * cover the factory's and the reader's refusals.
 */
using System.ComponentModel;
using AccesCarte;
using Dice.Card.Mifare;

namespace AccesCarte.Tests;

public class BadgeRulesTests
{
    /// <summary>
    /// Each row pushes one field past what the layout holds (version 2, 16 invitations, a counter
    /// of 16, 9 object states, service 576) and gives the ParamName that Encode is expected to
    /// report.
    /// </summary>
    public static TheoryData<Action<BrideRoCardData>, string> OutOfRange => new()
    {
        { d => d.VersionMapping = 2, "data.VersionMapping" },
        { d => d.NombreInvitation = 16, "data.NumeroSysteme" },
        { d => d.CompteurConsomation = 16, "data.DureeValidite" },
        { d => d.EtatObjets = new bool[9], "data.DureeValidite" },
        { d => d.ServiceAutorises = [10, 576], "data.ServiceAutorises" },
    };

    [Theory]
    [MemberData(nameof(OutOfRange))]
    public void EncodeRefusesValuesOutsideTheLayout(Action<BrideRoCardData> change, string parameter)
    {
        BrideRoCardData data = Badge.Data();
        change(data);

        var error = Assert.Throws<ArgumentOutOfRangeException>(() => BrideRoCardMifareData.Encode(data));
        Assert.Equal(parameter, error.ParamName);
    }

    [Theory]
    [InlineData("4F00:", "CRC 4F00 invalide")]
    [InlineData("4F01:", "CRC 4F01 invalide")]
    public void DecodeRefusesAWrongCrc(string sector, string message)
    {
        string applet = BrideRoCardMifareData.Encode(Badge.Data()).AppletString;
        // The position is 20 characters past the sector label, inside its hex data. That one
        // character is flipped between '0' and '1' so the sector's CRC check must fail.
        int at = applet.IndexOf(sector) + sector.Length + 20;
        string damaged = applet[..at] + (applet[at] == '0' ? '1' : '0') + applet[(at + 1)..];

        var error = Assert.Throws<ArgumentException>(() => BrideRoCardMifareData.Decode(damaged, false));
        Assert.StartsWith(message, error.Message);
    }

    [Fact]
    public void EncodeKeepsTheHolderItemsInPlaceWhenAFieldOrTheObjectStatesAreMissing()
    {
        BrideRoCardData data = Badge.Data();
        data.Titre = null;
        data.Societe = null;
        // Missing Titre, Societe and EtatObjets must not shift the later holder items. The object
        // states then decode as all false.
        data.EtatObjets = null;

        BrideRoCardData decoded = BrideRoCardMifareData.Decode(BrideRoCardMifareData.Encode(data).AppletString, false);

        Assert.Equal("Lefèvre", decoded.Nom);
        Assert.Equal("Lyon", decoded.Ville);
        Assert.Equal("B12", decoded.StandExposant);
        Assert.All(decoded.EtatObjets, Assert.False);
    }

    [Fact]
    public void EqualBadgeDataHashAlikeWhateverTheOrderOfTheServices()
    {
        BrideRoCardData reordered = Badge.Data();
        // List.Reverse works in place, so only the order of the services changes.
        reordered.ServiceAutorises.Reverse();

        Assert.Equal(Badge.Data(), reordered);
        Assert.Equal(Badge.Data().GetHashCode(), reordered.GetHashCode());
    }

    private static List<byte> MealBlock(int minute, bool testFlag, bool damaged = false)
    {
        BrideRoCardData data = Badge.Data();
        data.DateHeureDerniereConsommationRestaurant = new DateTime(2026, 5, 4, 10, minute, 0);
        // A block is the first 16 bytes of Sector4F10. The top bit of byte 14 marks it for tests,
        // and the CRC in byte 15 is recomputed over bytes 0 to 14 so that a marked block stays
        // valid. Damaging it then inverts that CRC.
        List<byte> block = BrideRoCardMifareData.EncodePartial(data).Sector4F10.GetRange(0, 16);
        if (testFlag)
        {
            block[14] |= 0x80;
        }
        block[15] = Crc8.GetCrc([.. block], 0, 15);
        if (damaged)
        {
            block[15] ^= 0xFF;
        }
        return block;
    }

    private static DateTime? MealOf(bool test, params List<byte>[] blocks)
    {
        BrideRoCardMifareData mifareData = BrideRoCardMifareData.Encode(Badge.Data());
        // Sector4F10 is replaced by the given blocks, laid end to end.
        mifareData.Sector4F10 = [.. blocks.SelectMany(b => b)];
        return BrideRoCardMifareData.Decode(mifareData, test).DateHeureDerniereConsommationRestaurant;
    }

    [Fact]
    public void DecodeTakesTheNextGoodCopyOfTheMealData()
    {
        // With block 0 damaged, block 1 (minute 1) is taken. When blocks 1 and 2 are marked,
        // minute 2 comes back outside test mode. When every block is damaged, Decode throws.
        Assert.Equal(1, MealOf(false, MealBlock(0, false, damaged: true), MealBlock(1, false), MealBlock(2, false))?.Minute);
        Assert.Equal(2, MealOf(false, MealBlock(0, false, damaged: true), MealBlock(1, true), MealBlock(2, true))?.Minute);
        Assert.Throws<ArgumentException>(() => MealOf(false, MealBlock(0, false, true), MealBlock(1, false, true), MealBlock(2, false, true)));
    }

    [Fact]
    public void DecodeInTestModePrefersACopyMarkedForTests()
    {
        List<byte>[] blocks = [MealBlock(0, false), MealBlock(1, true), MealBlock(2, false)];

        // In test mode the marked block 1 wins. Outside test mode the first good block (minute 0)
        // does.
        Assert.Equal(1, MealOf(true, blocks)?.Minute);
        Assert.Equal(0, MealOf(false, blocks)?.Minute);
    }

    [Fact]
    public void FactoryRefusesACardWithoutKeys()
    {
        BrideRoCardFactory factory = Badge.Factory(Badge.Data());
        // Without PrivateKeyB, even a blank card is refused.
        factory.PrivateKeyB = null;

        Assert.False(factory.IsValidCard(Badge.Blank()));
    }

    [Fact]
    public void FactoryRefusesABadgeWithAMadWhenItOnlyPersonalises()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCardFactory factory = Badge.Factory(Badge.Data());

        // A badge that has a MAD is refused while the factory only personalises, and accepted once
        // Recycle is on.
        Assert.False(factory.IsValidCard(card));
        factory.Recycle = true;
        Assert.True(factory.IsValidCard(card));
    }

    [Fact]
    public void ClearFailsWhenASectorCannotBeOpened()
    {
        InMemoryMifareCard card = Badge.Personalised();
        card.LoadKey(0, TransportKeys.KeyA);
        // Sector 15 still has the transport trailer, so slot 0 opens it. Its trailer is then
        // replaced with keys the factory does not hold, so Clear cannot open it.
        Assert.True(card.Authenticate(15, 0, MifareKey.KeyA));
        byte[] foreign = [0xF0, 0xE1, 0xD2, 0xC3, 0xB4, 0xA5];
        Assert.True(card.UpdateTrailler(15, new Trailler { ACT = 6, KeyA = foreign, KeyB = foreign }));
        BrideRoCardFactory clearer = Badge.Factory();
        clearer.Personalize = false;
        clearer.Clear = true;

        Assert.False(Badge.Produce(clearer, card));
    }

    [Fact]
    public void CancellingOnPersonalizeCardLeavesTheBadgeBlank()
    {
        InMemoryMifareCard card = Badge.Blank();
        BrideRoCardFactory factory = Badge.Factory(Badge.Data());
        // Cancelling OnPersonalizeCard stops the job before any MAD is written.
        factory.OnPersonalizeCard += (object sender, CancelEventArgs args) => args.Cancel = true;

        Assert.False(Badge.Produce(factory, card));
        Assert.Null(card.Mad);
    }

    [Fact]
    public void ReaderRefusesABlankBadgeAndClearsItsSerial()
    {
        BrideRoCard reader = Badge.Reader();
        Assert.True(reader.IsValidCard(Badge.Personalised()));

        // A blank badge is refused, and the serial kept from the previous good badge is cleared.
        Assert.False(reader.IsValidCard(Badge.Blank()));
        Assert.Null(reader.SerialNumber);
    }
}
