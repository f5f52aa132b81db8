using UnityEngine;

public class GaugeBarExp : GaugeBarNGUI
{
	[SerializeField]
	private UILabel _addExp;
	
	// 이전 경험치 값
	private long _preExp = 0;
	
	// 부모 클래스 override
	// NGUI에 특화
	public override void SetValue(long value, long maxValue = 0, bool immediate = false)
	{		
		// From level 80 the bar is emptied and shows MAX with no animation.
		if(ClassSingleton<LordManager>.Instance.Level >= 80) // 80 레벨 이상이면, MAX로 표시
		{
			GetComponent<UIProgressBar>().value = 0;
			_valueLabel.text = "MAX";
			return;
		}
		
		base.SetValue(value, maxValue, immediate);
	
		if(ClassSingleton<LordManager>.Instance.Exp == 0) // 첫 시작시 exp 값이 안들어와서 즉시 바꾸었음.
		{
			base.SetValue(value, maxValue, true);
		}
		
		// The first call only records a baseline, so there is no "+N" pop on the first load.
		if(_preExp == 0)
		{
			_preExp = ClassSingleton<LordManager>.Instance.Exp;
			return;
		}
		
		if(!immediate)
		{
			if(_preExp != ClassSingleton<LordManager>.Instance.Exp)
			{
				// Shows the gain since the last value: going from 1200 to 1500 shows "+300".
				_addExp.GetComponent<FadeAwayText>().ShowText(string.Format("+{0:N0}", ClassSingleton<LordManager>.Instance.Exp - _preExp), FadeAwayText.TextColor.Blue);
				_preExp = ClassSingleton<LordManager>.Instance.Exp;
			}
		}
	}
}
