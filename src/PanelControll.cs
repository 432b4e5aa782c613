using UnityEngine;

public class PanelControll : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
   
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Flips this panel's own active state; the call has to come from elsewhere, since Update stops
    /// running once it is inactive.
    /// </summary>
    public void PanelToggle()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
