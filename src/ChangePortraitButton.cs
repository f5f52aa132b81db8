/*
 * Drives one waiting-hero portrait button in the battle UI. Awake caches the scene's BattleUI and
 * this object's TweenPosition. Init stores the hero's stats, then looks up the child textures and
 * sprites and sets them. SetWaitPortraitPosition slides the button vertically and, when the tween
 * ends, tells BattleUI the UI update is over. Init must run before the public texture and sprite
 * fields are used, and Awake must run before any move so the completion callback has its targets.
 */
using UnityEngine;

public class ChangePortraitButton : MonoBehaviour {
    /// <summary>
    /// Found once in Awake by a scene-wide search; the move-complete callback reports to it.
    /// </summary>
    BattleUI _battleFieldUI;

    [HideInInspector]
    public int         _group;
    [HideInInspector]
    public int         _netGroup;
    [HideInInspector]
    public int         _soldierCount;
    [HideInInspector]
    public float       _curHP;
    [HideInInspector]
    public float       _maxHP;
    [HideInInspector]
    public UITexture   _skillTexture;
    [HideInInspector]
    public int         _heroLevel;
    [HideInInspector]
    public UISprite    _soldierType;
    [HideInInspector]
    public UISprite    _heroJob;
    [HideInInspector]
    public UISprite    _heroGrade;
    [HideInInspector]
    public UITexture   _portraitTexture;

    TweenPosition       _tweenPosition;

    [HideInInspector]
    public string       _heroName;
    [HideInInspector]
    public bool         _needSkillPosition;
    [HideInInspector]
    public SkillInfo    _skillInfo;

    void Awake() {
        _battleFieldUI = FindObjectOfType<BattleUI>();
        _tweenPosition = GetComponent<TweenPosition>();
    }

    #region NGUI 연동 함수
    /// <summary>    
    /// 대기 영웅 초기화
    /// </summary>     
    public void Init(int group, int netGroup, string portraitName, string heroName, string skillTextureName,  
                    float curHP, float maxHP, int soldierCount, string heroKind, 
                    string soldierKind, string rank, int heroLevel, bool bUseInput) {
        _group = group;
        _netGroup = netGroup;
        _soldierCount = soldierCount;
        _curHP = curHP;
        _maxHP = maxHP;
        _heroName = heroName;
        //스킬 텍스쳐 설정
        _skillTexture = transform.FindChild("SkillBackgroundSprite/SkillTexture").GetComponent<UITexture>();
        _skillTexture.mainTexture = AssetController.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/SkillIcon", skillTextureName, false);
        //영웅 초상화 설정
        _portraitTexture = transform.FindChild("PortraitTexture").GetComponent<UITexture>();
        _portraitTexture.mainTexture = AssetController.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/portraitui108", portraitName, false);
        //영웅 레벨 설정
        _heroLevel = heroLevel;
        //영웅 계급 설정
        _heroGrade = transform.FindChild("HeroGradeBackgroundSprite/HeroGradeSprite").GetComponent<UISprite>();
        _heroGrade.spriteName = rank;
        //병종 타입 설정
        _soldierType = transform.FindChild("SoldierKindBackgroundSprite/SoldierKindSprite").GetComponent<UISprite>();
        _soldierType.spriteName = soldierKind;
        //영웅 타입 설정
        _heroJob = transform.FindChild("HeroKindSprite").GetComponent<UISprite>();
        _heroJob.spriteName = heroKind;

        _needSkillPosition = bUseInput;
    } // Init()

    /// <summary>    
    /// 대기 영웅 위치 변경
    /// </summary>     
    public void SetWaitPortraitPosition( float y ) {     
        // Keeps the current local x, replaces y and sets z to 0, animating over 0.2 seconds in
        // local space.
        TweenPosition.Begin( gameObject, 0.2f, new Vector3( transform.localPosition.x, y, 0 ), false );        
        // Registered as a persistent listener rather than a one-shot one, so the completion
        // handler removes it itself.
        EventDelegate.Add( _tweenPosition.onFinished, SetWaitPortraitPositionComplete, false );        
    } // SetWaitPortraitPosition()

    void SetWaitPortraitPositionComplete() {
        // Removing before notifying keeps later tweens from calling UpdateUIEnd again for this
        // move.
        EventDelegate.Remove( _tweenPosition.onFinished, SetWaitPortraitPositionComplete );                
        _battleFieldUI.UpdateUIEnd();        
    } // SetWaitPortraitPositionComplete()
    #endregion
}
