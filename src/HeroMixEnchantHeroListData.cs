/*
 * One entry of the enchant hero list: a hero and a check flag, starting as null and false.
 */
using UnityEngine;

public class HeroMixEnchantHeroListData
{
    public HeroMixEnchantHeroListData()
    {
        Hero = null;
        IsCheck = false;
    }

    public Hero Hero { get; set; }     // 영웅 정보
    public bool IsCheck { get; set; }  // 체크 여부
}
