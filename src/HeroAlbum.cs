/*
 * Decodes a count-prefixed list of album entries, each an ID and a max-level count, into a
 * dictionary keyed by ID.
 */
using NetworkModule;
using System.Collections.Generic;

public class CHeroAlbum
{
	public int nID;
	public int nMaxLevelCount;

    public CHeroAlbum()
    {
    }

    public void DecodeFrom( InPacket iPacket )
	{
		nID = (int)iPacket.Decode4();
		nMaxLevelCount = (int)iPacket.Decode4();
    }
}

public class CHeroAlbumManager
{
    public Dictionary<int, CHeroAlbum> dictAlbum = new Dictionary<int, CHeroAlbum>();

    public CHeroAlbumManager()
    {
    }

    public void DecodeFrom( InPacket iPacket )
    {
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; i++)
        {
            CHeroAlbum pAlbum = new CHeroAlbum();
            pAlbum.DecodeFrom(iPacket);
            // Entries are added without clearing first, so a repeated ID makes Add throw.
            dictAlbum.Add(pAlbum.nID, pAlbum);
        }
    }
}
