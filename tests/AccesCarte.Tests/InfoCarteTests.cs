/*
 * Checks that GetvaleursCarte merges the card data from Badge.Data() with the labels set on an
 * InfoCarte into one dictionary keyed by layout field name.
 */
using AccesImpDoc.Models;

namespace AccesCarte.Tests;

public class InfoCarteTests
{
    [Fact]
    public void GetvaleursCarteGivesTheLayoutValuesFromTheCardDataAndTheInfos()
    {
        // Nom and both validity dates are not set here, so their expected values can only come
        // from the card data.
        InfoCarte info = new()
        {
            Data = Badge.Data(),
            NomPays = "France",
            LibelleCategorie = "Exposant",
            LibelleForfait = "Forfait 3 jours",
            LibelleImpressionForfait = "3 JOURS",
            Champ1 = "2026-12-14",
            Champ2 = "salle B",
            Barcode = "QR-42",
        };

        Dictionary<string, object> valeurs = info.GetvaleursCarte(null);

        Assert.Equal("Lefèvre", valeurs["Nom"]);
        Assert.Equal("France", valeurs["Pays"]);
        Assert.Equal("Exposant", valeurs["Categorie"]);
        Assert.Equal("Forfait 3 jours", valeurs["LibelleForfait"]);
        Assert.Equal("3 JOURS", valeurs["LibelleImpressionForfait"]);
        // Champ1 goes in as the text 2026-12-14 and must come back as a DateTime, not a string.
        Assert.Equal(new DateTime(2026, 12, 14), valeurs["Champ1"]);
        Assert.Equal("salle B", valeurs["Champ2"]);
        Assert.Equal(new DateTime(2026, 12, 28), valeurs["DateDebutVal"]);
        Assert.Equal(new DateTime(2026, 12, 31), valeurs["DateFinVal"]);
        Assert.Equal("QR-42", valeurs["CodeABarresAvecDroits"]);
        // With null passed, no Photo or Picto1 entry may appear.
        Assert.DoesNotContain("Photo", valeurs.Keys);
        Assert.DoesNotContain("Picto1", valeurs.Keys);
    }
}
