/// <summary>
/// Turns the selectable highlight on or off for each child that has a BattleInfoHeroListItem, and
/// skips any child without one.
/// </summary>
public class BattleInfoHeroList : MelmevoList<Hero> {

    public void ToggleSelectable(bool flag) {
        for (int i = 0; i < mChildren.Count; ++i) {
            BattleInfoHeroListItem item = mChildren[i].gameObject.GetComponent<BattleInfoHeroListItem>();
            if (item != null) {
                item.ToggleSelectable(flag);
            }
        }
    }
}
