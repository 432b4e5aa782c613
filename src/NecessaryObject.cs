/*
 * A collectible that starts endless bobbing and spinning in Start. When a Player-tagged collider
 * enters its trigger, it adds one gold, spawns the particle under the inner object's parent, plays
 * two sounds and hides the inner object.
 */
using DG.Tweening;
using UnityEngine;
public class NecessaryObject : MonoBehaviour
{
    public ParticleSystem particle;
    public GameObject innerObject;

    void Start()
    {
        playAnimation();
    }
    public void Take()
    {
        GoldManager.instance.IncreaseGoldCount(1);
        Instantiate(particle, innerObject.transform.parent);
        SoundManager.instance.PlaySound("neccessaryGet");
        SoundManager.instance.PlaySound("blockDrag");
        innerObject.SetActive(false);
    }

    private void playAnimation()
    {
        // Yoyo moves to local y 0.3 and back every 2 s; Incremental adds 90 degrees about y per
        // loop, so the turn never snaps back.
        transform.DOLocalMoveY(.3f, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        transform.DOLocalRotate(new Vector3(0f, 90, 0f), 2f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Take();
        }
    }
}
