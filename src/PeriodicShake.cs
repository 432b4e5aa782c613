/*
 * Shakes the main camera around where it stood, in a coroutine that PlayShake restarts and that
 * the test flag can fire from the inspector; each frame adds damped sine and cosine offsets to x
 * and y, then the camera is put back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeriodicShake : MonoBehaviour
{

    public float duration = 0.5f;
    public float speed = 3.0f;
    public float magnitude = 0.1f;

    public bool test = false;

    // Kept while a shake runs, so a shake started over it returns the camera to the same place.
    Vector3 originalCamPos;
    /// <summary>
    /// True from the first frame of a shake until it ends; a restart that cuts a shake short leaves
    /// it set, so the saved position is not overwritten by a shaken one.
    /// </summary>
    bool isShaking;

    public void PlayShake()
    {
        StopAllCoroutines();
        StartCoroutine("Shake");
    }

    void Update()
    {
        if (test)
        {
            test = false;
            PlayShake();
        }
    }

    IEnumerator Shake()
    {

        float elapsed = 0.0f;

        float randomStartX = Random.Range(-1000.0f, 1000.0f);
        float randomStartY = Random.Range(-1000.0f, 1000.0f);

        if (!isShaking)
        {
            originalCamPos = Camera.main.transform.position;
        }
        isShaking = true;

        while (elapsed < duration)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Damper stays 1 until 75% done, then falls linearly to 0; at 87.5% it is 1 -
            // clamp(3.5 - 3) = 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = Mathf.Sin(randomStartX + percentComplete * speed);
            float beta = Mathf.Cos(randomStartY + percentComplete * speed);

            alpha *= magnitude * damper;
            beta *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + alpha, originalCamPos.y + beta, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        isShaking = false;

    } 

}
