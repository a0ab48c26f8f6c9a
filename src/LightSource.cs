/*
 * Marks a point of light for the LightController, which reads Active, the offset position and the
 * two scales that multiply its inner and outer ring sizes. The source registers itself while
 * enabled.
 */
using UnityEngine;

public class LightSource : MonoBehaviour {
    public bool Active = true;
    public FloorInfo FloorInfo;
    public float BrightSizeScale = 1f;
    public float DimSizeScale = 1f;
    public Vector3 Offset;

    public Vector3 GetPosition() {
        return this.transform.position + this.Offset;
    }

    void Start() {
        // Set from the parent hierarchy in Start, which runs after OnEnable has already registered
        // the source.
        this.FloorInfo = GetComponentInParent<FloorInfo>();
    }

    void OnEnable() {
        Singleton<LightController>.Instance.Register(this);
    }

    void OnDisable() {
        if (Singleton<LightController>.Instance != null) {
            Singleton<LightController>.Instance.Unsubscribe(this);
        }
    }

    void OnDestroy() {
        if (Singleton<LightController>.Instance != null) {
            Singleton<LightController>.Instance.Unsubscribe(this);
        }
    }
}
