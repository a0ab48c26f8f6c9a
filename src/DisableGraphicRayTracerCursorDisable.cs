using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GraphicRaycaster))]
public class DisableGraphicRayTracerCursorDisable : MonoBehaviour {

  GraphicRaycaster _Raycaster;

	// Use this for initialization
	void Start () {
    _Raycaster = GetComponent<GraphicRaycaster>();
	}
	
	// Update is called once per frame
	void Update () {
    _Raycaster.enabled = Cursor.visible;
	}
}
