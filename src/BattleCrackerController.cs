/*
 * While bUpdateStart is set, spawns clones of random particle prefabs from listCracker at random
 * local positions and destroys each clone once it has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCrackerController : MonoBehaviour
{

    public List<ParticleSystem> listCracker;

    ParticleSystem ptCurrent1;
    ParticleSystem ptCurrent2;

    float fUpdateTime = 0;

    bool bIsOdd = true;
    public bool bUpdateStart = false;

    public int nMinX = -500;
    public int nMaxX = 500;
    public int nMinY = -350;
    public int nMaxY = 350;

    List<ParticleSystem> listUpdatedCracker = new List<ParticleSystem>();
	// Use this for initialization
	void Start ()
	{
	    // A tiny timestamp, so the first spawn fires on the first Update after bUpdateStart is
	    // set.
	    fUpdateTime = Time.deltaTime;
	}

    void SetCracker()
    {
        // The next spawn is 0.5 to 2 seconds later; X falls in [-500, 500] and Y in [-350, 350].
        fUpdateTime = Time.time + Random.Range(0.5f, 2f);
        
        int nRandom = Random.Range(0, listCracker.Count);
        ParticleSystem clone = (ParticleSystem) GameObject.Instantiate(listCracker[nRandom]);
        clone.transform.parent = transform;
        clone.transform.localPosition = new Vector3(Random.Range(-500, 500f), Random.Range(-350, 350f), 0);
        clone.Play();

        listUpdatedCracker.Add(clone);
    }

    void CheckRemove()
    {
        // Removes at most the first finished effect per call, so RemoveAt never shifts an index
        // the loop still uses.
        for (int i = 0; i < listUpdatedCracker.Count; i++)
        {
            if (listUpdatedCracker[i].IsAlive())
                continue;

            GameObject.Destroy(listUpdatedCracker[i].gameObject);
            listUpdatedCracker.RemoveAt(i);
            return;

        }
    }
	// Update is called once per frame
	void Update ()
	{
	    if (!bUpdateStart)
	        return;
        
        CheckRemove();

	    if (fUpdateTime > Time.time)
	        return;

	    SetCracker();
	}
}
