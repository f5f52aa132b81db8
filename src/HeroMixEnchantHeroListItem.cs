/*
 * Fills one row of the mix screen's hero list from a HeroMixEnchantHeroListData: portrait, rank,
 * class, soldier type and count, level, enchant count and a training mark. The training mark, set
 * in ImportData, also controls the check mark, so a hero in training never shows as checked.
 */
using UnityEngine;

public class HeroMixEnchantHeroListItem : MelmevoListItem<HeroMixEnchantHeroListData> 
{
	[SerializeField]
	private UITexture _portraitTexture =null;

	[SerializeField]
	private UISprite _rankSprite =null;

	[SerializeField]
	private UISprite _classSprite =null;

	[SerializeField]
	private UISprite _soldierTypeSprite =null;

	[SerializeField]
	private UILabel _soldierCountLabel =null;

	[SerializeField]
	private UILabel _levelLabel =null;

	[SerializeField]
	private GameObject _checkMark =null;

	[SerializeField]
	private UILabel _enchantCountLabel =null;

	[SerializeField]
	private GameObject _trainingMark =null;

	public HeroMixEnchantHeroListData Data { get { return _data; } }

	/// <summary>
	/// Reads the mark's active state, so it describes this row's hero only after ImportData has
	/// run.
	/// </summary>
	public bool IsTraining { get { return _trainingMark.activeSelf; } }

	public override void ImportData (int index, HeroMixEnchantHeroListData data)
	{
		base.ImportData (index, data);

		if (_data != null)
		{
			_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _data.Hero.FixedData.MiniPortraitFile, false);
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.Hero.LiquidData.Rank);
			_classSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(_data.Hero.FixedData.JobClass);
			_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_data.Hero.Soldier.FixedData.SoldierType);
			_soldierCountLabel.text = string.Format("{0}/{1}", _data.Hero.Soldier.LiquidData.CurrentCount, _data.Hero.Soldier.LiquidData.MaxCount);
			_levelLabel.text = _data.Hero.LiquidData.Level.ToString();

			// A count of 0 shows no label. Counts 1 to 5 use ENCHANT_COLOR, and a count such as +6
			// switches to OVER_ENCHANT_COLOR.
			if (_data.Hero.LiquidData.EnchantCount != 0)
			{
				_enchantCountLabel.text = string.Format("+{0}", _data.Hero.LiquidData.EnchantCount);
				if (_data.Hero.LiquidData.EnchantCount <= 5)
					_enchantCountLabel.color = Constants.ENCHANT_COLOR;
				else
					_enchantCountLabel.color = Constants.OVER_ENCHANT_COLOR;
			}
			else
				_enchantCountLabel.text = string.Empty;

			// The hero counts as training when its Srl is a key in the training manager's
			// dictionary.
			if (GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(_data.Hero.FixedData.Srl) == true)
				NGUITools.SetActive(_trainingMark, true);
			else
				NGUITools.SetActive(_trainingMark, false);

			SetCheckMark();
		}
	}

	/// <summary>
	/// For a training row the flag is ignored and IsCheck is left unchanged, so the check mark
	/// stays hidden.
	/// </summary>
	public void SetCheckMark(bool flag)
	{
		if (!_trainingMark.activeSelf)
		{
			_data.IsCheck = flag;
			SetCheckMark();
		}
		else 
			NGUITools.SetActive(_checkMark, false);
	}

	/// <summary>
	/// Mirrors the stored IsCheck flag, so a row rebuilt by ImportData keeps its earlier selection.
	/// </summary>
	private void SetCheckMark()
	{
		if (!_trainingMark.activeSelf)
			NGUITools.SetActive(_checkMark, _data.IsCheck);
		else
			NGUITools.SetActive(_checkMark, false);
	}
}
