/*
 * Logs the distance between objects A and B every frame, in edit mode as well as play mode, and
 * stays silent until both are assigned.
 */
using UnityEngine;

/// <summary>
///     This is a debug utitlity. Useful for logging distance in the editor
/// </summary>
[ExecuteInEditMode]
public class DistanceCheck : MonoBehaviour
{
    public GameObject A;
    public GameObject B;
    // Update is called once per frame
    void Update()
    {
        if(A == null || B == null)
        {
            return;
        }
        
        var distance = Vector3.Distance(A.transform.position, B.transform.position);

        Debug.Log(string.Format("distance: {0}", distance));
    }
}
