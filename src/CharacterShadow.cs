/*
 * Spawns the shared shadow prefab as a child at this object's origin on Start; SetActive before
 * that has no effect because the shadow does not yet exist.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{
    private GameObject ShadowVisual;

    // Start is called before the first frame update
    void Start()
    {
        Spawn();
    }

    private void Spawn()
    {
        var prefab = Singleton<EffectFactory>.Instance.ActorShadowPrefab;
        ShadowVisual = Instantiate(prefab, transform);
        ShadowVisual.transform.localPosition = Vector3.zero;
    }

    public void SetActive(bool active)
    {
        if (ShadowVisual != null)
        {
            ShadowVisual.SetActive(active);
        }
    }
}
