/*
 * Keeps this object active only if DebugControls is set when Start runs.
 */
using UnityEngine;

public class DebugGameObject : MonoBehaviour
{
    public void Start()
    {
        gameObject.SetActive(DebugController.Instance.DebugControls);
    }
}
