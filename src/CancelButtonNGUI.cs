/*
 * Keeps an NGUI cancel widget on screen next to the building being placed and ends placement when
 * clicked. AttachBuildingObject must supply the building first, because Start reads its layer to
 * find the world camera and Update follows its transform. Each frame the building's corner point
 * goes from world space to a viewport position under the world camera, then to world space under
 * the GUI camera. OnClick tears down the placement state held by BuildControl and closes the
 * window.
 */
using UnityEngine;

public class CancelButtonNGUI : MonoBehaviour
{
    public Camera worldCamrera= null;
    public Camera guiCamrera = null;
	public GameObject attachObject = null;
    Transform followTransform = null;
	private int attachsize;
	
	private void Start ()
    {
        worldCamrera = NGUITools.FindCameraForLayer(attachObject.layer);
        guiCamrera = NGUITools.FindCameraForLayer( this.gameObject.layer );
    }
	
	void Update()
	{
		if(attachObject == null)
		{
			return;
		}

		// Uses half the tile height size as the offset, with integer division. A size of 3 gives
		// 1, so the point is x - 1 and z + 1.
		Vector3 screenPos = new Vector3(followTransform.position.x - (attachsize / 2), followTransform.position.y, followTransform.position.z + (attachsize / 2));
		Vector3 pos = guiCamrera.ViewportToWorldPoint(worldCamrera.WorldToViewportPoint(screenPos));
		// Zeroing z keeps the widget on the GUI plane whatever depth the GUI camera's conversion
		// returns.
		pos.z = 0;
		
		this.gameObject.transform.position = pos;
		// Applies a fixed nudge of -30 in x and +20 in y on top of the projected position, every
		// frame.
		NGUIMath.MoveWidget(this.GetComponent<UIRect>(), -30f, 20f);		
	}

	//キャンセルButtonを押した場合
	public void OnClick()
	{
		GameObject targetObject = GameObject.Find("BuildController");
		
		targetObject.GetComponent<BuildControl>().SetOpenUI(false);
		
		//置く場所がないオブジェクトを消す(ゴミが残らないように)
		targetObject.GetComponent<BuildControl>().DeleteDummyObject();
		// Cleared after the dummies are deleted, so BuildControl starts the next placement from
		// zero.
		targetObject.GetComponent<BuildControl>()._previousDummyCount = 0;
		
		//ウィンドウを閉じる (ビルドモードを終了)
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    //このスクリプトがくっついているNGUIWidgetを位置を設定する.
    public void AttachBuildingObject(GameObject building)
	{
		attachObject = null;
		attachObject = building;
		
		//これから設置する建築物のGameObjectそのものが入っている
		followTransform = attachObject.transform;
		
		//タイルサイズ(H)の大きさ.
     	attachsize = attachObject.GetComponent<BuildingObject>().TileSizeH;
	}
}
