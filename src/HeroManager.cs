/*
 * Keeps heroes in a singleton table keyed by each hero's fixed-data serial. Null or duplicate adds
 * are ignored, and lookups or removals of unknown serials do nothing or return null.
 */
using System.Collections.Generic;

public class HeroManager : ClassSingleton<HeroManager>
{
	// key : hero_Srl, value : hero 객체
	Dictionary<long, Hero> _heroTable;

	public HeroManager()
	{
		_heroTable = new Dictionary<long, Hero>();
	}

	public List<Hero> HeroList
	{
		// Builds a new list on each call, so callers can reorder or shrink it without touching the
		// table, though the hero objects in it are shared.
		get{ return new List<Hero>(_heroTable.Values); }
	}

	public void AddHero(Hero hero)
	{
		if ( hero != null && !_heroTable.ContainsKey(hero.FixedData.Srl) )
		{
			_heroTable.Add(hero.FixedData.Srl, hero);
		}
	}

	public void RemoveHero(long srl)
	{
		if ( _heroTable.ContainsKey(srl) )
		{
			_heroTable.Remove(srl);
		}
	}

	public void RemoveHero(Hero hero)
	{
		if ( hero != null )
		{
			this.RemoveHero( hero.FixedData.Srl );
		}
	}

	public Hero GetHero(long srl)
	{
		Hero hero = null;

		if ( _heroTable.ContainsKey(srl) )
		{
			hero = _heroTable[srl];
		}

		return hero;
	}
}
