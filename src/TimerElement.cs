public class TimerElement
{
    public double nSec;
    public double nRemainSec;     // 남은시간
    public bool fRepeat;
    public int nParam;
    public TimerElement()
    {
        nSec = 0;
        nRemainSec = 0;
        fRepeat = false;
        nParam = 0;
    }


    /// <summary>
    /// Implicit values from 0, so UpdateStamina is 4. Inserting a code shifts every later one.
    /// </summary>
    public enum E_CODE
    {
        TEST,
        MarketWeeklyPrice,      // (공급) 시장 수요공급 갱신 주기
        CheckChangedDate,       // 백그라운드진행시, 날짜가 달라졌는지 조사

        PvPSchedule,    // Forced PvP mode during PvP playing seasion
        UpdateStamina,  // Update Stamina
    }
}
