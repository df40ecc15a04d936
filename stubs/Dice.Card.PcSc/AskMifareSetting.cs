// Stand-in for the Mifare setting of the ASK readers (a device's setting): off until it is set,
// for as long as the program runs.
namespace Dice.Card.PcSc;

public static class AskRdr4x7MifareCard
{
    private static bool _mifare;

    public static bool CheckMifareSetting() => _mifare;

    public static bool SetMifareSetting() => _mifare = true;
}

public static class AskLoGOMifareCard
{
    private static bool _mifare;

    public static bool CheckMifareSetting() => _mifare;

    public static bool SetMifareSetting() => _mifare = true;
}
