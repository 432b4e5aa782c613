using UnityEngine;

public class AnimationControl : MonoBehaviour
{
    /// <summary>
    /// Empty means no Animator bool is set yet.
    /// </summary>
    string currentAnimation = "";

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clears the previous bool first so only one animation flag is true at a time.
    /// </summary>
    public void SetAnimation(string animationName)
    {
        if (currentAnimation != "")
        {
            GetComponent<Animator>().SetBool(currentAnimation, false);
        }
        GetComponent<Animator>().SetBool(animationName, true);
        currentAnimation = animationName;
    }

    /// <summary>
    /// Clears the flag but keeps currentAnimation, so the next SetAnimation clears it again
    /// harmlessly.
    /// </summary>
    public void SetAnimationIdle()
    {
        if (currentAnimation != "")
        {
            GetComponent<Animator>().SetBool(currentAnimation, false);
        }
    }

    public void SetDeathAnimation(int numOfClips)
    {
        // Integer Range excludes the max: numOfClips 3 gives 0, 1 or 2.
        int randomDeath = Random.Range(0, numOfClips);
        var variableName = "Death";

        // debug
        Debug.Log(randomDeath);

        // generate random death based on which player object
        GetComponent<Animator>().SetInteger(variableName, randomDeath);
    }
}
