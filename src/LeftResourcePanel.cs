/*
 * Shows the resources at stake in a battle (defeat honor, food, gold, mana stone and victory
 * honor) and lowers the shown amounts as they are spent. Three Init overloads fill the labels: one
 * reads food, gold and mana from the combat room and forwards them, one takes every value
 * directly, and one derives the honor values from a castle-level table. SetResource subtracts from
 * the stored counts, so one of the Init overloads must run first to find the labels and seed the
 * counts.
 */
using UnityEngine;

public class LeftResourcePanel : MonoBehaviour {
    UILabel     _defeatHonorLabel;
    UILabel     _foodLabel;
    UILabel     _goldLabel;
    UILabel     _manaLabel;
    UILabel     _honorLabel;
    int _curFood;
    int _curGold;
    int _curMana;    
    #region 변경 사항 적용
    /// <summary>
    /// Public so other code can read the honor values set by Init; the three-argument Init leaves
    /// them unchanged when it shows zeros.
    /// </summary>
    public int      _defeatedHonor;
    public int      _victoryHonor;
    #endregion

    #region NGUI 연동 함수
    /// <summary>    
    /// 패배시 명예, 식량, 골드, 마나석, 승리시 명예 초기화
    /// 세력전, 토벌전에서 사용
    /// </summary>
    public void Init() {
        // Each amount is read by resource-type index and cast to int; the honor values come from
        // the three-argument overload below.
        CBattleInfoManager battleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
        Init( (int)battleInfoManager.combatRoom.nrgResourceAmount[(int)Constant.RESOURCE_TYPE.RT_FOOD]
            , (int)battleInfoManager.combatRoom.nrgResourceAmount[(int)Constant.RESOURCE_TYPE.RT_GOLD]
            , (int)battleInfoManager.combatRoom.nrgResourceAmount[(int)Constant.RESOURCE_TYPE.RT_MANASTONE] );                    
    } // Init()

    /// <summary>    
    /// 패배시 명예, 식량, 골드, 마나석, 승리시 명예 초기화
    /// PVP에서 사용, PVP는 보정치 때문에 사용
    /// </summary>    
    public void Init( int defetedHonor, int food, int gold, int mana, int victoryHonor ) {
        // Activates the panel before the labels are looked up; the labels are found again on every
        // call.
        NGUITools.SetActive( gameObject, true );
        _defeatHonorLabel   = transform.FindChild( "DefeatLabel" ).GetComponent<UILabel>();        
        _foodLabel          = transform.FindChild( "FoodLabel" ).GetComponent<UILabel>();        
        _goldLabel          = transform.FindChild( "GoldLabel" ).GetComponent<UILabel>();        
        _manaLabel          = transform.FindChild( "ManaLabel" ).GetComponent<UILabel>();        
        _honorLabel         = transform.FindChild( "HonorLabel" ).GetComponent<UILabel>();        
        _curFood = food;
        _curGold = gold;                                                
        _curMana = mana;
        #region 변경 사항 적용
        _defeatedHonor      = defetedHonor;
        _victoryHonor       = victoryHonor;
        #endregion
        _defeatHonorLabel.text  = Constants.ConvertCommaNnumber( _defeatedHonor );
        _foodLabel.text         = Constants.ConvertCommaNnumber( food );
        _goldLabel.text         = Constants.ConvertCommaNnumber( _curGold );
        _manaLabel.text         = Constants.ConvertCommaNnumber( _curMana );
        _honorLabel.text        = Constants.ConvertCommaNnumber( _victoryHonor );
    } // Init()

    /// <summary>    
    /// 패배시 명예, 식량, 골드, 마나석, 승리시 명예 초기화
    /// </summary>
    public void Init(  int food, int gold, int mana ) {
        NGUITools.SetActive( gameObject, true );
        _defeatHonorLabel = transform.FindChild( "DefeatLabel" ).GetComponent<UILabel>();
        _foodLabel = transform.FindChild( "FoodLabel" ).GetComponent<UILabel>();
        _goldLabel = transform.FindChild( "GoldLabel" ).GetComponent<UILabel>();
        _manaLabel = transform.FindChild( "ManaLabel" ).GetComponent<UILabel>();
        _honorLabel = transform.FindChild( "HonorLabel" ).GetComponent<UILabel>();
        _curFood = food;
        _curGold = gold;
        _curMana = mana;
        #region 변경 사항 적용
        // Battles with no start type, or a hero war, show zero honor without touching the table or
        // the stored honor fields.
        if( BattleInfoManager.Instance.BattleStartType == BattleStartType.NONE || BattleInfoManager.Instance.BattleStartType == BattleStartType.HEROWAR ) {
            _defeatHonorLabel.text = "0";
            _honorLabel.text = "0";
        } // if
        else {
            // Difference between the battle's castle level and the lord's own: 10 against 3 gives
            // 7, which is clamped to 3, and 2 against 9 gives -7, which is clamped to -4.
            int level = BattleInfoManager.Instance.CastleLevel - LordManager.Instance.CastleLevel;
            CSVData siegeCompensate = ClassSingleton<CSVDataManager>.Instance.GetData( "pvp_siege_compensate" );
            if ( level < -4 ) {
                level = -4;
            } // if
            else if ( level > 3 ) {
                level = 3;
            } // else if

            // The clamped difference, from -4 to 3, is used as the row key for the defeat and
            // three-star honor columns.
            _defeatedHonor = siegeCompensate.GetIntValue( level, "DEFETED" );
            _defeatHonorLabel.text = Constants.ConvertCommaNnumber( _defeatedHonor );
            _victoryHonor = siegeCompensate.GetIntValue( level, "3STAR" );
            _honorLabel.text = Constants.ConvertCommaNnumber( _victoryHonor );
        } // else
        #endregion
        _foodLabel.text = Constants.ConvertCommaNnumber( food );
        _goldLabel.text = Constants.ConvertCommaNnumber( _curGold );
        _manaLabel.text = Constants.ConvertCommaNnumber( _curMana );
    } // Init()

    /// <summary>    
    /// 자원이 변경될 경우 서버 값과 일치 시키기 위해 client에서 바로 업데이트 한다
    /// </summary>
    public void SetResource( Constant.RESOURCE_TYPE type, int minusAmount ) {
        // Each case subtracts the amount from the stored count and redraws the label, so a
        // negative argument raises the count.
        switch ( type ) {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                _curFood -= minusAmount;
                _foodLabel.text = Constants.ConvertCommaNnumber( _curFood );
                break;

            case Constant.RESOURCE_TYPE.RT_GOLD:
                _curGold -= minusAmount;
                _goldLabel.text = Constants.ConvertCommaNnumber( _curGold );
                break;

            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                _curMana -= minusAmount;
                _manaLabel.text = Constants.ConvertCommaNnumber( _curMana );
                break;

            // RT_MAX lowers food and gold by the same amount and leaves mana unchanged.
            case Constant.RESOURCE_TYPE.RT_MAX:
                _curFood -= minusAmount;
                _curGold -= minusAmount;
                _foodLabel.text = Constants.ConvertCommaNnumber( _curFood );
                _goldLabel.text = Constants.ConvertCommaNnumber( _curGold );
                break;
        } // switch
    } // SetResource()
    #endregion
} // class LeftResourcePanel
