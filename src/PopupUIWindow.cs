using UnityEngine;

/// <summary>
/// NONE is -1 so MESSAGE starts at 0; numbering is implicit, so member order fixes every value.
/// </summary>
public enum PopupUIWindow
{
    NONE = -1,

    MESSAGE = 0,                //메시지 팝업창
    MESSAGE_YES_NO,             //메시지 팝업창 예, 아니오
    OFFLINE_DEFENCE_ALARM,      //오프라인 방어전 알림
    ITEM_INFO,                  //아이템 정보
    LEVEL_UP,                   //레벨업
    BUILDING_INFO,              //건물 정보 확인
    BUILD_BOOST,                //건설 부스터
    FAIL_MESSAGE,               //실패 메시지
    PAYMENT_VERIFY,             //아이템 결재


    /// <summary>
    /// The blank lines skip no value: MESSAGE_LINE is 9, right after PAYMENT_VERIFY at 8.
    /// </summary>
    MESSAGE_LINE,               //메시지 팝업창
    OPTION,                     //설정창
    DAILY_QUEST,                //일일 퀘스트 팝업 창
    SOLDIER_INFO,               //군사 정보 창
    FAMEGRADE_CHANGE,           //명성등급 변경
    BUY_RESOURCE,               //자원구매 창
    OFFICIAL_INFO,              //제공정보 창
    TOS,                        //약관동의 창
    TREASURE_INFO,              //보물 확인 창
    ITEM_GET,                   //아이템 획득 창
    CUBICLIST,                  //버프 리스트
    RESOURCE_GET,               //쿼드 광산 창
    
    BATTLERANK_UP,              //배틀 랭크 업
    DAILY_GIFT,                 //데일리 페스트
    HERO_INVENTORY,             //영웅인벤토리
}
