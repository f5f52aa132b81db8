namespace Constant
{
	/// <summary>
	/// Parameters of a battle dialog; CDialogManager reads MAX of them, 4 bytes each. Two, like the
	/// title parameters of BattleInfo.
	/// </summary>
	public enum BATTLE_DIALOG_PARAM
	{
		PARAM_1	= 0,
		PARAM_2,

		MAX,
	}
}
