/*
 * Waits until FirebaseManager reports the remote config fetched, then applies it through Config.
 * It then loads the scene Config.WorldID gives asynchronously, copying load progress into this
 * object's Image fill each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingBar : MonoBehaviour
{
    private Image loading_image;

    void Awake()
    {
        loading_image = gameObject.GetComponent<Image>();
    }
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        yield return new WaitUntil(() => FirebaseManager.instance.isRemoteConfigFetched);
        Config.SetRemoteConfigValues();
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(Config.WorldID);
        while(!asyncOperation.isDone)
        {
            loading_image.fillAmount = asyncOperation.progress;
            yield return null;
        }
    }
}
