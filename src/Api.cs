/*
 * Sends player telemetry to a game server as form POSTs and keeps the identity the server issues
 * in PlayerPrefs. A persistent singleton registers in Awake and posts a user hit on Start. The
 * userID and hash from the reply are saved and attached to every later request. All requests go
 * through PostRequest, which fills the endpoint into the url template and passes either the
 * response body or a fixed failure JSON to an optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Api : MonoBehaviour
{
    public static Api instance;
    /// <summary>
    /// The {0} placeholder receives the endpoint name, so "user/hit" becomes …/api/user/hit. Awake
    /// also copies this template into URLRequest.Domain.
    /// </summary>
    [SerializeField] private string url = "https://api.game-server.example/api/{0}";
    public UserHitRetrieved userHitRetrieved;
    public RequestResponse requestResponse;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
        URLRequest.Domain = url;
    }
    private void Start()
    {
        sendUserDetail(delegate (UserHit UserHit)
        {
            Debug.Log("asdadsa");

        });

    }
    /// <summary>
    /// Uses a 2-second timeout. On a network or HTTP error the callback receives {"success":false},
    /// so callers that parse the JSON still get success = false instead of an empty body.
    /// </summary>
    IEnumerator PostRequest(string query, WWWForm data, RequestResponse requestResponse = null)
    {
        UnityWebRequest www = UnityWebRequest.Post(string.Format(url, query), data);
        www.timeout = 2;
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            if (requestResponse != null)
            {
                requestResponse("{\"success\":false}");
            }
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            if (requestResponse != null)
            {
                requestResponse(www.downloadHandler.text);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// The callback is stored in the userHitRetrieved field, so each call replaces the previous
    /// one.
    /// </summary>
    public void sendUserDetail(UserHitRetrieved callback)
    {
        userHitRetrieved = callback;
        WWWForm form = new WWWForm();
        form.AddField("lang", Application.systemLanguage.ToString());
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("version",Config.version.ToString());
        form.AddField("platform", Application.platform.ToString());



        StartCoroutine(PostRequest("user/hit", form, delegate (string response)
        {
            UserHit userHit = JsonUtility.FromJson<UserHit>(response);

            // Only a successful reply overwrites the stored identity, so a failed request keeps
            // the previous userID and hash.
            if (userHit.success)
            {
                PlayerPrefs.SetString("Game.userID", userHit.userID);
                PlayerPrefs.SetString("Game.hash", userHit.hash);
            }
            if (userHitRetrieved != null)
            {
                userHitRetrieved(userHit);
            }

            Debug.Log(response);
        }));
    }

    /// <summary>
    /// Fire-and-forget, like the other send methods below: no callback is given, so the reply is
    /// only logged.
    /// </summary>
    public void sendLevelSecond(int levelID,int second)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("levelID", levelID.ToString());
        form.AddField("second", second.ToString());

        StartCoroutine(PostRequest("user/level/second", form));
    }

    public void sendInAppPurchase(string productID)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("productID", productID.ToString());
        StartCoroutine(PostRequest("user/inapp/purchase", form));
    }

    public void sendAdAction(string adType,string action)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("ad_Type", adType.ToString());
        form.AddField("action", action.ToString());
        StartCoroutine(PostRequest("user/ad/action", form));
    }


    public void sendHintUsed(int levelID)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("levelID", levelID.ToString());
        StartCoroutine(PostRequest("user/hint/used", form));
    }

    public void sendLevelDiffuculty(int levelID, int difficulty)
    {
       

        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("Game.hash"));
        form.AddField("userID", PlayerPrefs.GetString("Game.userID"));
        form.AddField("levelID", levelID.ToString());
        form.AddField("difficulty", difficulty.ToString());

        StartCoroutine(PostRequest("level/test/update/difficulty", form));
    }

}
public class ApiObjects
{
    public UserHit userHit;

}
/// <summary>
/// The field names match the JSON keys that JsonUtility.FromJson maps onto them.
/// </summary>
public class UserHit
{
	public bool success;
	public string hash;
	public string userID;
}
public class ApiResponse
{
	public bool success;
}
