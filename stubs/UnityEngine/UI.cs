// Stand-in for UnityEngine.UI (and CanvasGroup): plain UI components holding their state; the grid lays out its children.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>Interactable itself and not blocked by an enabled CanvasGroup on it or a parent.</summary>
        public bool IsInteractable()
        {
            if (!interactable)
                return false;
            // A group that blocks no raycasts also disables here, unlike Unity, whose
            // IsInteractable looks only at the groups' interactable flags.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && (!group.interactable || !group.blocksRaycasts))
                        return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        /// <summary>
        /// Places the active children in rows from the top left (cell centres, y downwards) and gives
        /// them the cell size. A flexible grid fits as many columns as this rect's width holds.
        /// </summary>
        void LateUpdate()
        {
            int count = 0;
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf)
                    count++;
            if (count == 0)
                return;
            int columns;
            if (constraint == Constraint.FixedColumnCount)
                columns = constraintCount;
            else if (constraint == Constraint.FixedRowCount)
                columns = (count + constraintCount - 1) / Math.Max(1, constraintCount);
            else
            {
                RectTransform own = GetComponent<RectTransform>();
                float width = own != null ? own.sizeDelta.x : 0f;
                columns = (int)((width + spacing.x + 0.001f) / (cellSize.x + spacing.x));
            }
            columns = Math.Max(1, columns);
            int index = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                RectTransform rect = child.GetComponent<RectTransform>();
                if (!child.gameObject.activeSelf || rect == null)
                    continue;
                int column = index % columns, row = index / columns;
                rect.anchoredPosition = new Vector2(column * (cellSize.x + spacing.x) + cellSize.x / 2f,
                    -(row * (cellSize.y + spacing.y) + cellSize.y / 2f));
                rect.sizeDelta = cellSize;
                index++;
            }
        }
    }
}
