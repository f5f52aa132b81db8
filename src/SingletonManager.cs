/*
 * Keeps a registry of ResetableClass objects and clears them all at once through Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingletonManager
{
    private static List<ResetableClass> mlResetList = null;

    private static SingletonManager instance = null;
    public static SingletonManager UniqueInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new SingletonManager();
                // The list is created together with the instance, so AddResetObject always has a
                // list to add to.
                mlResetList = new List<ResetableClass>();
                mlResetList.Clear();
            }
            return instance;
        }
    }

    public void AddResetObject(ResetableClass resetObj)
    {
        mlResetList.Add(resetObj);
    }

    public void Reset()
    {
        // Reset 을 호출하여 모든 객체의 내용 Clear 
        foreach (ResetableClass resetObj in mlResetList)
        {
            // Runs ResetData in registration order; afterwards the registry is emptied, so objects
            // must register again, as GSingleton does on its next access.
            resetObj.ResetData();
        }

        // 매니저쪽 Clear
        mlResetList.Clear();
    }

}
