/*
 * Shows a selected hero's class icon, its level as "Lv. N" and its name, adding " +N" after the
 * name only when the enchant count is nonzero.
 */
using UnityEngine;

public class HeroMixEnchantHeroNameTagContainer : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel =null;

	[SerializeField]
	private UISprite _classIconSprite =null;

	[SerializeField]
	private UILabel _levelLabel =null;

	public void SetData(Hero hero)
	{
		_classIconSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(hero.FixedData.JobClass);
		_levelLabel.text = string.Format("Lv. {0}", hero.LiquidData.Level);

		if (hero.LiquidData.EnchantCount != 0)
		{
			_nameLabel.text = string.Format("{0} +{1}", hero.FixedData.Name, hero.LiquidData.EnchantCount);
		}
		else
			_nameLabel.text = hero.FixedData.Name;
	}
}
