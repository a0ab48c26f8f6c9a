/*
 * Moves and scales a cursor toward a selected Transform over TransitionTime seconds. Select
 * records the current size and target, then Update interpolates position and the X and Y scale
 * each frame and snaps to the target's position and rotation once the time is up. Width comes from
 * the target's TextMesh character count when it has one, otherwise from its scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCursor : MonoBehaviour
{
    public float lengthCoefficent;

    public float X;
    public float Y;
    public float Z;

    public float sizeOffset;
    public float TransitionTime;
    public Transform SelectedItem;

    private Transform startTransform;
    private Transform endTransform;
    private float startWidth;
    private float endWidth;

    private float startHeight;
    private float endHeight;

    float startTime;

    void Start()
    {
        BeginLerpingCursor(SelectedItem);
    }

    void Update()
    {
        // Fraction of the transition elapsed; with TransitionTime 0.5 and 0.25 s gone, t is 0.5.
        float t = (Time.time - startTime) / TransitionTime;
        if (t < 1)
        {
            transform.position = Vector3.Lerp(startTransform.position, endTransform.position, t);

            X = Mathf.Lerp(startWidth, endWidth, t);
            Y = Mathf.Lerp(startHeight, endHeight, t);
        }
        else if (t >= 1)
        {
            transform.rotation = endTransform.rotation;
            transform.position = endTransform.position;
        }

        // Z is never interpolated; it keeps its inspector value.
        transform.localScale = new Vector3(X, Y, Z);
    }

    public void Select(Transform target)
    {
        SelectedItem = target;
        BeginLerpingCursor(SelectedItem);
    }

    private void BeginLerpingCursor(Transform target)
    {
        TextMesh targetText = target.GetComponentInChildren<TextMesh>();
        if (targetText == null)
        {
            endWidth = target.localScale.x + sizeOffset;
            endHeight = target.localScale.y + sizeOffset;
        }
        else
        {
            // Example: "Play" has 4 characters, so with lengthCoefficent 0.5 and sizeOffset 0.2
            // the width is 2.2; height always comes from the target's scale.
            endWidth = targetText.text.Length * lengthCoefficent + sizeOffset;
            endHeight = target.localScale.y + sizeOffset;
        }

        startWidth = X;
        startHeight = Y;

        // startTransform references the cursor's own Transform, so each Update interpolates from
        // wherever the cursor currently is.
        startTransform = transform;
        endTransform = target;
        startTime = Time.time;
    }
}
