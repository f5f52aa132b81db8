/*
 * Finds the child row whose HeroMixEnchantHeroListItem holds the given data object, or returns
 * null if no row does.
 */
using UnityEngine;

public class HeroMixEnchantHeroList : MelmevoList<HeroMixEnchantHeroListData>
{
    public HeroMixEnchantHeroListItem FindItem(HeroMixEnchantHeroListData itemData)
    {
        HeroMixEnchantHeroListItem item = null;
        // Both sides are cast to object, so the match is by reference rather than by any
        // overloaded equality.
        Transform itemObj = mChildren.Find(obj => (object)obj.GetComponent<HeroMixEnchantHeroListItem>().Data == (object)itemData);
        if (itemObj != null)
        {
            item = itemObj.GetComponent<HeroMixEnchantHeroListItem>();
        }

        return item;
    }

}
