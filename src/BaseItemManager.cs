/*
 * Keeps a table of default equipment item IDs per job class, gender ("M" or "F") and equip slot,
 * and turns a table entry into an Item. The constructor creates empty "M" and "F" slot tables for
 * each class. ImportItem fills them. ExportItem reads an entry back and builds the Item from the
 * "item" CSV. A slot must be imported before it is exported, or the dictionary lookup in
 * ExportItem throws.
 */
using System.Collections.Generic;

public class BaseItemManager : ClassSingleton<BaseItemManager>{
    public BaseItemManager(){
        _itemTable = new Dictionary<Constant.JOB_CLASS, Dictionary<string, Dictionary<Constant.EQUIP_SLOT, int>>>();

        // The upper bound is exclusive, so JC_MAX itself gets no table.
        for( int jobIndex=(int)Constant.JOB_CLASS.JC_WARRIOR; jobIndex<(int)Constant.JOB_CLASS.JC_MAX; ++jobIndex ){
            Dictionary<string, Dictionary<Constant.EQUIP_SLOT, int>> temp = new Dictionary<string, Dictionary<Constant.EQUIP_SLOT, int>>();

            Dictionary<Constant.EQUIP_SLOT, int> maleTemp = new Dictionary<Constant.EQUIP_SLOT, int>();
            temp.Add( "M", maleTemp );

            Dictionary<Constant.EQUIP_SLOT, int> femaleTemp = new Dictionary<Constant.EQUIP_SLOT, int>();
            temp.Add( "F", femaleTemp );

            _itemTable.Add( (Constant.JOB_CLASS)jobIndex, temp );
        }
    }

    public void ImportItem(Constant.JOB_CLASS jobClass, string gender, Constant.EQUIP_SLOT slot, int itemID){
        // Dictionary.Add throws if this slot is already set for the class and gender. Any gender
        // other than "M" or "F" throws KeyNotFoundException.
        _itemTable[ jobClass ][ gender ].Add( slot, itemID );
    }

    public Item ExportItem(Constant.JOB_CLASS jobClass, string gender, Constant.EQUIP_SLOT slot){
        Item item = null;
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");

        // An ID of -1 means the slot has no default item, and the method returns null.
        if (_itemTable[jobClass][gender][slot] != -1) {
            CInventoryItem itemServerData = new CInventoryItem();
            item = new Item();

            // The item is built with serial -1 and a count of 1.
            itemServerData.Srl = -1;
            itemServerData.ID = _itemTable[ jobClass ][ gender ][ slot ];
            itemServerData.Count = 1;
            // Stats go in the order HP, ATK, DEF, DEX at indexes 0 to 3, each narrowed from int to
            // short.
            itemServerData.nrgStat[0] = (short)itemCSVData.GetIntValue(itemServerData.ID, "HP");
            itemServerData.nrgStat[1] = (short)itemCSVData.GetIntValue(itemServerData.ID, "ATK");
            itemServerData.nrgStat[2] = (short)itemCSVData.GetIntValue(itemServerData.ID, "DEF");
            itemServerData.nrgStat[3] = (short)itemCSVData.GetIntValue(itemServerData.ID, "DEX");

            item.ImportServerData(itemServerData);
        }
        return item;
    }


    private Dictionary<Constant.JOB_CLASS, Dictionary<string, Dictionary<Constant.EQUIP_SLOT, int>>> _itemTable;
}
