/// <summary>
/// The hero just gained, for the GET_HERO window. btIsGem 1 marks a gem summon, shown with its rank
/// sprite and remaining count; btOpenBattleHistory 1 marks a hero from a mail gift.
/// </summary>
public class GetHeroWindowParam : UIParam
{
	public long Srl;
	public byte btIsGem = 0;
	public string strRankSpriteName;
	public byte btRemainCount = 0;
	public byte btOpenBattleHistory = 0;
}
