// Personalises an in-memory badge with the badge library, reads it, records a meal and reads it
// again. Usage: AccesCarte.Example <matricule> <nom> <prenom> [service ...]
using System.Drawing;
using AccesCarte;
using Dice.Card;
using Dice.Card.Mifare;

// Services after the first three arguments must all be integers; with exactly three arguments the
// range is empty, so All is true and the badge has no services.
if (args.Length < 3 || !args[3..].All(a => int.TryParse(a, out _)))
{
    Console.Error.WriteLine("Usage : AccesCarte.Example <matricule> <nom> <prenom> [service ...]");
    return 2;
}

// Sample keys of this example; a congress has its own.
byte[] keyA = [0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F];
byte[] publicKeyB = [0x6A, 0x7B, 0x8C, 0x9D, 0xAE, 0xBF];
byte[] privateKeyB = [0xCA, 0xDB, 0xEC, 0xFD, 0x0E, 0x1F];

BrideRoCardData data = new()
{
    Titre = "",
    Nom = args[1],
    Prenom = args[2],
    Societe = "",
    Ville = "",
    Pays = "FR",
    Langue = "fr",
    Matricule = args[0],
    DateFinValidite = DateTime.Today.AddDays(3),
    DureeValidite = 4,
    ServiceAutorises = [.. args[3..].Select(int.Parse)],
};

// Encoding is tried once here only to check the data, so a rejected value ends with exit code 1
// before any card is made.
try
{
    BrideRoCardMifareData.Encode(data);
}
catch (ArgumentOutOfRangeException exception)
{
    Console.Error.WriteLine(exception.Message);
    return 1;
}

InMemoryMifareCard card = new([0x04, 0x52, 0x9E, 0x3A]);
BrideRoCardFactory factory = new() { KeyA = keyA, PublicKeyB = publicKeyB, PrivateKeyB = privateKeyB, Data = data };
Bitmap recto = null, verso = null;
PersonalizeCardOptions options = new();
// The card is checked first; PersonalizeCard runs only if the factory accepts it.
if (!factory.IsValidCard(card) || !factory.PersonalizeCard(card, ref recto, ref verso, ref options))
{
    Console.Error.WriteLine("Personnalisation échouée");
    return 1;
}

// A separate reader with the same keys reads back what the factory wrote.
BrideRoCard reader = new() { KeyA = keyA, PublicKeyB = publicKeyB, PrivateKeyB = privateKeyB };
if (!reader.IsValidCard(card))
{
    Console.Error.WriteLine("Lecture échouée");
    return 1;
}
Console.WriteLine($"Badge {reader.SerialNumber} : {reader.Data}");

DateTime now = DateTime.Now;
// The seconds are dropped, so 12:34:56 is recorded as 12:34:00.
reader.Data.DateHeureDerniereConsommationRestaurant = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
reader.Data.CompteurConsomation++;
// Reading the card again after the write means the next line shows what the card now holds.
if (!reader.UpdateCard() || !reader.IsValidCard(card))
{
    Console.Error.WriteLine("Mise à jour échouée");
    return 1;
}
Console.WriteLine($"Après le repas : {reader.Data}");
Console.WriteLine(BrideRoCardMifareData.Encode(reader.Data).AppletString);
return 0;
