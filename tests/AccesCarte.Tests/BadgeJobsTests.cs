/*
 * Tests whole badge jobs against an in-memory card: personalise and read back, recycle (approved
 * or cancelled), clear, personalise then recycle, partial and full updates, and the reader's retry
 * mode. Each test ends by checking the card itself, either through its MAD or through a fresh
 * BrideRoCard. A fresh reader has to pass IsValidCard before its Data is used. The last test
 * checks that the applet string decodes to the same data.
 */
using AccesCarte;
using Dice.Card;
using Dice.Card.Mifare;

namespace AccesCarte.Tests;

public class BadgeJobsTests
{
    [Fact]
    public void PersonalisedBadgeReadsBackWhatWasWritten()
    {
        InMemoryMifareCard card = Badge.Blank();
        BrideRoCardFactory factory = Badge.Factory(Badge.Data());

        Assert.True(Badge.Produce(factory, card));
        // The card is reported as Mifare Classic because InMemoryMifareCard implements
        // IMifareCard.
        Assert.Equal(SerialNumberCardFactory.CardType.MifareClassic, factory.Type);
        Assert.Equal(card.SerialNumber, factory.SerialNumber);

        BrideRoCard reader = Badge.Reader();
        Assert.True(reader.IsValidCard(card));
        // A fresh Badge.Data() compares equal to the data read back, so BrideRoCardData equality
        // is checked by value.
        Assert.Equal(Badge.Data(), reader.Data);
        Assert.Equal("Lefèvre", reader.Data.Nom);
        Assert.Equal("B12", reader.Data.StandExposant);
        Assert.Contains(575, reader.Data.ServiceAutorises);
        Assert.Equal("04A13F5C", reader.SerialNumber);
        Assert.Same(card, reader.Card);
    }

    [Fact]
    public void RecycleApprovedLeavesABlankBadgeThatCanBePersonalisedAgain()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCardFactory recycler = Badge.Factory();
        // With Personalize off and Recycle on, the factory only recycles. The handler counts how
        // many times OnRecycle is raised.
        recycler.Personalize = false;
        recycler.Recycle = true;
        int asked = 0;
        recycler.OnRecycle += (sender, args) => asked++;

        Assert.True(Badge.Produce(recycler, card));
        Assert.Equal(1, asked);
        // A recycled badge has no MAD, and that is what lets the next factory accept it and write
        // it again.
        Assert.Null(card.Mad);
        Assert.True(Badge.Produce(Badge.Factory(Badge.Data()), card));
        Assert.True(Badge.Reader().IsValidCard(card));
    }

    [Fact]
    public void RecycleCancelledFailsAndKeepsTheBadge()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCardFactory recycler = Badge.Factory();
        recycler.Personalize = false;
        recycler.Recycle = true;
        // Setting Cancel in OnRecycle makes production fail, and the badge stays readable.
        recycler.OnRecycle += (sender, args) => args.Cancel = true;

        Assert.False(Badge.Produce(recycler, card));
        Assert.True(Badge.Reader().IsValidCard(card));
    }

    [Fact]
    public void ClearEmptiesEverySector()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCardFactory clearer = Badge.Factory();
        clearer.Personalize = false;
        clearer.Clear = true;

        Assert.True(Badge.Produce(clearer, card));
        Assert.Null(card.Mad);
        // After Clear, every sector, sector 0 included, opens with the transport key A in slot 0.
        // Block 0 of sector 0 is skipped because it holds the serial number.
        card.LoadKey(0, TransportKeys.KeyA);
        for (byte sector = 0; sector < 16; sector++)
        {
            Assert.True(card.Authenticate(sector, 0, MifareKey.KeyA));
            for (byte block = (byte)(sector == 0 ? 1 : 0); block < 3; block++)
            {
                Assert.All(card.ReadBlock(sector, block), b => Assert.Equal(0, b));
            }
        }
    }

    [Fact]
    public void PrePersoWritesThenRecyclesTheBadge()
    {
        InMemoryMifareCard card = Badge.Blank();
        BrideRoCardFactory factory = Badge.Factory(Badge.Data());
        // The badge is written and then recycled in the same production, so it ends with no MAD.
        factory.RecycleAfterPersonalize = true;

        Assert.True(Badge.Produce(factory, card));
        Assert.Null(card.Mad);
    }

    [Fact]
    public void UpdateCardRewritesTheMealData()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCard reader = Badge.Reader();
        Assert.True(reader.IsValidCard(card));

        DateTime meal = new(2026, 12, 13, 12, 45, 0);
        reader.Data.DateHeureDerniereConsommationRestaurant = meal;
        reader.Data.CompteurConsomation = 2;
        reader.Data.EtatObjets[5] = true;
        // With no arguments, UpdateCard writes back the changes made to reader.Data: the meal
        // time, the counter and object state 5.
        Assert.True(reader.UpdateCard());

        // A second reader reads the card afresh, so the check does not rest on the first reader's
        // copy of the data.
        BrideRoCard again = Badge.Reader();
        Assert.True(again.IsValidCard(card));
        Assert.Equal(meal, again.Data.DateHeureDerniereConsommationRestaurant);
        Assert.Equal(2, again.Data.CompteurConsomation);
        Assert.True(again.Data.EtatObjets[5]);
        Assert.Equal("Lefèvre", again.Data.Nom);
    }

    [Fact]
    public void FullUpdateAddsTheSector4F01WhenTheNewServicesNeedIt()
    {
        BrideRoCardData first = Badge.Data();
        first.ServiceAutorises = [3];
        InMemoryMifareCard card = Badge.Personalised(first);
        // With only service 3, the badge gets no 0x4F01 sector, so FindSectorById returns 0.
        Assert.Equal(0, card.FindSectorById(0x4F01));
        BrideRoCard reader = Badge.Reader();
        Assert.True(reader.IsValidCard(card));

        BrideRoCardData changed = Badge.Data();
        changed.Nom = "Durand-Lefèvre";
        changed.ServiceAutorises = [3, 250, 574];
        // Passing true asks for a full update. It must add a 0x4F01 sector for services 250 and
        // 574 and rewrite the holder name.
        Assert.True(reader.UpdateCard(changed, true));

        Assert.NotEqual(0, card.FindSectorById(0x4F01));
        BrideRoCard again = Badge.Reader();
        Assert.True(again.IsValidCard(card));
        Assert.Equal(changed, again.Data);
    }

    [Fact]
    public void RetryAcceptsTheSameBadgeWithoutReadingAndDropsItForAnother()
    {
        InMemoryMifareCard card = Badge.Personalised();
        BrideRoCard reader = Badge.Reader();
        Assert.True(reader.IsValidCard(card));
        reader.Data.CompteurConsomation = 9;
        // With WaitForRetryUpdate set, the same card is accepted without being read again, so the
        // counter of 9 set in memory survives.
        reader.WaitForRetryUpdate = true;

        Assert.True(reader.IsValidCard(card));
        Assert.Equal(9, reader.Data.CompteurConsomation);

        InMemoryMifareCard other = Badge.Blank(0x77);
        Assert.True(Badge.Produce(Badge.Factory(Badge.Data()), other));
        // A card with another serial is read in full: the flag is cleared and the counter comes
        // back as 0.
        Assert.True(reader.IsValidCard(other));
        Assert.False(reader.WaitForRetryUpdate);
        Assert.Equal(0, reader.Data.CompteurConsomation);
        Assert.Equal("04A13F77", reader.SerialNumber);
    }

    [Fact]
    public void AppletStringDecodesToTheSameData()
    {
        BrideRoCardData data = Badge.Data();
        data.DateHeureDerniereConsommationRestaurant = new DateTime(2027, 1, 2, 8, 5, 0);
        data.CompteurConsomation = 15;

        // The applet string starts with the 0x0004 sector and includes a 0x4F01 one. Decode with
        // false turns it back into equal data.
        string applet = BrideRoCardMifareData.Encode(data).AppletString;

        Assert.StartsWith("mifare;0004:", applet);
        Assert.Contains(";4F01:", applet);
        Assert.Equal(data, BrideRoCardMifareData.Decode(applet, false));
    }
}
