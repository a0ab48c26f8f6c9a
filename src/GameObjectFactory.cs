/*
 * Instantiates a prefab with no rotation, names the instance, and returns the requested component
 * from its root.
 */
using UnityEngine;

public static class GameObjectFactory
{
  public static T QuickSpawn<T>(GameObject prefabAsset) where T : Component
  {
    // The name defaults to the prefab's own name, which avoids the "(Clone)" suffix, and the
    // position defaults to the origin.
    return QuickSpawn<T>(prefabAsset, prefabAsset.name, Vector3.zero);
  }

  public static T QuickSpawn<T>(GameObject prefabAsset, Vector3 position) where T : Component
  {
    return QuickSpawn<T>(prefabAsset, prefabAsset.name, position);
  }

  public static T QuickSpawn<T>(GameObject prefabAsset, string name, Vector3 position) where T : Component
  {
    var go = GameObject.Instantiate(prefabAsset, position, Quaternion.identity);
    go.name = name;
    // Gives null when the root object has no component of type T.
    return go.GetComponent<T>();
  }
}
