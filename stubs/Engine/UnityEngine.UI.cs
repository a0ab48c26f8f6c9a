// Stand-in for UnityEngine.UI: graphics hold their text, colour, sprite and fill and draw nothing;
// Button, Slider and Selectable keep Unity's events and keyboard navigation (a move picks the
// nearest interactable Selectable in that direction). Written from the game's callers.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1;
        Sprite _overrideSprite;

        public Sprite sprite;

        // Shown instead of sprite while set; reads back the sprite that is shown.
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1;
        public float minHeight = -1;
    }

    public class ScrollRect : UIBehaviour
    {
        float _verticalNormalizedPosition;

        // 0 is the bottom, 1 the top; the content cannot move past either end.
        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler
    {
        public bool interactable = true;

        // Interactable unless it or a CanvasGroup above it says otherwise.
        public bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                        return false;
                    if (group.enabled && group.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Vector3 direction;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: direction = new Vector3(0, 1, 0); break;
                case MoveDirection.Down: direction = new Vector3(0, -1, 0); break;
                case MoveDirection.Left: direction = new Vector3(-1, 0, 0); break;
                case MoveDirection.Right: direction = new Vector3(1, 0, 0); break;
                default: return;
            }
            Selectable next = FindSelectable(direction);
            if (next != null)
                next.Select();
        }

        // The active interactable Selectable that lies most nearly along direction and closest.
        Selectable FindSelectable(Vector3 direction)
        {
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = 0;
            foreach (var candidate in FindObjectsOfType<Selectable>())
            {
                if (candidate == this || !candidate.isActiveAndEnabled || !candidate.IsInteractable())
                    continue;
                Vector3 offset = candidate.transform.position - from;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0)
                    continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }
            return best;
        }
    }

    public class Button : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Press();
        }

        void Press()
        {
            if (isActiveAndEnabled && IsInteractable())
                onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float _value;

        public float minValue = 0;
        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        // Kept between minValue and maxValue; a change tells the listeners.
        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == _value)
                    return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        // Left and right step the value by a tenth of its range; up and down move the selection.
        public override void OnMove(AxisEventData eventData)
        {
            if (eventData.moveDir == MoveDirection.Left && IsInteractable())
                value -= (maxValue - minValue) * 0.1f;
            else if (eventData.moveDir == MoveDirection.Right && IsInteractable())
                value += (maxValue - minValue) * 0.1f;
            else
                base.OnMove(eventData);
        }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // The point under screenPoint on the rectangle's plane; with no camera (an overlay canvas)
        // screen and world coordinates are the same.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect.position.z;
            if (cam == null)
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            else
                worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
            return true;
        }
    }
}
