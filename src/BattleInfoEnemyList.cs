/// <summary>
/// List of the enemy heroes on the battle setup screen, filled with SetData.
/// </summary>
public class BattleInfoEnemyList : MelmevoList<CHero> {
}
