/*
 * Tags a clickable direction arrow in the scene with its wall direction.
 */
using UnityEngine;

public class DirectionFormationButton : MonoBehaviour
{

    public BattleInfoPvPTerritory.Walldir dir = BattleInfoPvPTerritory.Walldir.eDir1;
}
