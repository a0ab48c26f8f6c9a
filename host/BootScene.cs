/*
 * The one scene of the game, built in code as Unity would load it. Every object is made under one
 * inactive root and the root is switched on at the end, so all scripts exist before the first
 * Awake runs, as in a loaded scene. Prefabs live under a second root that stays inactive: they
 * never wake and FindObjectOfType never finds them, while the clones that the game's Instantiate
 * calls make of them come out active. Tests build the same scene and read the same handles.
 */
using System.Linq;
using localization;
using UnityEngine;

public class BootScene
{
    public GameObject Root;
    public GameObject PrefabRoot;
    public GameData Data;
    public Camera Camera;
    public MasterGameStateController Master;

    public static BootScene Build(string leaderboardAddress = null)
    {
        var scene = new BootScene();
        scene.Root = new GameObject("Scene");
        scene.Root.SetActive(false);
        scene.PrefabRoot = new GameObject("Prefabs");
        scene.PrefabRoot.SetActive(false);

        scene.Data = GameData.Create(scene);
        CameraRig.Build(scene);
        Managers.Build(scene, leaderboardAddress);
        World.Build(scene);
        Ui.Build(scene);
        Inputs.Build(scene);
        Perks.Build(scene);

        scene.Root.SetActive(true);
        return scene;
    }

    /// <summary>
    /// An object of the scene, under the scene root unless a parent is given.
    /// </summary>
    public GameObject Object(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent != null ? parent : Root.transform, false);
        return go;
    }

    /// <summary>
    /// A prefab: an active object under the inactive prefab root, or under another prefab's object.
    /// </summary>
    public GameObject Prefab(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent != null ? parent : PrefabRoot.transform, false);
        return go;
    }

    /// <summary>
    /// A UI object (with a RectTransform) of the scene.
    /// </summary>
    public GameObject UiObject(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent != null ? parent : Root.transform, false);
        return go;
    }

    /// <summary>
    /// A UI prefab (with a RectTransform) under the prefab root, or under another prefab's object.
    /// </summary>
    public GameObject UiPrefab(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent != null ? parent : PrefabRoot.transform, false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static Component Add(GameObject go, System.Type type)
    {
        return go.AddComponent(type);
    }

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// The game state, the UI state, the floor, the player's tile (row, column) and health.
    /// </summary>
    public string Status()
    {
        var master = Singleton<MasterGameStateController>.Instance;
        var state = master != null && master.StateMachine != null ? master.StateMachine.State.ToString() : "-";
        var ui = UiStateController.Instance != null ? UiStateController.Instance.Current.ToString() : "-";
        var floor = Singleton<FloorController>.Instance != null && Singleton<FloorController>.Instance.CurrentFloor != null
            ? Singleton<FloorController>.Instance.CurrentFloor.Number.ToString()
            : "-";
        var tile = "-";
        var health = "-";
        var player = GameInfo.Player;
        if (player != null)
        {
            if (player.DominateSpace is TileBase playerTile && playerTile != null && playerTile.Cell != null)
                tile = playerTile.Row + "," + playerTile.Column;
            if (player.HealthCtrl != null)
                health = player.HealthCtrl.HealthPoints.value + "/" + player.HealthCtrl.HealthPoints.max;
        }
        return $"state={state} ui={ui} floor={floor} tile={tile} health={health}";
    }
}
