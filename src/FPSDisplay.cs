/*
 * Draws a smoothed frame time and frame rate as white text in the top left corner, but only once
 * other code turns the component on, because Awake switches it off and Update and OnGUI do not run
 * while it is disabled.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Awake()
    {
        enabled = false;
    }
    
    void Update()
    {
        // Moves the average 10% toward each new unscaled frame time: an average of 0.016 and a
        // frame of 0.026 give 0.017.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        
        GUI.Label(rect, text, style);
    }
}
