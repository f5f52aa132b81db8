/*
 * Holds one chat line (sender name, level and text), and a list item copies those three fields
 * into its labels, showing the level as a decimal number.
 */
using UnityEngine;

public class ChatData
{
	/// <summary>
	/// The parameterless constructor gives empty strings and level zero instead of nulls.
	/// </summary>
	public ChatData() {
		strName = string.Empty;
		nLevel = (System.Int16)0;
		strChat = string.Empty;
	}
	public ChatData(string strName, System.Int16 nLevel, string strChat) {
		this.strName = strName;
		this.nLevel = nLevel;
		this.strChat = strChat;
	}
	public string strName { get; set; }
	public System.Int16 nLevel { get; set; }
	public string strChat { get; set; }
}

public class ChatList : MelmevoList<ChatData> { }

public class ChatListItem : MelmevoListItem<ChatData> {
	[SerializeField]
	private UILabel strNameLabel;
	[SerializeField]
	private UILabel strLevelLabel;
	[SerializeField]
	private UILabel strChatLabel;

	public override void ImportData(int index, ChatData data) {
		base.ImportData(index, data);
		if(_data != null) {
			strNameLabel.text = data.strName;
			strLevelLabel.text = data.nLevel.ToString();
			strChatLabel.text = data.strChat;
		}
	}
}
