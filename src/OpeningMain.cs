/*
 * Plays an opening sequence in which each text label fades in, holds and fades out in turn, while
 * a background image is shown for each group of three labels. Update advances the label's alpha
 * through the TextStatus states and calls NextStep after the fade-out. A screen click calls
 * NextStep at once. NextStep maps the label index to an image index and calls SetStep to swap the
 * visible objects. After the ninth label it sets the SceneLoader flags and loads the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Openingのメインクラス.
/// </summary>
public class OpeningMain : MonoBehaviour 
{
	/// <summary> Opening画像配列 </summary>
	[SerializeField] private List<GameObject>	_sceneList;

	/// <summary> Openingテキスト配列 </summary>
	[SerializeField] private List<UILabel>		_textList;

	/// <summary> フェードイン/フェードアウトの時間 </summary>
	[SerializeField] private float				_fadeInOutTime = 0.1f;

	/// <summary> フェード後にテキストが残っている時間 </summary>
	[SerializeField] private float				_textPauseTime = 2.0f;

	/// <summary> 経過時間 </summary>
	private float		_elapsedTime;
	/// <summary> Opening画像のステップ </summary>
	private int			_sceneStep;
	/// <summary> テキストのステップ </summary>
	private int			_textStep;
	/// <summary> テキストのステータス </summary>
	private TextStatus	_textStatus;

	#region LifeCycle
	private void Start()
	{
		for (int i = 0; i < _textList.Count; ++i)
		{
			_textList[i].gameObject.SetActive(false);
		}

		SetStep();
	}

	private void Update()
	{
		// Once the index passes the last label, no alpha is written, which also keeps the list
		// index in range.
		if (_textStep >= _textList.Count)
		{
			return;
		}

		_elapsedTime += Time.deltaTime;
		float changeTime = 0.0f;

		switch (_textStatus)
		{
		case TextStatus.FadeIn:
			changeTime = _fadeInOutTime;
			// Alpha is elapsed time over fade time: with the default 0.1s, 0.05s elapsed gives
			// 0.5.
			_textList[_textStep].alpha = _elapsedTime / changeTime;
			break;
		case TextStatus.Pause:
			changeTime = _textPauseTime;
			_textList[_textStep].alpha = 1.0f;
			break;
		case TextStatus.FadeOut:
			changeTime = _fadeInOutTime;
			_textList[_textStep].alpha = 1 - (_elapsedTime / changeTime);
			break;	
		}

		// FadeIn and Pause reset the timer here; FadeOut leaves that to NextStep, so each label
		// takes fade plus pause plus fade (2.2s by default).
		if (changeTime <= _elapsedTime)
		{
			switch (_textStatus)
			{
			case TextStatus.FadeIn:
				_elapsedTime = 0;
				_textStatus = TextStatus.Pause;
				break;
			case TextStatus.Pause:
				_elapsedTime = 0;
				_textStatus = TextStatus.FadeOut;
				break;
			case TextStatus.FadeOut:
				NextStep();
				break;	
			}
		}
	}
	#endregion

	#region Public Method

	/// <summary>
	/// ScreenClickボタン時の処理.
	/// </summary>
	public void ClickScreen()
	{
		NextStep();
	}

	/// <summary>
	/// Skipボタン時の処理.
	/// </summary>
	public void ClickSkip()
	{
		ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
	}

	#endregion

	#region Private Method

	/// <summary>
	/// Step初期設定.
	/// </summary>
	private void SetStep()
	{
		// The image is swapped only if it is inactive, so labels 1 and 2 keep image 0.
		if (!_sceneList[_sceneStep].activeSelf)
		{
			if (_sceneStep != 0)
			{
				NGUITools.SetActive(_sceneList[_sceneStep - 1], false);
			}
			NGUITools.SetActive(_sceneList[_sceneStep], true);

			if (_sceneStep == 0)
			{
				// This assumes at least three labels.
				for (int i = 0; i < 3; ++i)
				{
					_textList[i].gameObject.SetActive(false);
				}
			}
		}
		// Only a newly shown label restarts at FadeIn.
		if (!_textList[_textStep].gameObject.activeSelf)
		{
			if (_textStep != 0)
			{
				NGUITools.SetActive(_textList[_textStep - 1].gameObject, false);
			}
			NGUITools.SetActive(_textList[_textStep].gameObject, true);
			_textStatus = TextStatus.FadeIn;
		}
	}

	/// <summary>
	/// 次のStepへ
	/// </summary>
	private void NextStep()
	{
		_elapsedTime = 0;
		_textStep++;

		// Labels 0–2, 3–5 and 6–8 map to images 0, 1 and 2.
		switch (_textStep)
		{
		case 0: case 1: case 2:
			_sceneStep = 0;
			break;
		case 3: case 4: case 5:
			_sceneStep = 1;
			break;
		case 6: case 7: case 8:
			_sceneStep = 2;
			break;
		// This returns before SetStep, so label 9 is never indexed.
		case 9:
			ClassSingleton<SceneLoader>.Instance.IsFirstLoading = true;
			ClassSingleton<SceneLoader>.Instance.DoTerritoryBGMWhenOpen = true;
			ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
			return;
		default:
			break;
		}

		SetStep();
	}
	#endregion
	
	/// <summary>
	/// テキストの状態
	/// </summary>
	private enum TextStatus
	{
		FadeIn,   //フェードイン
		Pause,  //フェード停止
		FadeOut   //フェードアウト
	}
}
