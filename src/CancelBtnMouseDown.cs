/*
 * Parses CSV text into an in-memory table and serves typed lookups by row ID and column name. The
 * constructor maps each trimmed header name to its column index and stores each data row as a list
 * of trimmed cells, keyed by the integer in its first column. Every getter combines the two maps:
 * the header gives the column index and the ID gives the row. Missed lookups return an empty
 * string, -1, false or null instead of throwing. Group queries filter rows either by ID range or
 * by a column's integer value.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Pairs a row ID with one column's cell; GetIDColumnValues builds one per row.
/// </summary>
public class CSVIDColumnRetuner
{
	public int nKey = 0;
	public string strColumn = string.Empty;	
}


public class CSVData
{
	/// <summary>
	/// Column names of the data tables.
	/// </summary>
	public static class Key
	{
		public const string ICON = "ICON";
		public const string NAME_ID = "NAME_ID";
		public const string TYPE_NAME_ID = "TYPE_NAME_ID";
		public const string PROFILE_ID = "PROFILE_ID";
		public const string SKILL_NAME_ID = "SKILL_NAME_ID";
		public const string SKILL_LEVEL = "SKILL_LEVEL";
		public const string POWER_INFO_ID = "POWER_INFO_ID";
		public const string STRUCTURE_LEVEL_REQUIRED = "STRUCTURE_LEVEL_REQUIRED";
		public const string COUNT_LIMIT = "COUNT_LIMIT";
	}

	private string strFileName;
	/// <summary>
	/// Trimmed header name to zero-based column index.
	/// </summary>
	private Dictionary<string, int> _header;
	/// <summary>
	/// Row ID to all of that row's cells, including the ID cell at index 0.
	/// </summary>
	private Dictionary<int, List<string>> _data;
	
	public CSVData(string strFileName, string csvData)
	{
		this.strFileName = strFileName;
		
		// Splits on '\n' only; the per-cell Trim later strips surrounding whitespace such as a
		// trailing '\r'.
		string[] Lines = csvData.Split('\n');

		// With one line or fewer, both maps stay null.
		if (Lines.Length > 1) // Data exists
		{
			_header = new Dictionary<string, int>();
			_data = new Dictionary<int, List<string>>();
			var headers = Lines[0].Split(','); // Add header first
			for (int i = 0; i < headers.Length; i++)
			{
				var name = headers[i].Trim();
				if (_header.ContainsKey(name))
				{
					// Overlapping columns
					Debug.LogError("CSVData.CSVData, " + strFileName + "'s " + name + "column is exist");
					// A duplicate header stops parsing early, so no rows are loaded and the header
					// map holds only the columns before the duplicate.
					return;
				}
				else
				{
					_header.Add(headers[i].Trim(), i);
				}
			}

			for (int i = 1; i < Lines.Length; i++)
			{
				var columns = Lines[i].Split(',');
				//First Column
				if (columns[0] == string.Empty)
				{
					// Do not add data
					continue;
				}
				else
				{
					var list = new List<string>();
					for (int j = 0; j < columns.Length; j++)
					{
						list.Add(columns[j].Trim());
					}

					// The first cell becomes the key: a non-numeric ID makes Convert.ToInt32
					// throw, and a repeated ID makes Dictionary.Add throw.
					_data.Add(System.Convert.ToInt32(columns[0]), list);
				}
			}
		}
	}

	//Taxonomy row by hierarchy, Retuner Key: id, Value: row values
	public Dictionary<int, List<string>> GetRowWithGroup(int nGroup, int nDivide)
	{
		// Integer division buckets the IDs. With nDivide 1000, IDs 2000 to 2999 give 2, so nGroup
		// 2 selects them. An nDivide of zero throws DivideByZeroException.
		Dictionary<int, List<string>> csvRetuner = new Dictionary<int, List<string>>();

		foreach(KeyValuePair<int, List<string>> elem in _data)
		{
			if(elem.Key/nDivide == nGroup)
			{
				csvRetuner.Add(elem.Key, elem.Value);
			}
		}
		return csvRetuner;
	}

	//Taxonomy Column by group, Retuner Key: id, Value: row values
	public Dictionary<int, List<string>> GetRowWithGroup(string strColumn, int nGroup)
	{
		Dictionary<int, List<string>> csvRetuner = new Dictionary<int, List<string>>();

		int nColumIndex = 0;

		// An unknown column yields an empty result.
		if(_header.TryGetValue(strColumn, out nColumIndex) == false)
		{
			return csvRetuner;
		}

		foreach(KeyValuePair<int, List<string>> elem in _data)
		{
			// Every row's cell in this column must parse as an integer, or Convert throws.
			if(System.Convert.ToInt32(elem.Value[nColumIndex]) == nGroup)
			{
				csvRetuner.Add(elem.Key, elem.Value);
			}
		}
		return csvRetuner;
	}

	public int Count
	{
		get { return _data.Values.Count; }
	}

	public string GetStringValue(int id, string header)
	{
		string value = string.Empty;
		// Both an unknown column and an unknown ID give an empty string, which is the same result
		// as a blank cell.
		if (_header.ContainsKey(header) && _data.ContainsKey(id))
		{
			value = _data[id][_header[header]];
		}
		return value;
	}

	public int GetIntValue(int id, string header)
	{
		string strValue = GetStringValue(id, header);
		// Empty input yields -1, the same value as a stored -1.
		if (strValue != string.Empty)
		{
			try
			{
				return System.Convert.ToInt32(strValue);
			}
			catch (System.OverflowException excep)
			{
				Debug.LogWarning(string.Format("{0} is ous of range type", strValue));
			}
			catch (System.FormatException excep)
			{
				Debug.LogWarning(string.Format("{0} value is worng type format", strValue));
			}
		}
		return -1;
	}

	public long GetLongValue(int id, string header)
	{
		string strValue = GetStringValue(id, header);
		if (strValue != string.Empty)
		{
			try
			{
				return System.Convert.ToInt64(strValue);
			}
			catch (System.OverflowException excep)
			{
				Debug.LogWarning(string.Format("{0} is ous of range type", strValue));
			}
			catch (System.FormatException excep)
			{
				Debug.LogWarning(string.Format("{0} value is worng type format", strValue));
			}
		}
		return -1L;
	}
	public float GetFloatValue(int id, string header)
	{
		string strValue = GetStringValue(id, header);
		if (strValue != string.Empty)
		{
			try
			{
				// Parsed as a double and then narrowed; values beyond float range become infinity
				// rather than raising OverflowException.
				return (float)(System.Convert.ToDouble(strValue));
			}
			catch (System.OverflowException excep)
			{
				Debug.LogWarning(string.Format("{0} is ous of range type", strValue));
			}
			catch (System.FormatException excep)
			{
				Debug.LogWarning(string.Format("{0} value is worng type format", strValue));
			}
		}
		return -1.0f;
	}

	public double GetDoubleValue(int id, string header)
	{
		string strValue = GetStringValue(id, header);
		if (strValue != string.Empty)
		{
			try
			{
				return System.Convert.ToDouble(strValue);
			}
			catch (System.OverflowException excep)
			{
				Debug.LogWarning(string.Format("{0} is ous of range type", strValue));
			}
			catch (System.FormatException excep)
			{
				Debug.LogWarning(string.Format("{0} value is worng type format", strValue));
			}
		}
		// The float -1 widens to the double -1.
		return -1.0f;
	}

	public bool GetBoolValue(int id, string header)
	{
		string strValue = GetStringValue(id, header);
		// Only these six exact spellings count as true; anything else, including a missing cell,
		// is false.
		if(strValue == "true" || strValue == "True" || strValue == "TRUE" || strValue == "1" || strValue == "t" || strValue == "T")
		{
			return true;
		}
		return false;
	}
	
	public string[] GetRowValues(int id)
	{
		if(_data.ContainsKey(id))
		{
			// Returns a fresh array with the ID at index 0, or null for an unknown ID.
			return _data[id].ToArray();
		}
		return null;
	}
	
	public string[] GetColumnValues(string header)
	{
		if(_header.ContainsKey(header))
		{
			List<string> values = new List<string>();
			// Values come out in the dictionary's enumeration order.
			foreach(List<string> list in _data.Values)
			{
				values.Add(list[_header[header]]);
			}
			
			return values.ToArray();
		}
		
		return null;
	}
		
	public List<CSVIDColumnRetuner> GetIDColumnValues(string header)
	{
		if(_header.ContainsKey(header))
		{
			List<CSVIDColumnRetuner> values = new List<CSVIDColumnRetuner>();
			foreach(KeyValuePair<int, List<string>> elem in _data)
			{
				CSVIDColumnRetuner Retuner = new CSVIDColumnRetuner();
				Retuner.nKey = elem.Key;
				Retuner.strColumn = elem.Value[_header[header]];

				values.Add(Retuner);
			}
			
			return values;
		}
		
		return null;
	}
	
	public List<string>[] GetAllValues()
	{
		// An empty table gives null, not an empty array.
		if(_data.Values.Count > 0)
		{
			List<string>[] result = new List<string>[_data.Values.Count];
			_data.Values.CopyTo(result, 0);
			return result;
		}
		return null;
	}
	
	public int FindID(int rowNumber)
	{
        // Walks the keys in enumeration order and returns the one at position rowNumber. For
        // example, if the keys enumerate as 10, 20, 30, then FindID(1) returns 20 and FindID(3)
        // returns -1.
        int count = 0;
        
        foreach(int key in _data.Keys)
        {
            if(count == rowNumber)
            {
                return key;
            }
            
            ++count;
        }
        
        return -1;
    }
	
	public int[] GetColumnInSameValueID(string header, string value)
	{
        if(_header.ContainsKey(header))
        {
			List<int> IDGroups = new List<int>();
			
            foreach(KeyValuePair<int, List<string>> elem in _data)
            {
                // Exact, case-sensitive comparison against the trimmed cell.
                if(elem.Value[_header[header]] == value)
                {
                    IDGroups.Add(elem.Key);
                }
            }
            
            return IDGroups.ToArray();
        }
		
        // An unknown column gives null, while a known column with no matches gives an empty array.
        return null;
	}

	public bool ContainsID(int id)
	{
		return _data.ContainsKey(id);
	}
}
