/*
 * Shows one consumable in the item picker with its develop level and how many copies are left
 * after slots are filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleItemListItem : MelmevoListItem<ConsumeItem> {
    [SerializeField]
    private UILabel _nameLabel;
    [SerializeField]
    private UITexture _itemIconTexture;
    [SerializeField]
    private UILabel _countLabel;

    private List<long> _selectItemSrlList;

    public ConsumeItem Item {
        get { return _data; }
    }

    public override void ImportData(int index, ConsumeItem data) {
        base.ImportData(index, data);
        if (_data != null) {
            if (_selectItemSrlList == null) {
                // Fetched once from the parent BattleItemList, which must exist; it is the
                // window's own serial list.
                _selectItemSrlList = this.transform.parent.GetComponent<BattleItemList>().SelectItemSrlList;
            }
            int level = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[_data.FixedData.ID];
            // A level of 0 or below shows the bare name; level 2 gives "Name +2".
            if (level <= 0) {
                _nameLabel.text = _data.FixedData.Name;
            } else {
                _nameLabel.text = string.Format("{0} +{1}", _data.FixedData.Name, level);
            }
            _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", _data.FixedData.ItemIconName);

            // A copy already placed in a slot is subtracted. Below two remaining, NGUI color tags
            // draw the number in red, so a count of 2 that is selected shows 1/2 in red.
            int temp = _data.LiquidData.Count;
            if (_selectItemSrlList.Contains(_data.FixedData.Srl)) {
                temp--;
            }
            if (temp < 2) {
                _countLabel.text = string.Format("[ff0000]{0}[ffffff]/2", temp);
            } else {
                _countLabel.text = string.Format("{0}/2", temp);
            }
        }
    }
}
