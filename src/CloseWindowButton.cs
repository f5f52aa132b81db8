/*
 * Acts as the building window's X button. In the CATEGORY state it closes the whole window, in the
 * BUILDINGLIST state it returns to the category view, and in any other state it does nothing.
 */
using UnityEngine;

// 建築物ウィンドウを閉じるボタン
public class CloseWindowButton : MonoBehaviour
{
	// このボタンは建築物一覧から他のカテゴリーに移動する時使うボタンでもある.
	// 建築物一覧から他のカテゴリーに移動するときのみ使われるので、
	// CategoryWindowを親に持っていない場合は、単純ウィンドウを閉じるボタンの機能のみを果たす

	//建築物ウィンドウ
	[SerializeField] private BuildingWindow _parentUI = null;

	private void Start ()
    {
    
    }

	private void Update ()
    {
		
	}

	//XButtonを押した場合
	public void CloseWindow()
	{
		if(_parentUI._State == BuildingWindow.WindowState.CATEGORY)
		{
			LimitedSingleton<UIManager>.Instance.CloseWindow();
		}
		else if(_parentUI._State == BuildingWindow.WindowState.BUILDINGLIST)
		{
			_parentUI.ChangeWindow(BuildingWindow.WindowState.CATEGORY);
		}
	}
}
