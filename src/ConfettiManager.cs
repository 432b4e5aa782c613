/*
 * Shows the confetti object for five seconds and then hides it, keeping a single instance that
 * survives scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfettiManager : MonoBehaviour
{
    public static ConfettiManager instance;
    public GameObject Confetti;
    public ParticleSystem confettiParticle;
    void Awake()
    {
        if (instance==null) {
            instance = this;
        }
        else if (instance!=this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        ActivateConfetti(false);
    }


    public void ActivateConfetti(bool isActive){
        Confetti.SetActive(isActive);
        if(isActive){
            // A new burst replaces the earlier timer, so it is shown for its full five seconds.
            StopAllCoroutines();
            StartCoroutine(stopConfetti(5));
        }
    }

    /// <summary>
    /// Calls ActivateConfetti(false), which hides the object and starts no new timer.
    /// </summary>
    IEnumerator stopConfetti(float duration){
        yield return new WaitForSeconds(duration);
        ActivateConfetti(false);
    }
}
