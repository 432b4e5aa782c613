/*
 * Sends HTTP requests through Unity's WWW class from static code by hosting each request's
 * coroutine on a new throwaway GameObject that is destroyed when it finishes. Post and Get request
 * Domain plus the given path, with Data as form fields; GetTexture loads the response into a given
 * texture. Each request waits up to a timeout and reports through the callback: text requests pass
 * the body or a failure JSON, texture requests pass "1" or null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class URLRequest {

    public static string Domain;
    public static string DirectoryPath;
    public static string PingFile;

    public static void Post(string URL, Dictionary<string, string> Data, WWWCallBack CallBack = null, WWWErrorCallBack ErrorCallBack = null) {

        // The host object lives until the request ends; each call creates a new one.
        GameObject obj = new GameObject("url_" + URL);
        MonoBehaviourEmpty m = obj.AddComponent<MonoBehaviourEmpty>();

        m.StartCoroutine(IRequest(URL, Data, CallBack, obj));
    }

    public static void Get(string URL, WWWCallBack CallBack = null, WWWErrorCallBack ErrorCallBack = null) {

        GameObject obj = new GameObject("Co-routine (GET)");
        obj.AddComponent<MonoBehaviourEmpty>().StartCoroutine(IRequest(URL, null, CallBack, obj));
    }

    public static void GetTexture(string URL, Dictionary<string, string> Data, Texture2D texture=null, WWWCallBack CallBack = null, WWWErrorCallBack ErrorCallBack = null)
    {
        GameObject obj = new GameObject("Co-routine (Texture)");
        obj.AddComponent<MonoBehaviourEmpty>().StartCoroutine(IRequestTexture(URL, Data, CallBack, obj, texture));
    }

    static IEnumerator IRequest(string File, Dictionary<string, string> Data = null, WWWCallBack CallBack = null, GameObject TempObject = null) {

        float timeOut = 5f;

        WWW www;

        // A non-null Data turns the request into a form POST; with null it is a plain GET.
        if (Data != null) {

            WWWForm form = new WWWForm();

            foreach (KeyValuePair<string, string> entry in Data) {
                form.AddField(entry.Key, entry.Value);
            }

            www = new WWW(Domain + "/" + File, form);
        } else {
            www = new WWW(Domain + "/" + File);
        }

        // Time is counted by adding frame deltas, so the 5 s limit follows Time.timeScale and is
        // checked before each wait; a request still running after about 5 s of game time is given
        // up.
        float timer = 0f;
        bool failed = false;

        while (!www.isDone) {

            if (timer > timeOut) {

                failed = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        if (failed) {

            if (CallBack != null) {
                CallBack("{\"success\":\"0\"}");
            }

        } else if (www.isDone) {

            if (CallBack != null) {

                string wwwTest = www.text;

                // An empty body is reported with the same failure JSON as a timeout, so callers
                // see one shape for both.
                if (wwwTest == "") {
                    CallBack("{\"success\":\"0\"}");
                }
                else {
                    CallBack(wwwTest);
                }

            }

        } else {

            CallBack("{\"success\":\"0\"}");

        }

        // Disposing after the callback frees the request even when it timed out; the host object
        // is then destroyed so nothing lingers.
        www.Dispose();

        if (TempObject != null) {
            Object.Destroy(TempObject);
        }
    }

    static IEnumerator IRequestTexture(string File, Dictionary<string, string> Data = null, WWWCallBack CallBack = null, GameObject TempObject = null, Texture2D texture=null) {

        // Texture requests give up sooner, after about 3 s.
        float timeOut = 3f;

        WWW www;

        if (Data != null) {

            WWWForm form = new WWWForm();

            foreach (KeyValuePair<string, string> entry in Data) {
                form.AddField(entry.Key, entry.Value);
            }

            www = new WWW(Domain + "/" + File, form);
        } else {
            www = new WWW(Domain + "/" + File);
        }

        float timer = 0f;
        bool failed = false;

        while (!www.isDone) {

            if (timer > timeOut) {

                failed = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        if (failed) {

            // WWW Failed
            if (CallBack != null) {
                CallBack(null);
            }


        } else if (www.isDone) {

            if (CallBack != null) {

                // The image is decoded into the caller's texture, which is filled in place; the
                // callback's "1" only signals success.
                www.LoadImageIntoTexture(texture);
                CallBack("1");
            }

        } else {

            CallBack(null);

        }

        www.Dispose();

        if (TempObject != null) {
            Object.Destroy(TempObject);
        }
    }
}
