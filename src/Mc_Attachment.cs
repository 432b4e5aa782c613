/*
 * Tags an object with a Customizer.Type and an inspector-assigned sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mc_Attachment : MonoBehaviour
{
    public Customizer.Type type;
    public Sprite sprite;
}
