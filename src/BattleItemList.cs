/*
 * Item picker list that carries the serials of slots already filled.
 */
using System.Collections.Generic;

public class BattleItemList : MelmevoList<ConsumeItem> {
    public List<long> SelectItemSrlList { get; set; }
}
