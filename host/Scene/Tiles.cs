/*
 * The tile prefabs: the normal tile, the floor exit (a trap door with its cover and light), the
 * hidden door, the unlockable floor entrance, the pressure plate, the four traps and the hub's exits (cellblock,
 * hard-mode and character-selection entrances, credits). Each has a blank sprite; the trap doors and the pressure
 * plate have a sprite animator with the clips they play (the trap door's swing-open clip fires "DoorOpened").
 */
using UnityEngine;

public class Tiles
{
    public GameObject Normal;
    public GameObject Exit;
    public GameObject HiddenDoor;
    public GameObject UnlockableEntrance;
    public GameObject PressurePlate;
    public GameObject DamageTrap;
    public GameObject BlockerTrap;
    public GameObject GasTrap;
    public GameObject BreakawayTrap;
    public GameObject CellBlockEntrance;
    public GameObject HardModeEntrance;
    public GameObject CharacterSelectionEntrance;
    public GameObject Credits;

    public Tiles(BootScene scene, GameData data)
    {
        Normal = Tile<NormalTile>(scene, "Normal Tile").gameObject;
        Exit = TrapDoor<TrapDoorExitTile>(scene, data, "Exit Tile").gameObject;
        var hidden = TrapDoor<HiddenDoorTile>(scene, data, "Hidden Door Tile");
        hidden.RisingEffect = data.Effect();
        hidden.DoneRisingEffect = data.Effect();
        hidden.Visual = scene.Prefab("Visual", hidden.transform);
        hidden.ShakeGameObject = hidden.Visual;
        HiddenDoor = hidden.gameObject;
        UnlockableEntrance = TrapDoor<UnlockableFloorEntranceTile>(scene, data, "Unlockable Floor Entrance").gameObject;
        var plate = Tile<PressurePlateTile>(scene, "Pressure Plate Tile");
        plate.PressurePlateUpAnimationName = "Up";
        plate.PressurePlateDownAnimationName = "Down";
        Animator(plate, new tk2dSpriteAnimationClip { name = "Up" }, new tk2dSpriteAnimationClip { name = "Down" });
        PressurePlate = plate.gameObject;
        DamageTrap = Tile<DamageTrap>(scene, "Spike Trap").gameObject;
        BlockerTrap = Tile<BlockerTrap>(scene, "Blocker Trap").gameObject;
        var gas = Tile<StatusTrap>(scene, "Gas Trap");
        gas.GasStatusType = StatusTrapTypes.Confused;
        gas.TriggerEffect = data.Effect();
        GasTrap = gas.gameObject;
        BreakawayTrap = Tile<BreakawayTrap>(scene, "Breakaway Trap").gameObject;
        CellBlockEntrance = TrapDoor<CellBlockEntranceTile>(scene, data, "Cellblock Entrance").gameObject;
        HardModeEntrance = TrapDoor<HardModeEntranceTile>(scene, data, "Hard Mode Entrance").gameObject;
        CharacterSelectionEntrance = TrapDoor<CharacterSelectionEntranceTile>(scene, data, "Character Selection Entrance").gameObject;
        Credits = TrapDoor<CreditsTile>(scene, data, "Credits Tile").gameObject;
    }

    public static T Tile<T>(BootScene scene, string name) where T : TileBase
    {
        var go = scene.Prefab(name);
        Actors.Sprite(scene, go.transform);
        return BootScene.Add<T>(go);
    }

    static T TrapDoor<T>(BootScene scene, GameData data, string name) where T : TransitionTile
    {
        var tile = Tile<T>(scene, name);
        tile.LightSource = BootScene.Add<LightSource>(scene.Prefab("Light", tile.transform));
        tile.OpenTrapDownGlowEffect = BootScene.Add<ParticleSystem>(scene.Prefab("Glow", tile.transform));
        var cover = scene.Prefab("Cover", tile.transform);
        BootScene.Add<Rigidbody>(cover);
        BootScene.Add<PopOffEffect>(cover).SmokeTrailEffect = data.Effect();
        tile.TrapDoorCover = cover;
        tile.SwingOpenClipName = "SwingOpen";
        Animator(tile, new tk2dSpriteAnimationClip
        {
            name = tile.SwingOpenClipName,
            frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { eventInfo = "DoorOpened" } },
        });
        return tile;
    }

    /// <summary>
    /// A tk2d sprite animator beside the tile's sprite, playing the given clips.
    /// </summary>
    static void Animator(TileBase tile, params tk2dSpriteAnimationClip[] clips)
    {
        var sprite = tile.SpriteCtrl;
        sprite.spriteAnimator = BootScene.Add<tk2dSpriteAnimator>(sprite.gameObject);
        sprite.spriteAnimator.Library = BootScene.Add<tk2dSpriteAnimation>(sprite.gameObject);
        sprite.spriteAnimator.Library.clips = clips;
    }
}
