/*
 * Fills one new-hero card from a Hero. The portrait and skill icon are loaded through
 * AssetController, rank and class sprites are named from their enum values, and the soldier type
 * is shown with a current/max count such as 30/50.
 */
using UnityEngine;

public class NewHeroContainer : MonoBehaviour
{
	[SerializeField] private UITexture					_portraitTexture			= null;
	
	[SerializeField] private UISprite					_rankSprite					= null;
	[SerializeField] private UISprite					_classSprite				= null;
	
	[SerializeField] private UISprite					_soldierTypeSprite			= null;
	[SerializeField] private UILabel					_soldierCountLabel			= null;
	
	[SerializeField] private UITexture					_skillIconTexture			= null;

	public void SetData(Hero hero)
	{
		this._portraitTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", hero.FixedData.MiniPortraitFile, false);

		this._rankSprite.spriteName			= Constants.EnumToString(hero.LiquidData.Rank);
		this._classSprite.spriteName		= Constants.EnumToString(hero.FixedData.JobClass);

		this._soldierTypeSprite.spriteName	= Constants.EnumToString(hero.Soldier.FixedData.SoldierType);
		this._soldierCountLabel.text		= string.Format("{0}/{1}", hero.Soldier.LiquidData.CurrentCount, hero.Soldier.LiquidData.MaxCount);

		this._skillIconTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SkillIcon", hero.FixedData.SkillIconName, false);

		// The soldier sprite is tinted with the shared soldier-type color on every call.
		this._soldierTypeSprite.color		= Constants.SOLDIER_TYPE_COLOR;
	}
}
