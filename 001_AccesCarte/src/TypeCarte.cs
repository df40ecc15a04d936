/*
 * Lists card and ticket kinds with fixed numeric codes.
 */
namespace AccesCarte;

public enum TypeCarte
{
    NonSupporte    = -1,
    Mifare1K       = 2,
    CodeABarres    = 5,
    CodeABarresAvecDroits = 6,
    MifareUltraLight = 9,
    Nfc = 10,
    Papier = 20,
    PapierFixe = 21,
}
