/*
 * A world-space canvas of debug information that the debug UI toggle shows and hides.
 */
using UnityEngine;

public class DebugWorldCanvas : MonoBehaviour
{
    public void SetVisable(bool visable)
    {
        GetComponent<CanvasGroup>().alpha = visable ? 1 : 0;
    }
}
