/*
 * Declares a component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine.UI;
using UnityEngine;

public class PanelContentScaler : MonoBehaviour
{
}
