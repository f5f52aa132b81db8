/*
 * Client copy of the player's five hero decks, each a fixed list of ten hero serials where 0 marks
 * an empty slot, plus the selected deck index. Helpers search decks and compact them in place.
 * Setting the selected index, RemoveHeroInDeck and SendToServerCurrentDeck send packets to the
 * server, while Resort changes only the local list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModule;

public class DeckManager : ClassSingleton<DeckManager>
{
	#region Constructor
	/// <summary>
	/// Constructor.
	/// </summary>
	public DeckManager()
	{
		// Create deck
		_deckList = new List<List<long>>();
		
		// Slots are preallocated, so imports write by index and unused slots stay 0.
		for (int i = 0 ; i < 5 ; ++i )
		{
			List<long> list = new List<long>();
			
			for (int j = 0 ; j < 10 ; ++j )
			{
				list.Add(0);
			}
			
			_deckList.Add(list);
			
		}
	}
	#endregion
	
	#region Field
	private List<List<long>> _deckList = null;
	/// <summary>
	/// Stays -1 until assigned, and CurrentSelectDeck, Resort and SendToServerCurrentDeck index the
	/// deck list with it, so it must be set before those are used.
	/// </summary>
	private int _currentSelectDeckIndex = -1;
	#endregion
	
	#region Properties
	public int CurrentSelectDeckIndex
	{
		get
		{
			return _currentSelectDeckIndex;
		}
		set
		{
			_currentSelectDeckIndex = value;
			
			// The packet is sent on every assignment, even when the value is unchanged, and the
			// index goes out as one byte.
			OutPacket pktUpdate = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CurrentDeckNumUpdate);
			pktUpdate.Encode1( (byte)_currentSelectDeckIndex);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( pktUpdate );
		}
	}
	
	public List<long> CurrentSelectDeck
	{
		get
		{
			return _deckList[CurrentSelectDeckIndex];
		}
	}
	#endregion
	
	#region Public Method
	public List<long> GetDeck( int index )
	{
		List<long> deck = null;
		if ( index < _deckList.Count )
		{
			deck = _deckList[index];
		}
		
		return deck;
	}
	
	/// <summary>
	/// Moves the selected deck's nonzero serials to the front in their old order and zeroes the
	/// rest, e.g. [0,5,0,7] becomes [5,7,0,0].
	/// </summary>
	public void Resort()
	{
		List<long> currentDeck = _deckList[CurrentSelectDeckIndex];
		List<long> temp = new List<long>();
		
		for( int i = 0 ; i < currentDeck.Count ; ++i )
		{
			if( 0 != currentDeck[i] )
			{
				temp.Add( currentDeck[i] );
			}
			currentDeck[i] = 0;
		}
		
		for( int i = 0 ; i < temp.Count ; ++i )
		{
			currentDeck[i] = temp[i];
		}
	}
	
	/// <summary>
	/// Returns the first deck holding the serial, or -1; since zero slots are skipped, searching
	/// for 0 also gives -1.
	/// </summary>
	public int GetDeckNumBySrl( long nSrl )
	{
		for ( int i = 0 ; i < _deckList.Count ; ++i )
		{
			List<long> deck = _deckList[i];
			
			for( int j = 0 ; j < deck.Count ; ++j )
			{
				if( 0 != deck[j] )
				{
					if( deck[j] == nSrl )
					{
						return i;
					}
				}
			}
		}

		return -1;
	}
	
	/// <summary>
	/// Removes the serial from every deck, compacts each deck the same way Resort does, and puts
	/// the first hero of HeroManager.HeroList into slot 0 of any deck left empty; only decks that
	/// held the serial are sent to the server.
	/// </summary>
	public void RemoveHeroInDeck(long heroSrl)
	{
		List<int> removePacketList = new List<int>();
		long headSrl = ClassSingleton<HeroManager>.Instance.HeroList[0].FixedData.Srl;
		
		for ( int i = 0 ; i < _deckList.Count ; ++i )
		{
			List<long> deck = _deckList[i];
			List<long> temp = new List<long>();
			
			for( int j = 0 ; j < deck.Count ; ++j )
			{
				if( 0 != deck[j] )
				{
					if(	deck[j] != heroSrl )
					{
						temp.Add( deck[j] );
					}
					else
					{
						removePacketList.Add(i);
					}
				}
				deck[j] = 0;
			}
			
			for( int j = 0 ; j < temp.Count ; ++j )
			{
				deck[j] = temp[j];
			}
			if ( 0 == deck[0] )
			{
				deck[0] = headSrl;
			}
		}
		
		for ( int i = 0 ; i < removePacketList.Count ; ++i )
		{
			OutPacket pktUpdate = new OutPacket( PacketProtocol.ECLIENTINTER.CI_DeckUpdate );
			pktUpdate.Encode1((byte)removePacketList[i]);
			List<long> deck = _deckList[removePacketList[i]];
			for ( int j = 0 ; j < deck.Count ; ++j )
			{
				pktUpdate.Encode8( deck[j] );
			}
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(pktUpdate);
		}
	}
	
	public List<int> GetContainDeckIndexList( long heroSrl )
	{
		List<int> containDeckIndexList = new List<int>();
		for ( int i = 0 ; i < _deckList.Count ; ++i )
		{
			// Unlike GetDeckNumBySrl, empty slots are not skipped, so a serial of 0 matches every
			// deck with a free slot.
			if( true == _deckList[i].Contains( heroSrl ) )
			{
				containDeckIndexList.Add( i );
			}
		}
		return containDeckIndexList;
	}
	
	public void SendToServerCurrentDeck()
	{
		// Packet layout: the deck index as one byte, then each slot as an 8-byte serial.
		OutPacket pktUpdate = new OutPacket( PacketProtocol.ECLIENTINTER.CI_DeckUpdate );
		pktUpdate.Encode1((byte)CurrentSelectDeckIndex);
		List<long> deck = _deckList[CurrentSelectDeckIndex];
		for ( int i = 0 ; i < deck.Count ; ++i )
		{
			pktUpdate.Encode8( deck[i] );
		}
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(pktUpdate);
	}
	#endregion
}
