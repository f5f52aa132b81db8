/*
 * Declares a three-member enum; NONE is -1, so default(RewardTabBtnState) is LEVEL_UP, not NONE.
 */
using UnityEngine;

public enum RewardTabBtnState
{
    NONE = -1,
    LEVEL_UP,
    ITEM_REWARD,
}
