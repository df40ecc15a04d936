// Stand-in for a PC/SC card reader, which is a device: its one slot holds a blank card made by its
// provider until the card is disconnected, which takes it away. The next wait reports that the
// card has gone; the one after brings a new blank card. Only an installed reader sees cards.
namespace Dice.Card.PcSc;

public class PcScCardReader : ICardReader
{
    /// <summary>The stand-in's one reader.</summary>
    public static string[] InstalledReaders => ["ASK LoGO 0 (stand-in)"];

    private readonly string _readerName;
    private readonly PcScCardProvider[] _providers;
    private ICard? _card;
    private bool _removed;

    public PcScCardReader(string readerName, PcScCardProvider[] providers)
    {
        _readerName = readerName;
        _providers = providers;
        Insert();
    }

    public ICardValidator? CardValidator { get; set; }

    public bool CardPresent => _card != null;

    public ICard? Card => _card;

    public bool WaitStatusChange(int milliseconds)
    {
        if (_removed)
        {
            _removed = false;
            return true;
        }
        if (_card == null && Insert())
        {
            return true;
        }
        Thread.Sleep(milliseconds);
        return false;
    }

    private bool Insert()
    {
        if (!InstalledReaders.Contains(_readerName) || _providers.Length == 0)
        {
            return false;
        }
        ICard? card = null;
        card = _providers[0].NewCard(() =>
        {
            if (_card == card)
            {
                _card = null;
                _removed = true;
            }
        });
        _card = card;
        return true;
    }
}
