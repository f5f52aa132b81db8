/*
 * Keeps an NGUI confirm widget pinned over a building being placed and passes the confirm press to
 * the scene's BuildControl. AttachBuildingObject, called from OnControlShown or by the install
 * window, sets the transform to follow and its horizontal tile size. Update then maps a corner
 * point from the world camera into GUI camera space every frame. SetBuild asks BuildControl to
 * place the building, closes the UI window only when placement succeeds, and then clears the
 * open-UI flag.
 */
using UnityEngine;

public class ConfirmButton : MonoBehaviour 
{	
	public Camera mainCamrea;
	public Camera worldCamrera;
	public Camera guiCamrera;
	
	public GameObject attachObject;
	private Transform followTransform;
	private int attachsize = 0;
	
	private BuildControl Buildingcontroller;
	

	void OnEnable()
	{	
	}
	
	void OnDisable()
	{

	}
	
	void Start()
	{
		GameObject obj = GameObject.Find("BuildController");
		Buildingcontroller = obj.GetComponent<BuildControl>();
		
		// Start needs attachObject already assigned, because the world camera is looked up from
		// its layer.
		worldCamrera = NGUITools.FindCameraForLayer(attachObject.layer);		
		guiCamrera = NGUITools.FindCameraForLayer (gameObject.layer);
	}

	// Update is called once per frame
	void Update () 
	{
		if(attachObject == null) return;
		
		// Integer division: a tile size of 3 shifts the point by 1 toward -x and by 1 toward +z.
		Vector3 position = new Vector3((followTransform.position.x-attachsize/2), followTransform.position.y, followTransform.position.z+attachsize/2); //건물의 높이는 무시
		Vector3 guiPosition = guiCamrera.ViewportToWorldPoint(worldCamrera.WorldToViewportPoint(position));
		guiPosition.z=0;
		gameObject.transform.position = guiPosition;	
		
		NGUIMath.MoveWidget(GetComponent<UIRect>(), 30f, 20f);
	}
	
	public void SetBuild()
	{
		GameObject obj = GameObject.Find("BuildController");		
		if(obj.GetComponent<BuildControl>().BuilidLocate() == true)
		{
			LimitedSingleton<UIManager>.Instance.CloseWindow();	
			
		}
		obj.GetComponent<BuildControl>().SetOpenUI(false);
	}
		
	public void AttachBuildingObject(GameObject building)
	{	
		attachObject = null;
		attachObject = building;
		
		followTransform = attachObject.transform;
		
		attachsize = attachObject.GetComponent<BuildingObject>().TileSizeH;
	}
	
	public void OnControlShown()
	{
		AttachBuildingObject(Buildingcontroller.GetIndicatorObject());
		Debug.Log("confirm button shown : " + Buildingcontroller.GetIndicatorObject().name);
	}
}
