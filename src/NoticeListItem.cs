using UnityEngine;

public class NoticeListItem : MelmevoListItem<NoticeListData> {

    public UILabel _labelNotice;



	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void ImportData(int index, NoticeListData data)
    {
        base.ImportData(index, data);

        // The label is only updated when base.ImportData leaves _data set.
        if (_data != null)
        {
            _labelNotice.text = data.strNotice;
        }
    }
}
