namespace Constant
{
	/// <summary>
	/// Damage effect ids: the TYPE column of the attackType table, keys of
	/// SkillEffectManager.SkillDamageAdd.
	/// </summary>
	public enum SKILL_TYPE
	{
		ST_HEAL			= COMBAT_ATTACK_TYPE.CAT_HEAL,
		ST_HEAL_ASSIST	= 8,	// attackType row 8 is what UnitController.SetHeal plays for a heal with no skill id
	}
}
