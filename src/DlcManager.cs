/*
 * Queues named data tasks and, once bUpdateStart is set, imports all of them in a single
 * UpdateProcess call. For each queued name it reads a text asset from the "data" bundle, keeps the
 * text in m_LoadedData and passes it to CSVDataManager. It then empties the queue, clears
 * bUpdateStart and sets bAllCompleted. The object survives scene loads, and Clear resets it for
 * another round.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlcManager : MonoSingleton<DlcManager>
{
	class DlcObject
	{
		public WWW wwwDown;
		public string strTask;
	}
	Dictionary<string, int> m_DownloadingWWWs = new Dictionary<string, int>();
	Dictionary<string, string> m_LoadedData = new Dictionary<string, string>();
	public bool bUpdateStart = false;
	public bool bAllCompleted = false;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	public void Clear()
	{
		bUpdateStart = false;
		bAllCompleted = false;
		m_DownloadingWWWs.Clear();
		m_LoadedData.Clear();
	}

	//매 프레임 체크해야합니다.
	public void UpdateProcess()
	{
		if (this.bUpdateStart == false)
			return;

		List<string> wwwList = new List<string>();
		foreach (KeyValuePair<string, int> pair in m_DownloadingWWWs)
		{
			string strFilePath = pair.Key;
			string strData = MonoSingleton<AssetController>.UniqueInstance.GetAsset<TextAsset>("data", pair.Key, true).text;
			// Dictionary.Add throws on a name already in m_LoadedData, so a name loaded earlier
			// can be queued again only after Clear.
			m_LoadedData.Add(pair.Key, strData);
			ClassSingleton<CSVDataManager>.Instance.ImportData(pair.Key, strData);
			wwwList.Add(pair.Key);
		}

		// Entries are removed in a second pass because changing a dictionary while a foreach is
		// enumerating it throws.
		foreach (var item in wwwList)
		{
			int temp = m_DownloadingWWWs[item];
			m_DownloadingWWWs.Remove(item);
		}

		if (m_DownloadingWWWs.Count == 0)
		{
			bUpdateStart = false;
			bAllCompleted = true;
		}
	}

	public void AddTask(string strTask)
	{
		if (m_DownloadingWWWs.ContainsKey(strTask))
			return;

		m_DownloadingWWWs.Add(strTask, 0);
	}
}
