using UnityEngine;

public class KillSwitch : MonoBehaviour
{

    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Sets isDead once on the frame the 1 key goes down.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            anim.SetBool("isDead", true);
        }   
        
    }
}
