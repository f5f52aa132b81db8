/*
 * Keeps one shared cache of parsed CSV tables, keyed by file name. ImportData either loads a text
 * asset from Resources at DataFolderPath plus the name, or takes raw text, and parses it into a
 * CSVData only once. GetData returns the cached table, or null if that name was never imported.
 * DataFolderPath must be set before the Resources-based import, because the load path is simply
 * the folder prefix joined to the name.
 */
using System.Collections.Generic;
using UnityEngine;


public class CSVDataManager : ClassSingleton<CSVDataManager>
{
	private Dictionary<string, CSVData> _repo;
	
	private string _dataFolderPath = string.Empty;
	
	public string DataFolderPath
	{
		get { return _dataFolderPath; }
		set { _dataFolderPath = value; }
	}
	
	public CSVDataManager()
	{
		_repo = new Dictionary<string, CSVData>();
	}

	public void ImportData(string fileName)
	{
		TextAsset file = Resources.Load(DataFolderPath + fileName) as TextAsset;
		
		if (file != null && !string.IsNullOrEmpty(file.text))
		{
			// A name that is already cached keeps its first table, so a later import under the
			// same name is ignored.
			if (!_repo.ContainsKey(fileName))
			{
				CSVData data = new CSVData(fileName, file.text);
				_repo.Add(fileName, data);
			}
			return;
		}
		// Reached only when the asset is missing or its text is empty; nothing is cached.
		Debug.LogError("CSVDataManager.ImportData, Error occor : " + fileName);
	}

	public void ImportData(string fileName, string data)
	{
		if (!_repo.ContainsKey(fileName))
		{
			CSVData csvData = new CSVData(fileName, data);
			_repo.Add(fileName, csvData);
		}
	}

	public CSVData GetData(string fileName)
	{
		CSVData result = null;
		if (_repo.ContainsKey(fileName))
		{
			result = _repo[fileName];
		}
		
		return result;
	}
}
