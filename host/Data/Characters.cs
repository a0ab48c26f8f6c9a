/*
 * The player characters: the shared player properties (every curve the identity from 0 to 1, so a
 * curve-driven duration or ease follows time), and one avatar per character id that the unlocks
 * name, each with its own PlayerAvatars value; the first is unlocked by default.
 * Each avatar's prefab is the player actor; its selector prefab stands in the character selection.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Characters
{
    /// <summary>
    /// The shared properties are built before any avatar, because each Avatar call hands
    /// data.PlayerProperties to its player prefab; the order of these lines matters. Only the first
    /// avatar, billiefemale, passes true for unlocked by default.
    /// </summary>
    public static void Create(BootScene scene, GameData data)
    {
        data.PlayerProperties = Properties(scene, data);
        data.Avatars.Add(Avatar(scene, data, "billiefemale", PlayerAvatars.BaseFemale, true));
        data.Avatars.Add(Avatar(scene, data, "billiemale", PlayerAvatars.BaseMale, false));
        data.Avatars.Add(Avatar(scene, data, "bellow", PlayerAvatars.Bellow, false));
        data.Avatars.Add(Avatar(scene, data, "nox", PlayerAvatars.Nox, false));
        data.Avatars.Add(Avatar(scene, data, "chant", PlayerAvatars.Chant, false));
        data.Avatars.Add(Avatar(scene, data, "mortar", PlayerAvatars.Mortar, false));
        data.Avatars.Add(Avatar(scene, data, "crook", PlayerAvatars.Crook, false));
        data.Avatars.Add(Avatar(scene, data, "warden", PlayerAvatars.Warden, false));
    }

    /// <summary>
    /// Reflection sets every public instance field whose type is exactly AnimationCurve to the
    /// straight line from (0,0) to (1,1), so an input of 0.25 reads back 0.25. Fields of any other
    /// type keep their defaults until they are set below.
    /// </summary>
    static PlayerPropertyData Properties(BootScene scene, GameData data)
    {
        var properties = BootScene.Asset<PlayerPropertyData>("PlayerProperties");
        foreach (var field in typeof(PlayerPropertyData).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(AnimationCurve))
                field.SetValue(properties, AnimationCurve.Linear(0, 0, 1, 1));
        }

        properties.OnTakingDamageScreenEffectData = BootScene.Asset<ScreenEffectData>("PlayerHitScreenEffect");
        properties.OnTakingDamageShockWaveData = BootScene.Asset<ShockwaveData>("PlayerHitShockwave");
        // A hit slows time to a third and zooms the camera in a little, for a moment.
        var slowdown = BootScene.Asset<SlowDownEffectData>("PlayerHitSlowdown");
        // The slowdown and the zoom share the same timings: in, hold and out add up to 0.05 + 0.2
        // + 0.3 = 0.55 for each.
        slowdown.Amount = 0.3f;
        slowdown.InDuration = 0.05f;
        slowdown.holdDuration = 0.2f;
        slowdown.OutDuration = 0.3f;
        properties.PlayerHitSlowdown = slowdown;
        var zoom = BootScene.Asset<ZoomEffectData>("PlayerHitZoom");
        zoom.Amount = 2f;
        zoom.InDuration = 0.05f;
        zoom.HoldDuration = 0.2f;
        zoom.OutDuration = 0.3f;
        properties.PlayerHitZoom = zoom;
        properties.OnPlungeScreenEffectData = BootScene.Asset<ScreenEffectData>("PlungeScreenEffect");
        properties.OnPlungeShockWaveData = BootScene.Asset<ShockwaveData>("PlungeShockwave");
        properties.Death_Effect = data.Effect();
        properties.Revive_Effect = data.Effect();

        // Each effect controller sits on its own object under the prefab root; the properties hold
        // the component rather than the object.
        properties.EmpoweredSlideCtrlPrefab = BootScene.Add<ActorEmpoweredSlideVisualController>(scene.Prefab("EmpoweredSlide"));
        properties.EmpowerAttackCtrlPrefab = BootScene.Add<ActorEmpoweredAttackEffectController>(scene.Prefab("EmpoweredAttack"));
        properties.LightningEffectCtrlPrefab = BootScene.Add<ActorLightninghEffectController>(scene.Prefab("Lightning"));
        properties.EnrageVisualEffectCtrlPrefab = BootScene.Add<ActorEnrageVisualController>(scene.Prefab("Enrage"));
        // The vulnerability controller is the one prefab here that has a field of its own filled
        // before it is stored.
        var vulnerability = BootScene.Add<VulnerabilityVisualEffectController>(scene.Prefab("Vulnerability"));
        vulnerability.VulnerableEffect = data.Effect();
        properties.VulnerabilityVisualEffectCtrlPrefab = vulnerability;
        return properties;
    }

    /// <summary>
    /// Each portrait is a separate Sprite named after the id, so all seven portraits of an avatar
    /// share one name. The dash trail and the attack impact each get their own directional set.
    /// </summary>
    static PlayerAvatarData Avatar(BootScene scene, GameData data, string id, PlayerAvatars type, bool unlockedByDefault)
    {
        var avatar = BootScene.Asset<PlayerAvatarData>(id);
        avatar.Id = id;
        avatar.UnlockedByDefault = unlockedByDefault;
        avatar.AvatarType = type;
        avatar.PrimaryColor = Color.white;
        avatar.HappyPortrait = new Sprite { name = id };
        avatar.ConfusedPortrait = new Sprite { name = id };
        avatar.HurtPortrait = new Sprite { name = id };
        avatar.DeadPortrait = new Sprite { name = id };
        avatar.JournalPortrait = new Sprite { name = id };
        avatar.ExecutedMugshotPortrait = new Sprite { name = id };
        avatar.EscapedMugshotPortrait = new Sprite { name = id };
        avatar.DashTrail = Directional(data);
        avatar.AttackImpactEffect = Directional(data);
        avatar.GraphicPrefab = BootScene.Add<SpineAnimationController>(scene.Prefab(id + " Graphic"));

        // The actor prefab is built with GridPlayerController as its class, which the cast relies
        // on; it then gets the shared properties built in Create.
        var player = (GridPlayerController)Actors.Prefab(scene, id, typeof(GridPlayerController));
        player.Properties = data.PlayerProperties;
        player.BonkCameraAnimation = new AnimationClip { name = "Bonk" };
        // The danger indicator and the shadow are children of the player prefab, so every clone of
        // it brings its own.
        player.DangerIndicator = scene.Prefab("DangerIndicator", player.transform);
        BootScene.Add<CharacterShadow>(scene.Prefab("Shadow", player.transform));
        // The Player tag is set on the prefab, so each clone carries it.
        player.gameObject.tag = "Player";
        avatar.Prefab = player.gameObject;

        // The selector is a separate prefab. Its Graphic child carries the animation that the
        // CharacterSelector on the root points at.
        var selector = scene.Prefab(id + " Selector");
        var selectorGraphic = Actors.Animation(scene, scene.Prefab("Graphic", selector.transform).transform);
        BootScene.Add<CharacterSelector>(selector).Animator = selectorGraphic;
        avatar.CharacterSelectorPrefab = selector;
        return avatar;
    }

    /// <summary>
    /// Builds four entries, the diagonals only, each using data.BlankEffect as its prefab.
    /// BlankEffect is read at call time, so it must already be set (Core.Create sets it).
    /// </summary>
    static EffectFactory.DirectionalEffects Directional(GameData data)
    {
        var effects = new EffectFactory.DirectionalEffects { Effects = new List<EffectFactory.DirectionalEffect>() };
        foreach (var direction in new[] { Direction.NorthEast, Direction.NorthWest, Direction.SouthEast, Direction.SouthWest })
            effects.Effects.Add(new EffectFactory.DirectionalEffect { Prefab = data.BlankEffect, Direction = direction });
        return effects;
    }
}
