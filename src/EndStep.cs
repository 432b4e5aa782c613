/*
 * Tints the step's bottom and top parts with the theme colors when they are assigned, then calls
 * its LineDrawer's GlowColorOn on Start.
 */
using UnityEngine;

public class EndStep : MonoBehaviour
{
    public GameObject bottomObject;
    public GameObject topObject;


    private void Start()
    {
        if (bottomObject != null)
        {
            bottomObject.GetComponent<Renderer>().material.color = ThemeManager.GetBottomBlockColor;
        }

        if (topObject != null)
        {
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        }

        GetComponent<LineDrawer>().GlowColorOn(0.2f, 0f);
    }
}
