/*
 * Decodes a count-prefixed list of item album IDs into a dictionary keyed by ID; a repeated ID, in
 * the same or a later decode, makes Add throw.
 */
using NetworkModule;
using System.Collections.Generic;

public class CItemAlbum
{
	public int nID;

	public CItemAlbum()
	{
	}

	public void DecodeFrom( InPacket iPacket )
	{
		nID = (int)iPacket.Decode4();
	}
}

public class CItemAlbumManager
{
	public Dictionary<int, CItemAlbum> dictAlbum = new Dictionary<int, CItemAlbum>();

	public CItemAlbumManager()
	{
	}

	public void DecodeFrom( InPacket iPacket )
	{
		int nCount = (int)iPacket.Decode4();
		for( int i = 0; i < nCount; i++ )
		{
			CItemAlbum pAlbum = new CItemAlbum();
			pAlbum.DecodeFrom( iPacket );
			dictAlbum.Add( pAlbum.nID, pAlbum );
		}
	}
}
