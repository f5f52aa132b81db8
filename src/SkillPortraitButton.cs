/*
 * Drives one hero slot in the battle UI. It shows the hero's portrait, class, grade, level, HP and
 * soldier gauge, and runs a skill button whose cooldown counts down in Update with a radial
 * overlay and a seconds label. When the cooldown ends, the button is enabled and an optional
 * auto-skill callback fires. Slots form a chain through _nextPortrait: when one slides out, the
 * next tweens into its x position and passes its own old x on, and the last one reports back to
 * BattleUI. Tween completions are handled by self-removing listeners on the TweenPosition cached
 * in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillPortraitButton : MonoBehaviour
{
    /// <summary>
    /// Holds the x this slot had before its last move; that value goes to the next slot so it
    /// slides into the vacated spot.
    /// </summary>
    Vector3 _vecSavedPos;

    public SkillPortraitButton _nextPortrait = null;
    BattleUI                _battleFieldUI;

    public UITexture        _portraitTexture;
    public UISprite         _soldierKind;
    public UISprite         _spriteHeroKind;
    public UISprite         _spriteSoldierCount;
    public UILabel          _labelHeroLevel;
    public UISprite         _heroGrade;
    public UIProgressBar    _progressHeroHp;
    public UILabel    _labelHeroHP;
    public UITexture        _skillTexture;
    public UISprite         _radialSprite;
    public GameObject       _readyObject;
    public GameObject       _objectSelected;
    public TweenScale       _tweenSkillButton;
    public UIButton         _uiSkillButton;
    public UILabel          _skillCool;
    public GameObject       _buttonEffect;
    public UISprite         _skillButtonOnOff;
    public GameObject       _particleSkillOn;
    public ParticleSystem   _particleSkillOnOnce;

    /// <summary>
    /// Textures to show after the slide-down swap. ChangeCharacter fills these without touching the
    /// visible textures, and ClickUnitChangeCompleted applies them while the slot is off-screen.
    /// </summary>
    Texture _skill;
    Texture _portrait;

    public delegate void SkillAutoButtonFunction();
    SkillAutoButtonFunction SkillAutoButton;

    [HideInInspector]
    public string           _heroName;

    [HideInInspector]
    public string _soldierTypeName;

    [HideInInspector]
    public string _heroGradeName;

    [HideInInspector]
    public string _heroJobName;
    [HideInInspector]
    public string _heroLevel;
    [HideInInspector]
    public int _soldierCount;
    [HideInInspector]
    public float _heroHP;
    [HideInInspector]
    public float _maxHP;

    /// <summary>
    /// When this slot is last in the chain, the change panel is closed after it moves or leaves.
    /// </summary>
    public bool _bIsWaitPortrait;

    [HideInInspector]
    public int _group;
    [HideInInspector]
    public int _netGroup;

    TweenPosition _tweenPosition;
    public TweenScale _tweenFrame;

    /// <summary>
    /// Chooses what happens at the bottom of the slide in SetPortraitOutInPosition: true swaps the
    /// textures and slides back up, false hides the slot.
    /// </summary>
    bool _comeback = true;

    /// <summary>
    /// Cooldown state. _skillOriginUpdateTime is the raw value passed in, _skillUpdateTime is the
    /// total in seconds, and _flowTime is the seconds elapsed. While _coolTimeUpdate is true,
    /// Update advances the countdown and SetSkillEnabled does nothing.
    /// </summary>
    bool _coolTimeUpdate = false;
    float _skillOriginUpdateTime = 0.0f;
    float _skillUpdateTime = 0.0f;
    float _flowTime = 0.0f;
    private bool _skillNeedInput;
    private float _particleSkillOnOnceFlow = 0.0f;
    private Coroutine _autoDeactiveRoutine;

    /// <summary>
    /// Caches the TweenPosition that the completion listeners attach to and records the starting
    /// position, then hides the radial overlay and the selection frame.
    /// </summary>
    void Awake()
    {
        _battleFieldUI = FindObjectOfType<BattleUI>() as BattleUI;

        _tweenPosition = this.GetComponent<TweenPosition>();

        _vecSavedPos = transform.localPosition;
 
        NGUITools.SetActive(_radialSprite.gameObject, false);
        Select(false);
    }

    /// <summary>
    /// Acts only when the frame's state actually changes, so repeated calls do not restart the
    /// frame tween; deselecting hides the frame without reversing the scale tween, which
    /// ScaleToOrigin does.
    /// </summary>
    public void Select(bool bFlag)
    {    
        if (_objectSelected.activeInHierarchy != bFlag)
        {
            NGUITools.SetActive(_objectSelected, bFlag);
            if (bFlag == true)
                _tweenFrame.PlayForward();
        }
    }

    public void ScaleToOrigin()
    {
        _tweenFrame.PlayReverse();
    }

    /// <summary>
    /// The label shows current HP formatted with N0, so 1234.6 is rounded to 1,235, with group
    /// separators from the current culture.
    /// </summary>
    public void SetHeroHP(float curHp, float maxHp)
    {
        _progressHeroHp.value = (float)curHp / (float)maxHp;
        _labelHeroHP.text = string.Format("{0:N0}", curHp);
    }

    void SetTexture(Texture portrait, Texture skill)
    {
        _skill = skill;
        _portrait = portrait;
    }

    /// <summary>
    /// Stores the count and fills the gauge with 10 soldiers as full, so 4 gives 0.4.
    /// </summary>
    public void SetSoldierCount(int count)
    {
        _soldierCount = count;
 		_spriteSoldierCount.fillAmount = (float)count / 10.0f;
    }

    /// <summary>
    /// Adds to the double-click handlers, so calling this twice registers the delegate twice.
    /// </summary>
    public void SetDoubleClick(UIEventListener.VoidDelegate delDoubleClick)
    {
        UIEventListener.Get(_portraitTexture.gameObject).onDoubleClick += delDoubleClick;
    }

    /// <summary>
    /// Loads textures into both the visible widgets and the stored _portrait/_skill, copies the
    /// hero data, then starts a full cooldown with fCooltime.
    /// </summary>
    public void Init(int group, int netgroup, string portraitName, string skillTextureName, float fCooltime, float curHP, float maxHP, int soldierCount, 
                         string heroName, string soldierTypeName, string heroGradeName, string heroJobName, string heroLevel, 
                         bool bUseInput, bool bIsWait)
    {
        _group = group;
        _netGroup = netgroup;

        _portraitTexture.mainTexture = _portrait = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/portraitui108", portraitName, false);
        _skillTexture.mainTexture = _skill = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/SkillIcon", skillTextureName, false);

        _heroName = heroName;
        _soldierTypeName = soldierTypeName;
        _heroGradeName = heroGradeName;
        _heroJobName = heroJobName;
        _heroLevel = heroLevel;
        _maxHP = maxHP;
        _heroHP = curHP;

        _skillNeedInput = bUseInput;

        _soldierKind.spriteName = _soldierTypeName;
        _spriteHeroKind.spriteName = _heroJobName;
        _labelHeroLevel.text = _heroLevel;
        _heroGrade.spriteName = _heroGradeName;
        SetHeroHP(curHP, maxHP);

        SetSoldierCount(soldierCount);
        SetSkillCoolTime(fCooltime);

        _skillButtonOnOff.spriteName = "Btn_Skill_off";

        // For a waiting slot, SetSkillEnabled returns at once because SetSkillCoolTime has just
        // set _coolTimeUpdate. The button was already disabled by SetButtonDisable, and clearing
        // the flag afterwards freezes the countdown with the radial overlay full.
        if (bIsWait)
        {
            NGUITools.SetActive(_objectSelected, false);
            NGUITools.SetActive(_readyObject, false);
            SetSkillEnabled(false);
            _coolTimeUpdate = false;
        }
    }

    /// <summary>
    /// Takes over another slot's hero. _netGroup and the hero data are copied but _group stays, and
    /// the textures go only into _skill/_portrait so they appear when the slide-down animation
    /// swaps them. The cooldown restarts from the other slot's original duration rather than its
    /// remaining time.
    /// </summary>
    public void ChangeCharacter(SkillPortraitButton ui)
    {
        _netGroup = ui._netGroup;
        
        _skill = ui._skillTexture.mainTexture;
        _portrait = ui._portraitTexture.mainTexture;
        
        _heroName = ui._heroName;
        _soldierTypeName = ui._soldierTypeName;
        _heroGradeName = ui._heroGradeName;
        _heroJobName = ui._heroJobName;
        _heroLevel = ui._heroLevel;
        _maxHP = ui._maxHP;
        _heroHP = ui._heroHP;
        
        _skillNeedInput = ui._skillNeedInput;

        _soldierKind.spriteName = ui._soldierKind.spriteName;
        _spriteHeroKind.spriteName = ui._spriteHeroKind.spriteName;
        _labelHeroLevel.text = ui._labelHeroLevel.text;
        _heroGrade.spriteName = ui._heroGrade.spriteName;
        SetHeroHP(_heroHP, _maxHP);

        SetSoldierCount(ui._soldierCount);
        SetSkillCoolTime(ui._skillOriginUpdateTime);
    }

    public void SetAutoSkillFunction(SkillAutoButtonFunction skillfunction)
    {
        SkillAutoButton = skillfunction;
    }

    /// <summary>
    /// Fades the ready marker out over 0.3 s and deactivates it when the fade finishes; the
    /// one-shot listener removes itself after firing.
    /// </summary>
    public void DisableReadyFlag()
    {
        if (_readyObject.activeSelf == true)
        {
            TweenAlpha alpha = TweenAlpha.Begin(_readyObject, 0.3f, 0.0f);
            EventDelegate.Add(alpha.onFinished, DisableReadyFlagCompleted, true);
        }
    }

    void DisableReadyFlagCompleted()
    {
        NGUITools.SetActive(_readyObject, false);
    }

    /// <summary>
    /// Only slots whose skill needs input react, and the return value tells the caller whether the
    /// effect was handled. Showing the effect starts a 10 s timer that hides it again, and hiding
    /// it stops that timer.
    /// </summary>
    public bool ActiveButtonEffect(bool active)
    {
        if (_skillNeedInput == true)
        {
            if (_buttonEffect != null)
            {
                NGUITools.SetActive(_buttonEffect, active);
            }

            if (active == true)
            {
                _autoDeactiveRoutine = StartCoroutine(AutoDeactive());
            }
            else if (_autoDeactiveRoutine != null)
            {
                StopCoroutine(_autoDeactiveRoutine);
                _autoDeactiveRoutine = null;
            }
                

            return true;
        }
        return false;
    }

    /// <summary>
    /// After 10 s, hides the effect and tells BattleUI to stop waiting for a target click.
    /// </summary>
    IEnumerator AutoDeactive()
    {
        yield return new WaitForSeconds(10.0f);

        if (_buttonEffect != null)
        {
            NGUITools.SetActive(_buttonEffect, false);
        }

        _battleFieldUI.DeactiveTargetClickWait();
    }

    public void UserClickMoveStart()
    {
		if (_battleFieldUI.IsGameStart() == false)
			return;

        // 변경된 skillPortrait이 userClick되면서 들어오는건데
        // 턴계산에서 낸 캐릭터 터치했을 때는 해당되지 않기 때문이다. 끌 필요가 있음
        NGUITools.SetActive(_readyObject, false);

        _battleFieldUI.UserClickMoveStart(_group);
    }

    /// <summary>
    /// The stored count and the gauge are reduced separately: the count can go below zero while the
    /// fill stops at zero, so a fill of 0.3 becomes 0.2.
    /// </summary>
    public void SetSoldierMinusCount()
    {
        _soldierCount--;
        _spriteSoldierCount.fillAmount = Mathf.Max(_spriteSoldierCount.fillAmount - 0.1f, 0.0f);
    }

    /// <summary>
    /// SetSkillEnabled(false) must run before the cooldown flag is set, since it is ignored during
    /// a cooldown; the radial overlay starts full.
    /// </summary>
    public void SetButtonDisable()
    {
        SetSkillEnabled(false);
        _tweenSkillButton.PlayReverse();
        _radialSprite.fillAmount = 1f;        
        NGUITools.SetActive(_radialSprite.gameObject, true);
    }
    

    public bool IsSkillCoolTime()
    {
        return _coolTimeUpdate;
    }

    /// <summary>
    /// Converts a millisecond value to seconds plus 0.2, so 5000 gives 5.2 s. The label first shows
    /// that value, and Update then writes whole seconds.
    /// </summary>
    public void SetSkillCoolTime(float time)
    {
        _skillOriginUpdateTime = time;

        SetButtonDisable();

        _coolTimeUpdate = true;
        _skillUpdateTime = time * 0.001f + 0.2f; // 시간보정
		_skillCool.text = _skillUpdateTime.ToString();
        _flowTime = 0;

        NGUITools.SetActive(_skillCool.gameObject, true);
    }

    /// <summary>
    /// Performs the same steps as SetSkillCoolTime.
    /// </summary>
    public void SetSkillCoolTimeServer(float time)
    {
        _skillOriginUpdateTime = time;

        SetButtonDisable();

        _coolTimeUpdate = true;
        _skillUpdateTime = time * 0.001f + 0.2f; // 시간보정
        _skillCool.text = _skillUpdateTime.ToString();
        _flowTime = 0;

        NGUITools.SetActive(_skillCool.gameObject, true);
    }

    /// <summary>
    /// Leaves the total unchanged and moves _flowTime so that the remaining time equals time/1000
    /// s. With a 5.2 s total and a value of 2000, _flowTime becomes 3.2 and the overlay shows about
    /// 0.38.
    /// </summary>
    public void AddSkillCooltime(float time)
    {
        SetButtonDisable();

        _coolTimeUpdate = true;
        _flowTime = _skillUpdateTime - time * 0.001f;
        NGUITools.SetActive(_skillCool.gameObject, true);
    }

    public void SetSkillButtonCollide(bool bFlag)
    {
        _uiSkillButton.isEnabled = bFlag;
    }

    /// <summary>
    /// Ignored while a cooldown runs, which is why Update clears _coolTimeUpdate before calling it.
    /// Turning on also shows the one-shot particle for about one second; Update hides it once
    /// Time.time passes _particleSkillOnOnceFlow.
    /// </summary>
    public void SetSkillEnabled(bool state)
    {
        if (_coolTimeUpdate)
            return;

        if (_particleSkillOn != null)
        {
            NGUITools.SetActive(_particleSkillOn, state);
        }

		if (state == true) {
			
			_uiSkillButton.normalSprite = "Btn_Skill_on";

            if (_particleSkillOnOnce != null)
            {
                NGUITools.SetActive(_particleSkillOnOnce.gameObject, true);
                _particleSkillOnOnceFlow = Time.time + 1.0f;
            }

		} else {
			_uiSkillButton.normalSprite = "Btn_Skill_off";
		}

        _uiSkillButton.isEnabled = state;
    }

    //UI에서 버튼 활성화 여부를 판단하려는데 버튼중에 쿨타임 있는 것이 있으면 직접 쿨타임 재야함
    public bool IsEnable()
    {
        // Ready means the radial overlay is empty, which Update sets when a cooldown finishes.
        return _radialSprite.fillAmount <= 0.0f;   
    }

    /// <summary>
    /// Example: with a 5.2 s total and 2.0 s elapsed, the overlay fill is 1 - 2.0/5.2 ≈ 0.62 and
    /// the label shows 3 (truncated). At the end, the flag is cleared before SetSkillEnabled(true)
    /// so that call is not ignored, and the auto-skill callback runs last.
    /// </summary>
    void Update()
    {
        if (_particleSkillOnOnce != null)
        {
            if (_particleSkillOnOnce.gameObject.activeInHierarchy == true)
            {
                if (_particleSkillOnOnceFlow < Time.time)
                    NGUITools.SetActive(_particleSkillOnOnce.gameObject, false);
            }
        }
        if (_coolTimeUpdate)
        {
            _flowTime += Time.deltaTime;

            if (_flowTime < _skillUpdateTime)
            {
                _radialSprite.fillAmount = 1.0f - _flowTime / _skillUpdateTime;
                _skillCool.text = ((int)(_skillUpdateTime - _flowTime)).ToString();
            }
            else
            {
                NGUITools.SetActive(_skillCool.gameObject, false);
                _tweenSkillButton.PlayForward();

                _coolTimeUpdate = false;

                SetSkillEnabled(state: true);

                _radialSprite.fillAmount = 0;
				NGUITools.SetActive(_radialSprite.gameObject, false);

                if (SkillAutoButton != null)
                {
                    SkillAutoButton();
                }
            }
        }
    }

    /// <summary>
    /// Slides the slot 200 units down over 0.5 s; ClickUnitChangeCompleted then either swaps
    /// textures and returns, or hides the slot. The listener is added to the TweenPosition cached
    /// in Awake.
    /// </summary>
    public void SetPortraitOutInPosition(bool comeback)
    {
        _comeback = comeback;

        ActiveButtonEffect(false);


        TweenPosition.Begin(this.gameObject, 0.5f, transform.localPosition - new Vector3(0, 200f, 0.0f));
        EventDelegate.Add(_tweenPosition.onFinished, ClickUnitChangeCompleted, true);
    }

    /// <summary>
    /// Runs at the bottom of the slide. With _comeback set, the stored textures become visible
    /// while the slot is off-screen and it slides back up, ending in SetUIUpdateEnd; otherwise the
    /// slot is hidden and BattleUI resets its waiting portrait.
    /// </summary>
    void ClickUnitChangeCompleted()
    {
        if (_comeback == true)
        {
            _skillTexture.mainTexture = _skill;
            _portraitTexture.mainTexture = _portrait;
            EventDelegate.Remove(_tweenPosition.onFinished, ClickUnitChangeCompleted);
            TweenPosition.Begin(this.gameObject, 0.5f, transform.localPosition + new Vector3(0, 200f, 0.0f));
            EventDelegate.Add(_tweenPosition.onFinished, ClickUnitChangeCompletedCompleted, true);
        }
        else
        {
            NGUITools.SetActive(this.gameObject, false);

            EventDelegate.Remove(_tweenPosition.onFinished, ClickUnitChangeCompleted);

            _battleFieldUI.ResetWaitPortrait();
        }
    }

    void ClickUnitChangeCompletedCompleted()
    {
        EventDelegate.Remove(_tweenPosition.onFinished, ClickUnitChangeCompletedCompleted);

        _battleFieldUI.SetUIUpdateEnd();
    }

    /// <summary>
    /// Records the current x and slides 200 units down in 0.2 s; when done, the slot hides and
    /// passes that x to the next slot.
    /// </summary>
    public void SetPortraitOut()
    {
        _vecSavedPos.x = transform.localPosition.x;
        TweenPosition.Begin(this.gameObject, 0.2f, transform.localPosition - new Vector3(0.0f, 200f, 0.0f));

        EventDelegate.Add(_tweenPosition.onFinished, SetPortraitOutComplete, true);
    }

    /// <summary>
    /// Slides up while fading over 0.5 s, but completion follows the 0.2 s position tween, so the
    /// slot is hidden before the fade ends.
    /// </summary>
    public void SetWaitPortraitOut()
    {
        _vecSavedPos.x = transform.localPosition.x;
        TweenPosition.Begin(this.gameObject, 0.2f, transform.localPosition + new Vector3(0.0f, 200f, 0.0f));

        TweenAlpha.Begin(this.gameObject, 0.5f, 0f);

        EventDelegate.Add(_tweenPosition.onFinished, SetPortraitOutComplete, true);
    }

    /// <summary>
    /// Example with slots A→B→C: A leaves x=0, so B tweens to 0 and passes its old x (say 120) on.
    /// C then tweens to 120 and, having no next slot, ends the update. A last slot marked as
    /// waiting also closes the change panel.
    /// </summary>
    void NextPortraitProcess(float x)
    {
        if(_nextPortrait != null)
            _nextPortrait.SetPortraitPosition(x);
        else if (_nextPortrait == null && _bIsWaitPortrait == true)
        {
            _battleFieldUI.CloseChangePanel();
        }

        if (_nextPortrait == null)
        {
            _battleFieldUI.SetUIUpdateEnd();
        }
    }

    void SetPortraitOutComplete()
    {
        NGUITools.SetActive(this.gameObject, false);
        
        EventDelegate.Remove(_tweenPosition.onFinished, SetPortraitOutComplete);

        NextPortraitProcess(_vecSavedPos.x);
    }

    /// <summary>
    /// An inactive slot does not move but forwards the same x, so the vacated position skips past
    /// it down the chain.
    /// </summary>
    public void SetPortraitPosition(float x)        // go any x position
    {
        if (this.gameObject.activeInHierarchy == true)
        {
            _vecSavedPos.x = transform.localPosition.x;

            TweenPosition.Begin(this.gameObject, 0.2f, new Vector3(x, transform.localPosition.y, 0.0f));

            EventDelegate.Add(_tweenPosition.onFinished, SetPortraitPositionCompleted, true);
        }
        else
        {
            NextPortraitProcess(x);
        }
    }
    
    // and original position
    void SetPortraitPositionCompleted()
    {
        EventDelegate.Remove(_tweenPosition.onFinished, SetPortraitPositionCompleted);

        NextPortraitProcess(_vecSavedPos.x);
    }
}
