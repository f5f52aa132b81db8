/*
 * Declares delegate types with void or single-argument signatures and three enums: a long
 * FeatureButton list and two-member tab enums, TabType and ForgeTabType, both starting at 0.
 */
using UnityEngine;

public delegate void ToggleSelectable(bool flag);
public delegate void StopAutoScroll();

public delegate void SetUI();

/// <summary>
/// Members take implicit values from 0 (_InfoButton) to 30 (_ChargeShieldButton), so inserting or
/// reordering a member renumbers every later button.
/// </summary>
public enum FeatureButton
{
	_InfoButton,
	_UpgradeButton,
	_HarvestButton,
	_RemoveButton,
	_ArmyEditButton,
	_RecruitButton,
	_RecruitSoldierButton,
	_PosionCraftButton,
	_CraftWeaponButton,
	_CraftArmorButton,
	_CraftSundryButton,
	_CraftSiegeWeaponButton,
	_CraftScrollButton,
	_BoostStructure,
	_BoostItemMake,
	_CancelBuilding,
	_ResearchButton,
	_TrainingHeroButton,
	_ReinforceHeroButton,
	_CompositeHeroButton,
	_TranscendHeroButton,
	_ReinforceEquipButton,
	_CompositeEquipButton,
	_TranscendEquipButton,
	_RuneEquipButton,
	_BlueprintAssembleButton,
	_SellBuildingButton,
	_OpenBoxButton,
	_ReloadTrapButton,
	_ReloadAllTrapButton,
	_ChargeShieldButton,
}

public enum TabType
{
	Produce,
    Sell,
}


public enum ForgeTabType
{
    BUY,
    SELL,
}
