/*
 * Fills this object with a vertical column of copies of a template button when the scene starts,
 * one copy per count of animations.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeathButtonControl : MonoBehaviour
{
    public int countOfAnimations;
    public Button button;

    // Start is called before the first frame update
    void Start()
    {
        for (int x = 0; x < countOfAnimations; x++)
        {
            float buttonHeight = button.GetComponent<RectTransform>().sizeDelta.y;

            // Rows start 115 units up and step by the template's height; with a height of 30, the
            // third copy (x = 2) sits at y = 175.
            Vector2 pos = new Vector2(0, 115 + (buttonHeight * x));

            Button currentButton = Instantiate(button, pos, Quaternion.identity);
            RectTransform newRect = currentButton.GetComponent<RectTransform>();

            currentButton.transform.SetParent(gameObject.transform);
            newRect.anchoredPosition = pos;
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
