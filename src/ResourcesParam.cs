/*
 * Carries current and maximum food, gold and mana into BuildingWindow.Open, which reads those
 * three pairs, and every value starts at zero. Gem is set to zero here, but Open takes gems from
 * LordManager instead.
 */
using UnityEngine;

public class ResourcesParam : UIParam {
    public ResourcesParam() {
        this.Food = 0;
        this.MaxFood = 0;
        this.Gold = 0;
        this.MaxGold = 0;
        this.Mana = 0;
        this.MaxMana = 0;
        this.Gem = 0;
    }

    public long Food
    {
        get;
        set;
    }

    public long MaxFood
    {
        get;
        set;
    }

    public long Gold
    {
        get;
        set;
    }

    public long MaxGold
    {
        get;
        set;
    }

    public long Mana
    {
        get;
        set;
    }

    public long MaxMana
    {
        get;
        set;
    }

    public long Gem
    {
        get;
        set;
    }
}
