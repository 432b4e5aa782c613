using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeriodicShake : MonoBehaviour
{

    public float duration = 0.5f;
    public float speed = 3.0f;
    public float magnitude = 0.1f;

    public bool test = false;

    /// <summary>
    /// Stops any running shake first so two never fight over the camera.
    /// </summary>
    public void PlayShake()
    {
        StopAllCoroutines();
        StartCoroutine("Shake");
    }

    void Update()
    {
        // Ticking test in the Inspector plays the shake once.
        if (test)
        {
            test = false;
            PlayShake();
        }
    }

    IEnumerator Shake()
    {

        float elapsed = 0.0f;

        // A random phase gives each shake a different path.
        float randomStartX = Random.Range(-1000.0f, 1000.0f);
        float randomStartY = Random.Range(-1000.0f, 1000.0f);

        // Restored when the shake ends.
        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Full strength for the first 75% of the duration, then linear fade to zero: at 87.5%
            // damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = Mathf.Sin(randomStartX + percentComplete * speed);
            float beta = Mathf.Cos(randomStartY + percentComplete * speed);

            alpha *= magnitude * damper;
            beta *= magnitude * damper;

            // X and Y are overwritten by the offset, so the camera shakes around the world origin,
            // not around its own position.
            Camera.main.transform.position = new Vector3(alpha, beta, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;

    } 

}
