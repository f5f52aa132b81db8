/*
 * Loads the territory scene additively, then destroys a fixed list of named objects, asks the
 * build controller to set up the terrain and destroys its own GameObject. Awake first sets the
 * scene name, non-directional lightmaps and a white ambient light, and logs an error if no build
 * controller is assigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TerritoryLoadScene : MonoBehaviour {
	
    private AsyncOperation _asyncOperation;
    
    private string _TerrainSceneName;

    public GameObject _BuildController;

    private string[] _toDeleteObjectName = {	"FPSCounter",
													"arrow", 
													"terrain_wall_lv01", 
													"terrain_wall_lv02", 
													"terrain_wall_lv03",
													"building",
													"test unit",
													"stone",
													"terrain_wall_lv01_props",
													"terrain_wall_lv02_props",
													"terrain_wall_lv03_props",
        											"lordcastle_lv01",
        											"lordcastle_lv02",
        											"lordcastle_lv03"};

	void Awake()
	{	
		_TerrainSceneName = "territory01";

		LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
		RenderSettings.ambientLight = new Color (1, 1, 1, 1);

        if(_BuildController == null)
        {
            Debug.LogError("BuildController is null");
        }
	}
	// Use this for initialization
    void Start () 
    {
	}

	IEnumerator LoadingTerritoryScene()
	{
		_asyncOperation = SceneManager.LoadSceneAsync(_TerrainSceneName, LoadSceneMode.Additive);
		
		// Waits one frame at a time until the additive load reports it is done.
		while(!_asyncOperation.isDone)
		{
			yield return null;
		}
		
		DoCompleteLoading();
	}

    public void DoCompleteLoading()
    {
        foreach (string objName in _toDeleteObjectName)
        {
            // GameObject.Find returns one active object with that name; names that are not found
            // are skipped.
            GameObject obj = GameObject.Find(objName);
            if (obj == null)
            {
                continue;
            }
            Destroy(obj);
        }

        // Needs an assigned build controller that carries a BuildControl component.
        _BuildController.GetComponent<BuildControl>().InitTerrain();

        // The loader removes its own GameObject once the terrain is set up.
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
