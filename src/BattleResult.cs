/*
 * Drives the end-of-battle results panel. Awake caches the child widgets by their hierarchy path.
 * SetResult then switches between victory and defeat visuals, lays out the reward columns for the
 * given ResultType, fills the labels and arms the star reveal, and SetBonusResult can also show
 * the extra bonus block. The first star appears in the next Update after SetResult, on a victory
 * with at least one star; Star2On and Star3On each show a later star when called, if the stored
 * count allows it. SetResult must run before the star methods, since they read the btStarCount it
 * writes.
 */
using UnityEngine;

public class BattleResult : MonoBehaviour
{
	/// <summary>
	/// Chooses which reward columns SetResult shows: NetworkTerritory shows all five, NetworkOther
	/// only honor and fight money, SoloTerritory only gold, food and mana, and SoloOther hides
	/// every reward column and the line.
	/// </summary>
	public enum ResultType
	{
		NetworkTerritory,
		SoloTerritory,
		NetworkOther,
		SoloOther

	}

	// Declaration of variables
	private UITexture _victorySprite;
	private UITexture _defeatSprite;
	private UISprite _star1Sprite;
	private UISprite _star2Sprite;
	private UISprite _star3Sprite;
	private AudioSource _star1Audio;
	private AudioSource _star2Audio;
	private AudioSource _star3Audio;
	private UISprite _goldIconSprite;
	private UISprite _manaIconSprite;
	private UISprite _foodIconSprite;
	private UISprite _honorIconSprite;
	private UISprite _lineSprite;
	private UISprite _fightMoneyIconSprite;
	/// <summary>
	/// Shown only on defeat; SetResult sizes it to twice the screen width and height.
	/// </summary>
	private UISprite _disableLabel;

	private UILabel _goldLabel;
	private UILabel _foodLabel;
	private UILabel _manaLabel;
	private UILabel _honorLabel;
	private UILabel _fightMoneyLabel;
	private UILabel _totalSoldierCount;
	private UILabel _soldierCount;
	private UILabel _timeLabel;
	private UILabel _survivalLabel;
	private GameObject _resultSprite;

	// Effect of Victory
	private GameObject _victoryEffect;	// Victory effect object
	private UILabel _goldBonusLabel;
	private UILabel _foodBonusLabel;
	private UILabel _manaBonusLabel;
	private UITexture	_fameTexture;		// Fame bonus texture
	private UITexture	_rankTexture;		// Rank bonus texture
	private GameObject	_bonusTexture;

	/// <summary>
	/// Optional; stays null when the Victory_Cracker child is absent, so every use checks for null.
	/// </summary>
	private BattleCrackerController _objectVictoryCracker = null;
	/// <summary>
	/// Outcome stored by SetResult; Update reveals the first star only when it is true.
	/// </summary>
	private bool _bIsVictory;
	/// <summary>
	/// One-shot flag: SetResult sets it and Update clears it once it has shown the first star, so
	/// the reveal happens at most once per SetResult call.
	/// </summary>
	private bool bUpdateStart=false;
	/// <summary>
	/// Number of stars to reveal: 0 while defending, otherwise the star argument of SetResult.
	/// </summary>
	private int btStarCount = 0;

    /// <summary>
    /// Looks up each widget once, so the setters do no searching later; only Victory_Cracker and
    /// BonusTexture/RankTexture are null-checked and may be left null.
    /// </summary>
    void Awake()
    { 
        _victorySprite = this.transform.FindChild("RibbonTexture/VictoryTexture").GetComponent<UITexture>();
        _defeatSprite = this.transform.FindChild("RibbonTexture/DefeatTexture").GetComponent<UITexture>();
        _star1Sprite = this.transform.FindChild("Star1Sprite").GetComponent<UISprite>();
        _star2Sprite = this.transform.FindChild("Star2Sprite").GetComponent<UISprite>();
        _star3Sprite = this.transform.FindChild("Star3Sprite").GetComponent<UISprite>();
        _star1Audio = this.transform.FindChild("Star1Sprite").GetComponent<AudioSource>();
        _star2Audio = this.transform.FindChild("Star2Sprite").GetComponent<AudioSource>();
        _star3Audio = this.transform.FindChild("Star3Sprite").GetComponent<AudioSource>();
        _goldIconSprite = this.transform.FindChild("GoldIconSprite").GetComponent<UISprite>();
        _manaIconSprite = this.transform.FindChild("ManaIconSprite").GetComponent<UISprite>();
        _foodIconSprite = this.transform.FindChild("FoodIconSprite").GetComponent<UISprite>();
        _honorIconSprite = this.transform.FindChild("HonorIconSprite").GetComponent<UISprite>();
        _fightMoneyIconSprite = this.transform.FindChild("FightMoneyIconSprite").GetComponent<UISprite>();
        _lineSprite = this.transform.FindChild("LineSprite").GetComponent<UISprite>();
        _goldLabel = this.transform.FindChild("GoldLabel").GetComponent<UILabel>();
        _foodLabel = this.transform.FindChild("FoodLabel").GetComponent<UILabel>();
        _manaLabel = this.transform.FindChild("ManaLabel").GetComponent<UILabel>();
        _honorLabel = this.transform.FindChild("HonorLabel").GetComponent<UILabel>();
        _fightMoneyLabel = this.transform.FindChild("FightMoneyLabel").GetComponent<UILabel>();
        _totalSoldierCount = this.transform.FindChild("TotalSoldierCountLabel").GetComponent<UILabel>();
        _soldierCount = this.transform.FindChild("SoldierCountLabel").GetComponent<UILabel>();
        _timeLabel = this.transform.FindChild("Sprite/TimeLabel").GetComponent<UILabel>();
        _survivalLabel = this.transform.FindChild("SurvivalLabel").GetComponent<UILabel>();
        _disableLabel = this.transform.FindChild("DisableSprite").GetComponent<UISprite>();
        _resultSprite = this.transform.FindChild("ResultSprite").gameObject;
      		_victoryEffect = this.transform.FindChild("Victory").gameObject;
		
		// Particles played on victory
		Transform v_objVictoryCracker = this.transform.FindChild("Victory_Cracker");

		if ( v_objVictoryCracker != null )
		{
			this._objectVictoryCracker = v_objVictoryCracker.GetComponent<BattleCrackerController>();
		}

		_fameTexture = this.transform.FindChild("BonusTexture/FameTexture").GetComponent< UITexture >();
		Transform v_RankTexture = this.transform.FindChild("BonusTexture/RankTexture");

		if ( v_RankTexture != null )
		{
			_rankTexture = v_RankTexture.GetComponent< UITexture >();
		}

		_foodBonusLabel = this.transform.FindChild("BonusTexture/FoodLabel").GetComponent< UILabel >();
		_goldBonusLabel = this.transform.FindChild("BonusTexture/GoldLabel").GetComponent< UILabel >();
		_manaBonusLabel = this.transform.FindChild("BonusTexture/ManaLabel").GetComponent< UILabel >();
		_bonusTexture = this.transform.FindChild( "BonusTexture" ).gameObject;
  		// Sound Results to handle
		if( Singleton<OptionManager>.Instance.IsEffectSound == false ) 
		{
			_star1Audio.enabled = false;
			_star2Audio.enabled = false;
			_star3Audio.enabled = false;
		}
    }

	/// <summary>
	/// Shows the bonus block and fills it: fame and rank points choose textures through Constants,
	/// and the three resource amounts pass through Constants.ConvertCommaNnumber; the rank texture
	/// is skipped when that child was not found.
	/// </summary>
	public void SetBonusResult( long fame, long rankpoint, int gold, int food, int mana )
	{
		NGUITools.SetActive( this._bonusTexture, true );
		this._fameTexture.mainTexture = Constants.GetFameTexture( fame );
		if ( this._rankTexture != null )
		{
			this._rankTexture.mainTexture = Constants.GetRankTexture( rankpoint );
		}
		this._foodBonusLabel.text = Constants.ConvertCommaNnumber( food );
		this._manaBonusLabel.text = Constants.ConvertCommaNnumber( mana );
		this._goldBonusLabel.text = Constants.ConvertCommaNnumber( gold );
	}

	/// <summary>
	/// Changes only the honor icon's sprite name; its visibility and position are set by SetResult
	/// for each ResultType.
	/// </summary>
	public void SetGradeSprite(bool bIsDualControl)
	{
		if (bIsDualControl)
			_honorIconSprite.spriteName = "img_command";
		else
			_honorIconSprite.spriteName = "img_honor";
	}

	/// <summary>
	/// Relies on the widgets cached in Awake; every label text is written whatever the layout, so
	/// hidden columns still hold their values.
	/// </summary>
	public void SetResult (ResultType type, bool isVictory, int star, float time, int gold, int food, int mana, int honor, int fightMoney, int survivalSoldier, int totalSoldier)
	{
		_bIsVictory = isVictory;
		// Victory shows the victory ribbon and effect and sets the cracker's bUpdateStart flag;
		// defeat shows the defeat ribbon and the covering sprite and clears that flag, so one
		// panel serves either outcome.
		if( _bIsVictory)
		{
			NGUITools.SetActive( _victorySprite.gameObject, true );
			NGUITools.SetActive( _defeatSprite.gameObject, false );
			NGUITools.SetActive( _disableLabel.gameObject, false );
		
			NGUITools.SetActive( _victoryEffect, true );

			if(_objectVictoryCracker != null)
			{
				_objectVictoryCracker.bUpdateStart = true;
			}
		}
		else
		{
			NGUITools.SetActive( _victorySprite.gameObject, false );
			NGUITools.SetActive( _defeatSprite.gameObject, true );
			NGUITools.SetActive( _disableLabel.gameObject, true );
		
			NGUITools.SetActive( _victoryEffect, false );
			if(_objectVictoryCracker != null)
			{
				_objectVictoryCracker.bUpdateStart = false;
			}
		}
		
		// Durations under one minute show as zero instead of their seconds: 45.0 becomes 0 and
		// gives 0 and 0, while 125.7 truncates to 125 and gives 2 and 5 as the minute and second
		// arguments of the MINUTE_AND_SECOND format.
		if(time < 60)
		{
			time = 0;
		}

		_timeLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.MINUTE_AND_SECOND, null), (int)time / 60, (int)time % 60);

		// Each case places only the widgets it shows, so hidden widgets keep whatever positions
		// they had before.
		switch(type)
		{
			// Two columns: honor at x -70 and fight money at x 70, with each icon 45 units above
			// its label.
			case ResultType.NetworkOther:
				NGUITools.SetActive( _goldLabel.gameObject, false );
				NGUITools.SetActive( _goldIconSprite.gameObject, false );
				NGUITools.SetActive( _foodLabel.gameObject, false );
				NGUITools.SetActive( _foodIconSprite.gameObject, false );
				NGUITools.SetActive( _manaLabel.gameObject, false );
				NGUITools.SetActive( _manaIconSprite.gameObject, false );
				NGUITools.SetActive( _honorLabel.gameObject, true );
				NGUITools.SetActive( _honorIconSprite.gameObject, true );
				NGUITools.SetActive( _fightMoneyIconSprite.gameObject, true );
				NGUITools.SetActive( _fightMoneyLabel.gameObject, true );

				_honorLabel.transform.localPosition = new Vector2(-70f, 40f);
				_honorIconSprite.transform.localPosition = new Vector2(-70f, 85f);
				_fightMoneyIconSprite.transform.localPosition = new Vector2(70f, 85f);
				_fightMoneyLabel.transform.localPosition = new Vector2(70f, 40f);

				_survivalLabel.transform.localPosition = new Vector2(8f,-32f);

				_soldierCount.transform.localPosition = new Vector2(-78f, -94);
				_totalSoldierCount.transform.localPosition = new Vector2(84f, -100);
				NGUITools.SetActive( _lineSprite.gameObject, true );
				break;
			// Five columns with labels 140 units apart, from x -280 to 280: gold, food, mana,
			// honor and fight money.
			case ResultType.NetworkTerritory:
				NGUITools.SetActive( _goldLabel.gameObject, true );
				NGUITools.SetActive( _goldIconSprite.gameObject, true );
				NGUITools.SetActive( _foodLabel.gameObject, true );
				NGUITools.SetActive( _foodIconSprite.gameObject, true );
				NGUITools.SetActive( _manaLabel.gameObject, true );
				NGUITools.SetActive( _manaIconSprite.gameObject, true );
				NGUITools.SetActive( _honorLabel.gameObject, true );
				NGUITools.SetActive( _honorIconSprite.gameObject, true );
				NGUITools.SetActive( _fightMoneyIconSprite.gameObject, true );
				NGUITools.SetActive( _fightMoneyLabel.gameObject, true );

				_goldLabel.transform.localPosition = new Vector2(-280f, 40f);
				_goldIconSprite.transform.localPosition = new Vector2(-280f, 85f);
				_foodLabel.transform.localPosition = new Vector2(-140f, 40f);
				_foodIconSprite.transform.localPosition = new Vector2(-130f, 85f);
				_manaLabel.transform.localPosition = new Vector2(0f, 40f);
				_manaIconSprite.transform.localPosition = new Vector2(0f, 85f);
				_honorLabel.transform.localPosition = new Vector2(140f, 40f);
				_honorIconSprite.transform.localPosition = new Vector2(140f, 85f);
				_fightMoneyIconSprite.transform.localPosition = new Vector2(280f, 85f);
				_fightMoneyLabel.transform.localPosition = new Vector2(280f, 40f);

				_survivalLabel.transform.localPosition = new Vector2(8f,-32f);

				_soldierCount.transform.localPosition = new Vector2(-78f, -94);
				_totalSoldierCount.transform.localPosition = new Vector2(84f, -100);
				NGUITools.SetActive( _lineSprite.gameObject, true );
				break;
			// No reward row: the survival text moves up to y 22 and the soldier counts to about y
			// -40 to fill the space.
			case ResultType.SoloOther:
				NGUITools.SetActive( _goldLabel.gameObject, false );
				NGUITools.SetActive( _goldIconSprite.gameObject, false );
				NGUITools.SetActive( _foodLabel.gameObject, false );
				NGUITools.SetActive( _foodIconSprite.gameObject, false );
				NGUITools.SetActive( _manaLabel.gameObject, false );
				NGUITools.SetActive( _manaIconSprite.gameObject, false );
				NGUITools.SetActive( _honorLabel.gameObject, false );
				NGUITools.SetActive( _honorIconSprite.gameObject, false );
				NGUITools.SetActive( _lineSprite.gameObject, false );
				NGUITools.SetActive( _fightMoneyIconSprite.gameObject, false );
				NGUITools.SetActive( _fightMoneyLabel.gameObject, false );

				_survivalLabel.transform.localPosition = new Vector2(0f,22f);

				_soldierCount.transform.localPosition = new Vector2(-78f, -40);
				_totalSoldierCount.transform.localPosition = new Vector2(84f, -45);
				NGUITools.SetActive( _lineSprite.gameObject, false );
				break;
			// Three columns, with gold, food and mana at x -140, 0 and 140.
			case ResultType.SoloTerritory:
				NGUITools.SetActive( _goldLabel.gameObject, true );
				NGUITools.SetActive( _goldIconSprite.gameObject, true );
				NGUITools.SetActive( _foodLabel.gameObject, true );
				NGUITools.SetActive( _foodIconSprite.gameObject, true );
				NGUITools.SetActive( _manaLabel.gameObject, true );
				NGUITools.SetActive( _manaIconSprite.gameObject, true );
				NGUITools.SetActive( _honorLabel.gameObject, false );
				NGUITools.SetActive( _honorIconSprite.gameObject, false );
				NGUITools.SetActive( _fightMoneyIconSprite.gameObject, false );
				NGUITools.SetActive( _fightMoneyLabel.gameObject, false );

				_goldLabel.transform.localPosition = new Vector2(-140f, 40f);
				_goldIconSprite.transform.localPosition = new Vector2(-140f, 85f);
				_foodLabel.transform.localPosition = new Vector2(0f, 40f);
				_foodIconSprite.transform.localPosition = new Vector2(0f, 85f);
				_manaLabel.transform.localPosition = new Vector2(140f, 40f);
				_manaIconSprite.transform.localPosition = new Vector2(140f, 85f);

				_survivalLabel.transform.localPosition = new Vector2(8f,-32f);

				_soldierCount.transform.localPosition = new Vector2(-78f, -94);
				_totalSoldierCount.transform.localPosition = new Vector2(84f, -100);
				NGUITools.SetActive( _lineSprite.gameObject, true );
				break;
		}	

		_goldLabel.text = Constants.ConvertCommaNnumber(gold);
		_foodLabel.text = Constants.ConvertCommaNnumber(food);
		_manaLabel.text = Constants.ConvertCommaNnumber(mana);
		_honorLabel.text = Constants.ConvertCommaNnumber(honor);
		_fightMoneyLabel.text = Constants.ConvertCommaNnumber(fightMoney);
		_soldierCount.text = survivalSoldier.ToString();
		// Survivors and total fill two labels, for example 12 and "/ 20".
		_totalSoldierCount.text = "/ " + totalSoldier.ToString();

		_disableLabel.width = Screen.width * 2;
		_disableLabel.height = Screen.height * 2;

		// All stars start hidden; Update, Star2On and Star3On show them later.
		NGUITools.SetActive( _star1Sprite.gameObject, false );
		NGUITools.SetActive( _star2Sprite.gameObject, false );
		NGUITools.SetActive( _star3Sprite.gameObject, false );
	
		// While the user is defending, no star is revealed, whatever the value of star.
		if( GSingleton<UserManager>.UniqueInstance.bIsDefending)
		{
			btStarCount = 0;
		}
		else
		{
			btStarCount = star;			
		}

		bUpdateStart = true;
	}

	/// <summary>
	/// Runs every frame but acts only once after SetResult. On a defeat or with zero stars, the
	/// flag stays set and nothing is shown.
	/// </summary>
	public void Update()
	{
		if( _bIsVictory && bUpdateStart && btStarCount>0)
		{
			NGUITools.SetActive( _star1Sprite.gameObject, true );
			bUpdateStart = false;
		}
	}
	
	/// <summary>
	/// Checks only btStarCount, not the outcome, and never hides the star again.
	/// </summary>
	public void Star2On()
	{
		if( btStarCount >= 2)
		{
			NGUITools.SetActive( _star2Sprite.gameObject, true );
		}
	}

	/// <summary>
	/// Requires exactly 3, so a count above 3 leaves the third star hidden.
	/// </summary>
	public void Star3On()
	{
		if(btStarCount == 3)
		{
			NGUITools.SetActive( _star3Sprite.gameObject, true );
		}
	}
}
