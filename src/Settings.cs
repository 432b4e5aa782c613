/*
 * Holds run-time switches for rendering and timing. Most switches read the current value and write
 * its opposite, so each call flips the state. Shadows, vsync, time scale and frame rate change
 * global QualitySettings, Time or Application values, while the post-processing switches edit the
 * profile on Camera.main at each call.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Singleton of the tester tools: graphics toggles, time speed, target FPS and the tester panel.
/// Its object also carries the FPSDisplay that HomePanel turns on and off.
/// </summary>
public class Settings : MonoBehaviour
{
    public static Settings instance;

    public GameObject testPanel;
    public GameObject rain;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        testPanel.SetActive(false);
    }

    public void ShadowOn()
    {
        QualitySettings.shadows = ShadowQuality.All;
    }

    public void ShadowOff()
    {
        QualitySettings.shadows = ShadowQuality.Disable;
    }

    public void ShadowOnOff()
    {
        // Any level other than Disable, such as HardOnly, counts as on, so the next call turns
        // shadows off.
        if (QualitySettings.shadows == ShadowQuality.Disable)
            ShadowOn();
        else
            ShadowOff();
    }

    public void TestModeOnOff()
    {
        testPanel.SetActive(!testPanel.activeSelf);
    }

    /// <summary>
    /// Cycles the game speed 1x -> 2x -> 4x -> 1x.
    /// </summary>
    public void ChangeTimeSpeed()
    {
        // A scale set elsewhere also ends up in the cycle: 0.5 goes to 1, 2, 4, then 1, and 3 goes
        // to 6, then 1.
        if (Time.timeScale >= 4)
            Time.timeScale = 1;
        else
            Time.timeScale *= 2;
    }

    PostProcessingBehaviour PostProcessing
    {
        // The camera is looked up at every access, so each switch acts on whichever camera is
        // tagged MainCamera at that moment.
        get { return Camera.main.GetComponent<PostProcessingBehaviour>(); }
    }

    public void PostProccesingOnOff()
    {
        PostProcessing.enabled = !PostProcessing.enabled;
    }

    public void AmbientOcculisionOnOff()
    {
        PostProcessing.profile.ambientOcclusion.enabled = !PostProcessing.profile.ambientOcclusion.enabled;
    }

    public void ColorGradientOnOff()
    {
        PostProcessing.profile.colorGrading.enabled = !PostProcessing.profile.colorGrading.enabled;
    }

    public void VignetteOnOff()
    {
        PostProcessing.profile.vignette.enabled = !PostProcessing.profile.vignette.enabled;
    }

    public void BloomOnOff()
    {
        PostProcessing.profile.bloom.enabled = !PostProcessing.profile.bloom.enabled;
    }

    public void SetTargetFPS(int value)
    {
        Application.targetFrameRate = value;
    }

    public void RainOnOff()
    {
        rain.SetActive(!rain.activeSelf);
    }

    public void VsycOnOff()
    {
        // This switches between 0 (no wait for the vertical blank) and 1 (wait for every one); any
        // other count becomes 0.
        QualitySettings.vSyncCount = QualitySettings.vSyncCount == 0 ? 1 : 0;
    }
}
