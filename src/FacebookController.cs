/*
 * Runs the Facebook login chain for the game and caches the player's profile, the friend list and
 * profile pictures. StartFacebookLogin initialises the SDK if needed; OnFBLogin then sets a flag
 * that the next OnGUI call turns into a read-permission login. Each SDK response goes through
 * CheckFBResult before the next request is made: permissions, then /me, then friends with
 * pictures, then taggable_friends, and finally the player's picture is downloaded by a coroutine.
 * The profile dictionary and the two photo pools are shared state that the later steps and the
 * lookup methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

public class FacebookController : MonoSingleton<FacebookController>
{
    public FacebookController()
    {
        // Fills profile with "0" values so every key the lookups read exists before any login.
        Reset();
    }

    private void Awake()
    {
        // Keeps the controller, and with it the cached profile and photos, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    public delegate void PrintProcess(string message);
    public delegate void CompleteProcess(string message);
    /// <summary>
    /// Called with a stage name at each step ("Init", "OnLoggedIn", "APICallback" and others) and
    /// invoked without a null check, so it must be assigned before StartFacebookLogin;
    /// OnCompleteCallback is likewise invoked unchecked once the player's photo has loaded.
    /// </summary>
    public PrintProcess OnProcessCallback = null; // 프로세스 처리 후 호출되는 콜백
    public CompleteProcess OnCompleteCallback = null; // 프로세스 처리 후 호출되는 콜백
    public PrintProcess OnTestProcessCallback = null; // 프로세스 처리 후 호출되는 콜백
    public int nRequestLoginCount = 0;
    private bool bCallFBLogin = false;
    private bool bCallFBLoginForPublish = false;


    private string strFeedTitle = "Sngrts";

    // This Field is Alias of Facebook Real Name
    public string Username = null;
    public Texture UserTexture = null;
    public string UserTextureUrl = null;

    /// <summary>
    /// Friend id to picture URL, filled by DeserializeJSONFriends.
    /// </summary>
    public Dictionary<string, string> dictPhotoUrlPool = new Dictionary<string, string>();
    /// <summary>
    /// Facebook id to downloaded texture; the player's own picture is stored under profile["id"].
    /// </summary>
    public Dictionary<string, UnityEngine.Texture> dictPhotoPool = new Dictionary<string, UnityEngine.Texture>();

    public static bool IsSetInit = false;

    public Dictionary<string, string> profile {
        get;
        set;
    }

    List<object> friends {
        get;
        set;
    }

    List<object> friendsTaggable {
        get;
        set;
    }

    List<object> scores {
        get;
        set;
    }
    
    public void Reset()
    {
        // Keys that DeserializeJSONProfile does not find in a response keep these "0" values;
        // GetPhotoTexture and GetPhotoUrl return early for an id of "0".
        UserTextureUrl = "0";
        profile = new Dictionary<string, string>();
        profile["id"] = "0";
        profile["first_name"] = "0";
        profile["email"] = "0";
        profile["locale"] = "0";
        profile["access_token"] = "0";
        profile["pictureurl"] = "0";
    }

    private  void OnHideUnity(bool isGameShown)
    {
        // Freezes game time while the Facebook UI hides the game and restores normal speed when it
        // returns.
        Time.timeScale = isGameShown ? 1 : 0;
    }

    public void SetFacebookInit()
    {
        FB.Init(null, OnHideUnity, null);
    }

    public void Logout()
    {
        FB.LogOut();
    }

    public  void StartFacebookLogin()
    {
        // On first use OnFBLogin runs as the Init callback; otherwise it runs at once.
        if (FB.IsInitialized == false)
        {
            FB.Init(OnFBLogin, OnHideUnity, null);
            OnProcessCallback("Init");
        }
        else
        {
            OnFBLogin();
        }
    }

    #region CallFBLogin

    /* [Summary] 페이스북 로그인 시작 */
    private void CallFBLogin()
    {
        // Read permissions only; the result goes to PermissionCallback rather than LoginCallback.
        List<string> perms = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(perms, PermissionCallback);
    }

    /* [Summary] 페이스북 로그인 시작 */
    private void CallFBLoginForPublish()
    {
        // Uses the same PermissionCallback, so a successful publish login also continues into
        // OnLoggedIn.
        List<string> perms = new List<string>() { "publish_actions" };
        FB.LogInWithPublishPermissions(perms, PermissionCallback);
    }

    #endregion

    public void OnGUI()
    {
        // Only one flag is handled per OnGUI call, with the read-login flag checked first; both
        // branches end in SetInit, which requests read permissions.
        if (bCallFBLogin == true)
        {
            bCallFBLogin = false;
            SetInit();
        }
        else if(bCallFBLoginForPublish == true)
        {
            bCallFBLoginForPublish = false;
            SetInit();
        }
    }
    #region CallBack

    private void OnFBLogin()
    {
        // Whichever branch runs, the actual login is started later from OnGUI, not here.
        if (FB.IsLoggedIn == true)
        {
            // favorite, publish actions
            bCallFBLoginForPublish = true;
        }
        else
        {
            // email, public profile
            bCallFBLogin = true;
        }
    }

    private void SetInit()
    {
        CallFBLogin();
    }

    private bool CheckFBResult(IResult result)
    {
        // A failure shows one popup: null, an error (text formatted as "[error] raw"), or a
        // cancellation, checked in that order.
        bool bRet = true;
        if (result == null)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "result is null";
            param.delAction = null;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            bRet = false;
        }

        // The null guards keep a null result from reaching the property reads after its own popup.
        if (result != null && string.IsNullOrEmpty(result.Error) == false)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = String.Format("[{0}] {1}", result.Error, result.RawResult);
            param.delAction = null;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            bRet = false;
        }
        else if (result != null && result.Cancelled)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "Cancelled - Check log for details \n" + result.RawResult;
            param.delAction = null;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            bRet = false;
        }
        else
        {
        }

        // On any failure the saved login type is set back to "default" and flushed to disk, so it
        // applies even if the app closes.
        if (bRet == false)
        {
            PlayerPrefs.SetString("logintype", "default");
            PlayerPrefs.Save();  // PC에 
        }

        return bRet;
    }

    void LoginCallback(IResult result)
    {
        if (CheckFBResult(result) == false)
            return;

        // On success it asks for the granted permissions and continues in PermissionCallback.
        if (FB.IsLoggedIn)
        {
            /* [Summary] 권한 체크 */
            FB.API("/me/permissions", HttpMethod.GET, PermissionCallback);
        }
        else
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "Cannot login to Facebook. Please check your facebook account & password.";
            param.delAction = null;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        }
    }

    void PermissionCallback(IResult result)
    {
        if (CheckFBResult(result) == false)
            return;

        // 모든 권한 체크에 문제가 없는 경우
        if (string.IsNullOrEmpty(result.Error) == true && string.IsNullOrEmpty(result.RawResult) == false)
        {
            // CheckFBResult has already ruled out an error, so this branch is taken exactly when
            // RawResult is non-empty; otherwise the session is logged out.
            OnLoggedIn();
            OnProcessCallback("OnLoggedIn");
        }
        else
        {
            Debug.LogError("PermissionCallback:Error : " + result.Error);
            if (FB.IsLoggedIn)
                FB.LogOut();
        }
    }

    #endregion

    #region Initialize/Login

    /* [Summary] 페이스북 로그인 */
    public void OnLoggedIn()
    {
        // Requires a current access token, which exists once FB.IsLoggedIn is true.
        Debug.Log("Logged in. ID: " + AccessToken.CurrentAccessToken.UserId);

        FB.API("/me?fields=id,first_name,email,locale,picture&redirect=false", HttpMethod.GET, APICallback);
    }

    void APICallback(IResult result)
    {
        if (CheckFBResult(result) == false)
            return;

        DeserializeJSONProfile(result.RawResult);
        // Reads first_name after parsing, so it is "0" if the response had no such field.
        Username = profile["first_name"];

        // friends is assigned only in FriendAPICallback, which runs later, so this passes the list
        // from any earlier run, or null on the first run; profile is passed as the same dictionary
        // reference.
        UserManager.facebookFriends = friends;
        UserManager.facebookProfile = profile;

        OnProcessCallback("APICallback");


        FB.ActivateApp();

        string url = profile["pictureurl"];

        Debug.Log(url);
        // The friends{picture} request continues the chain in FriendAPICallback.
        FB.API("/me?fields=friends{picture}", HttpMethod.GET, FriendAPICallback);
    }

    void FriendAPICallback(IResult result)
    {
        OnProcessCallback("FriendAPICallback returned");

        if (CheckFBResult(result) == false)
            return;

        OnProcessCallback("FriendAPICallback");


        // Also adds each friend's picture URL to dictPhotoUrlPool before the taggable friends are
        // requested.
        friends = DeserializeJSONFriends(result.RawResult);

        FB.API("/me/taggable_friends", HttpMethod.GET, TaggableFriendAPICallback);
    }

    void TaggableFriendAPICallback(IResult result)
    {
        Debug.Log("TaggableFriendAPICallback");

        if (CheckFBResult(result) == false)
            return;

        OnProcessCallback("TaggableFriendAPICallback");

        string url = profile["pictureurl"];

        Debug.Log(url);
        
        // Starts the download by method name with one argument, so the coroutine's name and
        // signature must stay in step with this string.
        StartCoroutine("OnMyPhotoDownStart", url);
    }


    #endregion

    /* [Summary] 원하는 FacebookID에 대한 URL을 generate */
    public string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        // Example: ("123", 50, null, "square") gives
        // "/123/picture?g&width=50&type=square&redirect=false"; with no options the result is
        // "/123/picture?g&redirect=false".
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query = query == string.Empty ? "?g" : "?g" + query;
        return url + query + "&redirect=false";
    }

    #region Processes

    public void DeserializeJSONProfile(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object nameH;
        // Only keys present in the response overwrite profile; a value that is not a string throws
        // on the cast.
        if (responseObject.TryGetValue("first_name", out nameH))
        {
            profile["first_name"] = (string)nameH;
            TelraTix.Logger.Log(nameH);
        }

        object idH;
        if (responseObject.TryGetValue("id", out idH))
        {
            profile["id"] = (string)idH;
            TelraTix.Logger.Log(idH);
        }

        if (responseObject.TryGetValue("email", out idH))
        {
            profile["email"] = (string)idH;
            TelraTix.Logger.Log(idH);
        }

        if (responseObject.TryGetValue("locale", out idH))
        {
            profile["locale"] = (string)idH;
            TelraTix.Logger.Log(idH);
        }

        if (responseObject.TryGetValue("access_token", out idH))
        {
            profile["access_token"] = (string)idH;
        }

        if (responseObject.TryGetValue("picture", out idH))
        {
            Dictionary<string, object> PictureList = new Dictionary<string, object>();
            // With redirect=false the picture field is an object whose "data" member holds "url";
            // a missing data or url key throws KeyNotFoundException.
            PictureList = (Dictionary<string, object>)((Dictionary<string, object>)idH)["data"];

            string PictureURL = (string)PictureList["url"];
            profile["pictureurl"] = PictureURL;
        }
    }

    public List<System.Object> DeserializeJSONFriends(string response)
    {
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        // Expects the shape {"friends":{"data":[...]}}; a missing key throws, and a non-dictionary
        // value becomes null and then fails on the next index.
        var friendList = responseObject["friends"] as Dictionary<string, object>;
        var friendListDefail = friendList["data"] as List<object>;

        for (int i = 0; i < friendListDefail.Count; i++)
        {
            Dictionary<string, object> node = (Dictionary<string, object>)friendListDefail[i];
            object PictureObject;

            if (node.TryGetValue("picture", out PictureObject))
            {
                Dictionary<string, object> PictureList = new Dictionary<string, object>();
                PictureList = (Dictionary<string, object>)((Dictionary<string, object>)PictureObject)["data"];

                string PictureURL = (string)PictureList["url"];
                string Id = (string)node["id"];

                // Dictionary.Add throws on a duplicate id, for example when the same friend list
                // is parsed a second time.
                dictPhotoUrlPool.Add(Id, PictureURL);
            }
        }

        // Returns every friend node, including those without a picture.
        return friendListDefail;
    }

    IEnumerator OnMyPhotoDownStart(string url)
    {
        TelraTix.Logger.Log("OnPhotoDownStart start:" + url);
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;

        Texture2D textFb2 = new Texture2D(128, 128, TextureFormat.DXT1, false);

        OnProcessCallback("PhotodownComplete");
        // LoadImageIntoTexture resizes the texture to the downloaded image, so 128x128 is only its
        // size before loading.
        www.LoadImageIntoTexture(textFb2);
        UserTexture = textFb2;
        OnCompleteCallback(null);
        // The indexer overwrites any earlier texture for this id, unlike OnPhotoDownStart, which
        // keeps the first one.
        dictPhotoPool[profile["id"]] = UserTexture;

        if (OnTestProcessCallback != null)
            OnTestProcessCallback(null);
    }

    IEnumerator OnPhotoDownStart(string url, string strFacebookID)
    {

        TelraTix.Logger.Log("OnPhotoDownStart start:" + url);

        WWW www = new WWW(url);
        yield return www;

        Texture2D textFb2 = new Texture2D(128, 128, TextureFormat.DXT1, false);

        OnProcessCallback("PhotodownComplete");

        www.LoadImageIntoTexture(textFb2);
        // Keeps the first texture stored for an id, so a repeated download does not replace or
        // throw.
        if (!dictPhotoPool.ContainsKey(strFacebookID))
        {
            dictPhotoPool.Add(strFacebookID, textFb2);
        }
    }

    public void GetPhotoTexture(string strFacebookID, out Texture texPhoto)
    {
        // For id "0" the caller gets this new blank 128x128 texture; for an unknown id it gets
        // null.
        texPhoto = new Texture2D(128, 128);

        if (strFacebookID == "0")
            return;

        if (dictPhotoPool.TryGetValue(strFacebookID, out texPhoto) == false)
        {
            texPhoto = null;
        }
    }

    public void GetPhotoUrl(string strFacebookID, out string strUrl)
    {
        // For id "0" the result is an empty string; an unknown id gives null.
        strUrl = "";

        if (strFacebookID == "0")
            return;

        if (dictPhotoUrlPool.TryGetValue(strFacebookID, out strUrl) == false)
        {
            strUrl = null;
        }
    }

    #endregion

    public void TrainingOpenGraph()
    {

    }

}
