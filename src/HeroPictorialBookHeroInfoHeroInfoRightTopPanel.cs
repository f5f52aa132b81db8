using UnityEngine;

/// <summary>
/// HeroPictorialBookHeroInfoHeroInfoRightTopPanel.
/// </summary>
[System.Serializable]
class HeroPictorialBookHeroInfoHeroInfoRightTopPanel
{
	// ----------------------------------------
	[SerializeField] UILabel					_takeWaysLabel;

	
	// ----------------------------------------
	public void Open( PictorialBookHeroData data )
	{
		CSVData heroData				= ClassSingleton<CSVDataManager>.Instance.GetData( "hero" );

		string takeways					= Util.GetTextFromCSV( heroData, data.ID, "GAIN_INFO_ID" );
		// If there is no gain text, the label keeps whatever it showed for the previous hero.
		if( string.IsNullOrEmpty( takeways ) == true )
		{
			Debug.LogError( "HeroPictorialBookHeroInfoHeroInfoRightTopPanel.Open, dataid:" + data.ID + ", key column:GAIN_INFO_ID" );
			return;
		}

		// 줄바꿈이 들어가 있어 이걸 기준으로 잡고 텍스트를 나누어 준다.
		string[] takeWaysSplit			= takeways.Split( '/' );
		
		// Example: "Shop/Event" becomes "[ff5050]1.[ffffff]Shop\n[ff5050]2.[ffffff]Event". Each
		// entry gets a red number followed by white text.
		takeways			= string.Empty;

		for( int continueIndex = 0; continueIndex < takeWaysSplit.Length; ++continueIndex )
		{
			// 0번 인덱스에서는 와꾸를 맞추지 않습니다.
			if( continueIndex != 0 )
			{
				// 위에 바로 텍스트를 붙이기 때문에 텍스트 중간에 입력될 단어 안이기에 \n을 맨 처음에 넣진 않습니다.
				takeways		= string.Format( "{0}[ff5050]{1}.[ffffff]{2}", takeways, continueIndex + 1, takeWaysSplit[continueIndex] );
			}
			else
			{
				takeways		= string.Format( "[ff5050]{0}.[ffffff]{1}", continueIndex + 1, takeWaysSplit[continueIndex] );
			}

			// A newline goes between entries, never after the last one.
			if( continueIndex != ( takeWaysSplit.Length - 1 ) )
			{
				takeways		= string.Format( "{0}\n", takeways );
			}
		}

		_takeWaysLabel.text				= takeways;
	}
}
