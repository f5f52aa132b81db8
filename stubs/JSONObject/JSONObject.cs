// Stand-in for the JSONObject library: a JSON object read from text, with fields added and written back as JSON text (by System.Text.Json).
using System.Text.Json.Nodes;

public class JSONObject
{
	JsonObject _fields;

	/// <summary>
	/// Reads a JSON object. maxDepth, storeExcessLevels and strict are accepted for the callers' sake; the whole text is read.
	/// </summary>
	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
	{
		_fields = JsonNode.Parse(str).AsObject();
	}

	public void AddField(string name, string val)
	{
		_fields[name] = val;
	}

	public override string ToString()
	{
		return _fields.ToJsonString();
	}
}
