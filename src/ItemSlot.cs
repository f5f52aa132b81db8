/// <summary>
/// Pairs a usable class and slot type with an Item; JC_MAX, ES_MAX and null are the defaults before
/// assignment.
/// </summary>
public class ItemSlot{
    public ItemSlot(){
        this.UsableClass = Constant.JOB_CLASS.JC_MAX;
        this.SlotType = Constant.EQUIP_SLOT.ES_MAX;
        this.Item = null;
    }
    public Constant.JOB_CLASS UsableClass { get; set; }
    public Constant.EQUIP_SLOT SlotType { get; set; }
    public Item Item { get; set; }
}
