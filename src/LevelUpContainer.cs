/*
 * Animates one hero's experience bar after a battle, from the hero's stored level and experience
 * up to the values in the server's CHero. SetData draws the starting state and prepares the first
 * level segment through CheckNeedUpdate. Update then adds a fixed tick of experience per frame.
 * Each time a segment fills, it either moves to the next level and shows the level-up marks or
 * stops at the target experience. When the animation ends, SetLevelUpStatus highlights raised
 * stats and skill level and copies the server data into the hero.
 */
using UnityEngine;

public class LevelUpContainer : MonoBehaviour
{
	[SerializeField] private UITexture				_portraitTexture			= null;
	[SerializeField] private UISprite				_rankSprite					= null;
	[SerializeField] private UISprite				_classSprite				= null;

	[SerializeField] private UILabel				_levelText					= null;
	[SerializeField] private UILabel				_levelLabel					= null;
	[SerializeField] private GameObject				_levelUpArrow				= null;

	[SerializeField] private UIProgressBar			_expProgress				= null;
	[SerializeField] private UILabel				_getExpLabel				= null;
	[SerializeField] private UITweener				_getExpTextTweenScale		= null;
	[SerializeField] private UILabel				_remainExpLabel				= null;
	[SerializeField] private GameObject				_levelUpText				= null;
	[SerializeField] private UITweener				_levelUpTextTweenScale		= null;

	[SerializeField] private UILabel				_hpLabel					= null;
	[SerializeField] private GameObject				_hpUpArrow					= null;
	[SerializeField] private UILabel				_atkLabel					= null;
	[SerializeField] private GameObject				_atkUpArrow					= null;
	[SerializeField] private UILabel				_defLabel					= null;
	[SerializeField] private GameObject				_defUpArrow					= null;
	[SerializeField] private UILabel				_dexLabel					= null;
	[SerializeField] private GameObject				_dexUpArrow					= null;
				
	[SerializeField] private UITexture				_skillIconTexture			= null;
	[SerializeField] private UILabel				_skillLevelLabel			= null;
	[SerializeField] private GameObject				_skillUpArrow				= null;

	[SerializeField] private AudioClip				_expClip					= null;
	[SerializeField] private AudioClip				_levelUpClip				= null;

	[SerializeField] private AudioSource			_expSound					= null;

	[SerializeField] private Color					_levelUpColor				= Color.white;

	private bool			_isSetData					= false;
	/// <summary>
	/// True while a level segment is still filling; Update only advances the bar while it is set.
	/// </summary>
	private bool			_isUpdate					= false;
	private bool			_isSound					= false;
	private bool			_isMaxLevel					= false;

	/// <summary>
	/// Experience added so far within the current segment; reset to 0 whenever a segment completes.
	/// </summary>
	private long			_elapsedExp					= 0;
	private float			_tickExp					= 0;

	private CSVData			_levelCSVData				= null;

	private Hero			_hero						= null;
	/// <summary>
	/// Target values from the server; null when there is nothing to animate, and cleared once
	/// copied into _hero.
	/// </summary>
	private CHero			_updateHero					= null;

	private int				_currentLevel				= -1;
	private long			_currentExp					= -1;
	/// <summary>
	/// HERO_EXP of the previous level (0 at level 1), used as the start of the progress bar.
	/// </summary>
	private long			_prevMaxExp					= -1;
	private long			_currentMaxExp				= -1;
	/// <summary>
	/// Experience still to add in the current segment, either up to the level threshold or up to
	/// the target, whichever comes first.
	/// </summary>
	private long			_remainExp					= -1;

	public bool IsSound{
		set { this._isSound	= value; }
	}

	/// <summary>
	/// Update does nothing until this has run, since _isSetData gates it. Level 80 is treated as
	/// the cap: the bar is emptied, shows Max, and no animation runs.
	/// </summary>
	public void SetData(Hero hero, CHero updateHero)
	{
		this._levelCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("level");

		this._hero			= hero;
		this._updateHero		= updateHero;
		this._isMaxLevel		= (hero.LiquidData.Level == 80);

		if(this._isMaxLevel)
		{
			this._expProgress.value = 0.0f;
			this._remainExpLabel.text = string.Format("Max");
		}
		else
		{
			if(this._updateHero != null)
				this._tickExp = Mathf.Max(1f, (this._updateHero.EXP - this._hero.LiquidData.Exp) / 2f);

			this.CheckNeedUpdate(this._hero.LiquidData.Exp, this._hero.LiquidData.Level);

			// The +Exp label shows the whole gain at once while the bar animates it; a zero gain
			// or missing server data hides the label.
			long getExp = (this._updateHero != null) ? this._updateHero.EXP - this._hero.LiquidData.Exp : 0L;
			if(getExp != 0) {
				NGUITools.SetActive(this._getExpLabel.gameObject, true);
				this._getExpLabel.text = string.Format("+{0}Exp", Constants.ConvertCommaNnumber((int)getExp));
				this._getExpTextTweenScale.PlayForward();
			}else {
				NGUITools.SetActive(this._getExpLabel.gameObject, false);
			}

			// Fraction through the current level; for example, previous threshold 200, next
			// threshold 300 and exp 250 give 0.5.
			this._expProgress.value = (float)(this._currentExp - this._prevMaxExp) / (float)(this._currentMaxExp - this._prevMaxExp);
			this._remainExpLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.UP_TO_LEVEL_EXP), Constants.ConvertCommaNnumber((int)(this._currentMaxExp - this._currentExp)));
		}

		this._portraitTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", this._hero.FixedData.MiniPortraitFile, false);

		this._rankSprite.spriteName			= Constants.EnumToString(this._hero.LiquidData.Rank);
		this._classSprite.spriteName		= Constants.EnumToString(this._hero.FixedData.JobClass);

		this._levelLabel.text				= this._hero.LiquidData.Level.ToString();
		this._hpLabel.text					= Constants.ConvertCommaNnumber(this._hero.Status.HP);
		this._atkLabel.text					= Constants.ConvertCommaNnumber(this._hero.Status.ATK);
		this._defLabel.text					= Constants.ConvertCommaNnumber(this._hero.Status.DEF);
		this._dexLabel.text					= Constants.ConvertCommaNnumber(this._hero.Status.DEX);


		this._skillIconTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SkillIcon", this._hero.FixedData.SkillIconName, false);
		// Skill level is level / 10 + 1 with integer division, so levels 1-9 give 1 and 10-19 give
		// 2.
		this._skillLevelLabel.text			= string.Format("Lv. {0}", (this._hero.LiquidData.Level / 10 + 1));

		// Colors and up arrows are reset so no highlight from an earlier SetData stays visible.
		this._levelText.color				= Color.white;
		this._levelLabel.color				= Color.white;
		this._hpLabel.color					= Color.white;
		this._atkLabel.color				= Color.white;
		this._defLabel.color				= Color.white;
		this._dexLabel.color				= Color.white;
		this._skillLevelLabel.color			= Color.white;

		NGUITools.SetActive(this._levelUpArrow, false);
		NGUITools.SetActive(this._levelUpText, false);
		
		NGUITools.SetActive(this._hpUpArrow, false);
		NGUITools.SetActive(this._atkUpArrow, false);
		NGUITools.SetActive(this._defUpArrow, false);
		NGUITools.SetActive(this._dexUpArrow, false);
		NGUITools.SetActive(this._skillUpArrow, false);

		// Set last so Update starts only after every label is filled.
		this._isSetData						= true;
	}

	void Update()
	{
		if(this._isSetData && !this._isMaxLevel)
		{
			if(this._isUpdate)
			{
				// The cast truncates the float tick; for example, 50.5 becomes 50.
				this._elapsedExp += (long)this._tickExp;

				// The tick sound plays only on frames where the running total is even, so an odd
				// tick sounds every other frame.
				if(this._isSound && Singleton<OptionManager>.Instance.IsEffectSound && this._elapsedExp % 2 == 0)
					this._expSound.PlayOneShot(this._expClip);

				// Segment filled: exactly _remainExp is added, so any overshoot in _elapsedExp is
				// dropped.
				if(this._remainExp <= this._elapsedExp)
				{
					this._currentExp		+= this._remainExp;
					this._elapsedExp		= 0L;

					// Example: level 3 at 250 exp, threshold 300, target level 4 at 420, level 4
					// threshold 500. Adding 50 gives 300, and CheckNeedUpdate(300, 4) sets the
					// next segment to 120. When that fills, the levels match and the bar stops at
					// 420.
					if(this._currentLevel != this._updateHero.Level)
					{						
						// The old threshold becomes the starting exp of the next level, and ++
						// raises _currentLevel before the call reads it.
						this.CheckNeedUpdate(this._currentMaxExp, ++this._currentLevel);

						NGUITools.SetActive(this._levelUpArrow, true);
						NGUITools.SetActive(this._levelUpText, true);

						if(Singleton<OptionManager>.Instance.IsEffectSound)
							this._expSound.PlayOneShot(this._levelUpClip);

						this._levelUpTextTweenScale.PlayForward();

						this._levelText.color		= this._levelUpColor;
						this._levelLabel.color		= this._levelUpColor;

						this._levelLabel.text		= this._currentLevel.ToString();
					}
					else
					{
						this._isUpdate = false;
						// Snaps to the exact server value once the last segment is done.
						this._currentExp = this._updateHero.EXP;
					}
				}

				// The label and bar include the partly added _elapsedExp, so they move every frame
				// and not only at segment ends.
				this._remainExpLabel.text	= string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.UP_TO_LEVEL_EXP), Constants.ConvertCommaNnumber((int)(this._currentMaxExp - this._currentExp - this._elapsedExp)));
				this._expProgress.value		= (float)(this._currentExp + this._elapsedExp - this._prevMaxExp) / (float)(this._currentMaxExp - this._prevMaxExp);
			}
			else
			{
				// Runs every frame once the bar stops, but after the first call _updateHero is
				// null and nothing changes.
				this.SetLevelUpStatus();
			}
		}
	}

	/// <summary>
	/// Sets up one level segment from the given exp and level. _remainExp is capped at the level
	/// threshold when the target lies beyond it; otherwise it runs to the target. A zero remainder
	/// leaves _isUpdate false.
	/// </summary>
	private void CheckNeedUpdate(long currentExp, int currentLevel)
	{
		this._currentLevel	= currentLevel;
		this._currentExp	= currentExp;
		this._currentMaxExp	= this._levelCSVData.GetLongValue(this._currentLevel, "HERO_EXP");
		
		if(this._currentLevel != 1)
			this._prevMaxExp = this._levelCSVData.GetLongValue(this._currentLevel - 1, "HERO_EXP");
		else
			this._prevMaxExp = 0;

		if(this._updateHero != null)	// 경험치가 0이면 null일 수 있다...
		{
			if(this._currentMaxExp < this._updateHero.EXP)
				this._remainExp = this._currentMaxExp - this._currentExp;
			else
				this._remainExp = this._updateHero.EXP - this._currentExp;

			if(this._remainExp != 0)
				this._isUpdate = true;
			else
				this._isUpdate = false;
		}
		else
		{
			this._isUpdate = false;
		}
	}

	// 실제로 보여진것과 달라서 리셋시켜줌
	private void SetLevelUpStatus()
	{
		// With no level change, the server data is just copied in and no arrows are shown.
		if(this._updateHero != null && this._hero.LiquidData.Level == this._updateHero.Level)
		{
			this._hero.UpdateServerData(this._updateHero);
			this._updateHero = null;
		}

		if(this._updateHero != null && this._hero.LiquidData.Level != this._updateHero.Level)
		{
			// Reaching level 80 empties the bar and shows Max; _isMaxLevel also stops Update from
			// calling here again.
			this._isMaxLevel = (this._updateHero.Level == 80);

			if(this._isMaxLevel)
			{
				this._expProgress.value = 0f;
				this._remainExpLabel.text = string.Format("Max");
			}

			// 스킬 레벨업
			if(( this._hero.LiquidData.Level / 10 + 1)  < ( this._updateHero.Level / 10 + 1))
			{
				NGUITools.SetActive(this._skillUpArrow, true);
				this._skillLevelLabel.color			= this._levelUpColor;
				this._skillLevelLabel.text			= string.Format("Lv. {0}", ( this._updateHero.Level / 10 + 1));
			}

			// 능력치
			if(this._hero.Status.HP < this._updateHero.nrgStat[0])
			{
				NGUITools.SetActive(this._hpUpArrow, true);
				this._hpLabel.color					= this._levelUpColor;
				this._hpLabel.text					= Constants.ConvertCommaNnumber(this._updateHero.nrgStat[0]);
			}

			if(this._hero.Status.ATK < this._updateHero.nrgStat[1])
			{
				NGUITools.SetActive(this._atkUpArrow, true);
				this._atkLabel.color				= this._levelUpColor;
				this._atkLabel.text					= Constants.ConvertCommaNnumber(this._updateHero.nrgStat[1]);
			}
			if(this._hero.Status.DEF < this._updateHero.nrgStat[2])
			{
				NGUITools.SetActive(this._defUpArrow, true);
				this._defLabel.color				= this._levelUpColor;
				this._defLabel.text					= Constants.ConvertCommaNnumber(this._updateHero.nrgStat[2]);
			}
			if(this._hero.Status.DEX < this._updateHero.nrgStat[3])
			{
				NGUITools.SetActive(this._dexUpArrow, true);
				this._dexLabel.color				= this._levelUpColor;
				this._dexLabel.text					= Constants.ConvertCommaNnumber(this._updateHero.nrgStat[3]);
			}

			// Copied only after the comparisons above, since they read _hero's old status.
			this._hero.UpdateServerData(this._updateHero);
			this._updateHero = null;
		}
	}
}
