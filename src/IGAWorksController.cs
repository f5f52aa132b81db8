/*
 * Unity singleton component that connects the IGAWorks Android plugin to the app lifecycle. It
 * starts the plugin on Awake, maps pause and resume to ending and starting sessions, and reports
 * purchases through Adbrix.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class IGAWorksController : MonoSingleton<IGAWorksController>
{
    public IGAWorksController()
    {
        
    }

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityPluginAOS.Common.startApplication();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// On the ONE store build the product ID gets a suffix, so "item01" is reported as
    /// "item01_OneStore".
    /// </summary>
    public void SendInAppPurchase(string strID)
    {
        //원 스토어의 경우 끝에 _OneStore를 추가한다.
        if(Util.IsOneStore())
        {
            IgaworksUnityPluginAOS.Adbrix.buy(strID + "_OneStore");
        }
        else
        {
            IgaworksUnityPluginAOS.Adbrix.buy(strID);
        }
        
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            Debug.Log("go to Background");
            IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            Debug.Log("go to Foreground");
            IgaworksUnityPluginAOS.Common.startSession();
        }
    }
}
