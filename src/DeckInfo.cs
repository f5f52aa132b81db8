/*
 * CDeckManager decodes five decks in a row, each a deck number byte followed by ten hero serials.
 * UpdateData later copies a changed deck's serials into the stored deck picked by that deck's
 * DeckNum.
 */
using NetworkModule;

public class CDeck
{
    public byte DeckNum
    {
        get;
        set;
    }

    public long[] nrgHeroSrl = new long[10];

    public CDeck()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		DeckNum = iPacket.Decode1();
		for (int i = 0; i < 10; i++)
		{
			this.nrgHeroSrl[i] = (long)iPacket.Decode8();
		}
	}

	public void UpdateData( CDeck pDeck )
	{
		for (int i = 0; i < 10; i++)
		{
			this.nrgHeroSrl[i] = pDeck.nrgHeroSrl[i];
		}
	}
}

public class CDeckManager
{
	public CDeck[] rgDeck = new CDeck[5];

    public CDeckManager()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		for (int i = 0; i < 5; i++)
		{
			this.rgDeck[i] = new CDeck();
			this.rgDeck[i].Decodefrom(iPacket);
		}
	}

	public void UpdateData( CDeck pDeck )
	{
		// DeckNum is used directly as an array index, so it must be 0 to 4, and Decodefrom must
		// have filled rgDeck first.
		this.rgDeck[(int)pDeck.DeckNum].UpdateData(pDeck);
	}
}
