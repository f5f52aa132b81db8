/*
 * Draws one hero row for choosing a hero to train. It shows the portrait, rank, class, soldier
 * type and count, level, the decks that hold the hero, and whether the hero is already training.
 * All drawing happens in ImportData, and a null hero draws nothing, so the row keeps whatever it
 * showed before.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainningHeroListItem : MelmevoListItem<Hero> 
{
	[SerializeField]
	private UITexture _portraitTexture;
	[SerializeField]
	private UISprite _rankSprite;
	[SerializeField]
	private UISprite _classSprite;
	[SerializeField]
	private UISprite _soldierTypeSprite;
	[SerializeField]
	private UILabel _soldierCountLabel;
	[SerializeField]
	private UILabel _levelLabel;
	[SerializeField]
	private List<UISprite> _flagSpriteList;
	[SerializeField]
	private UILabel _flagNumberLabel;
	[SerializeField]
	private GameObject _trainingMark;

	#region Public Property
	/// <summary>
	/// Returns the imported hero, which is null when null was imported.
	/// </summary>
	public Hero Hero { get { return _data; } }
	#endregion

	#region 오버라이드 함수
	public override void ImportData(int index, Hero data)
	{
		base.ImportData(index, data);

		//UI 갱신
		if(_data != null)
		{
			_portraitTexture.mainTexture = (Texture2D)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _data.FixedData.MiniPortraitFile);
			
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_data.LiquidData.Rank);
			_classSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(_data.FixedData.JobClass);
			
			_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_data.Soldier.FixedData.SoldierType);
			_soldierCountLabel.text = string.Format("{0}/{1}", _data.Soldier.LiquidData.CurrentCount, _data.Soldier.LiquidData.MaxCount);
			
			_levelLabel.text = _data.LiquidData.Level.ToString();

			_soldierTypeSprite.color = Constants.SOLDIER_TYPE_COLOR;

			List<int> list = ClassSingleton<DeckManager>.Instance.GetContainDeckIndexList(_data.FixedData.Srl);
			
			// One flag is shown per deck that holds the hero and the rest are hidden; for example,
			// 2 decks with 3 flags shows the first two.
			for(int i = 0 ; i < _flagSpriteList.Count ; i++)
			{
				//현재 영웅이 속한 부대인 경우
				if(i < list.Count)
				{
					NGUITools.SetActive(_flagSpriteList[i].gameObject, true);
				}
				//현재 영웅이 안  속한 경우
				else
				{
					NGUITools.SetActive(_flagSpriteList[i].gameObject, false);
				}
			}

			// Only the first deck index is shown, plus one, so index 0 reads as 1. With no deck,
			// the label keeps its previous text.
			if(list.Count != 0)
				_flagNumberLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.ARMY_NUMBER), (list[0] +1));

			//영웅이 훈련 중 인지 표시하기
			if(GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(_data.FixedData.Srl))
				NGUITools.SetActive(_trainingMark, true);
			else
				NGUITools.SetActive(_trainingMark, false);

		}
	}
	#endregion
}
