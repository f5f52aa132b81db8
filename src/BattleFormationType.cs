/// <summary>
/// No member is zero, so a default-initialized value matches no formation.
/// </summary>
public enum BattleFormationType
{
	F_1_4 = 1,
	F_2_3 = 2,
	F_3_2 = 3,
	F_4_1 = 4,
	F_1_4_E = 5,
	F_2_3_E = 6,
	F_3_2_E = 7,
	F_4_1_E = 8,
	SIEGE = 100, // 공성전에서 사용하는 가상의 팀. 클라이언트에서만 사용함.
	ADV_MELEE = 200,
	ADV_MELEE_E = 201
}
