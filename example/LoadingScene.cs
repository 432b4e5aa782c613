using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// Build index 0: the loading bar and the singletons kept across scenes, as the scene file holds them.
/// </summary>
public static class LoadingScene
{
    public static readonly string[] SoundNames = { "blockDrag", "blockDrop", "neccessaryGet", "levelStart", "run", "music" };

    public static void Build(string serverUrl)
    {
        GameObject canvas = Ui("LoadingCanvas", null);
        Ui("LoadingBar", canvas.transform, typeof(Image), typeof(LoadingBar));

        Go("FirebaseManager", null, typeof(FirebaseManager));
        Api api = Go("Api", null).AddComponent<Api>();
        Set(api, "url", serverUrl + "api/{0}");
        Go("AdSystem", null, typeof(AdSystem));
        Go("Purchaser", null, typeof(Purchaser));
        Go("SceneChanger", null, typeof(SceneChanger));

        SoundManager sound = Go("SoundManager", null).AddComponent<SoundManager>();
        AudioClip[] clips = new AudioClip[SoundNames.Length];
        for (int i = 0; i < clips.Length; i++)
            clips[i] = AudioClip.Create(SoundNames[i]);
        sound.sounds = clips;
        sound.runSound = clips[4];
        sound.backgroundMusic = clips[5];

        // Prefab assets outlive the scene, so the popup prefab sits under a kept, inactive root.
        GameObject assets = Go("LoadingAssets", null);
        Object.DontDestroyOnLoad(assets);
        assets.SetActive(false);
        PopupManager popups = Ui("PopupManager", null).AddComponent<PopupManager>();
        popups.messagePopupPrefap = MessagePopupPrefab(assets.transform);

        ConfettiManager confetti = Go("ConfettiManager", null).AddComponent<ConfettiManager>();
        confetti.Confetti = Go("Confetti", confetti.transform);
        confetti.confettiParticle = confetti.Confetti.AddComponent<ParticleSystem>();
    }

    static GameObject MessagePopupPrefab(Transform parent)
    {
        GameObject root = Ui("MessagePopup", parent);
        MessagePopup popup = root.AddComponent<MessagePopup>();
        popup.Holder = Panel("Holder", root.transform);
        popup.messageText = Ui("Message", popup.Holder.transform).AddComponent<TextMeshProUGUI>();
        popup.OKButtonObject = Button("OK", popup.Holder.transform, popup, "OKButton");
        popup.OKButtonText = Label("Text", popup.OKButtonObject.transform, "OK");
        popup.NoButtonObject = Button("NO", popup.Holder.transform, popup, "NOButton");
        popup.NoButtonText = Label("Text", popup.NoButtonObject.transform, "NO");
        popup.CloseButton = Button("X", popup.Holder.transform, popup, "XButton");
        popup.ActionButton = popup.OKButtonObject;
        return root;
    }
}
