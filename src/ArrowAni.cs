using UnityEngine;

public class ArrowAni : MonoBehaviour {

    /// <summary>
    /// Public so each instance can set it in the Inspector.
    /// </summary>
    public float _time;
    
    public void Awake()
    {
       
    }

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
    }
}
