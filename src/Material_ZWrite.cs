/*
 * At start, sets _ZWrite to 1 on the material of each renderer in this object and its children.
 */
using UnityEngine;

public class Material_ZWrite : MonoBehaviour
{
    void Start()
    {
        foreach(Renderer renderer in transform.GetComponentsInChildren<Renderer>())
        {
            renderer.material.SetFloat("_ZWrite", 1);
        }
    }
}
