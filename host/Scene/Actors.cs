/*
 * Prefabs of grid actors, pickups and other things that stand on tiles: the actor's script on the
 * root, a Health for those that can be hurt, an Inventory, and a "Graphic" child holding a blank
 * sprite. Grid actors leave slide-attack traces open (so the lane's first actor can be hit) and the
 * hub's interactable actors are interactable.
 */
using System;
using UnityEngine;

public static class Actors
{
    public static Component Prefab(BootScene scene, string name, Type type)
    {
        var go = scene.Prefab(name);
        var graphic = scene.Prefab("Graphic", go.transform);
        Sprite(scene, graphic.transform);

        if (typeof(GridActorController).IsAssignableFrom(type))
        {
            var health = BootScene.Add<Health>(go);
            health.HealthPoints.max = 1;
            health.HealthPoints.value = 1;
            BootScene.Add<Inventory>(scene.Prefab("Inventory", go.transform));
        }

        if (typeof(GridActorController).IsAssignableFrom(type))
            Animation(scene, graphic.transform);

        var actor = BootScene.Add(go, type);
        if (actor is ActorBase actorBase)
            actorBase.Graphic = graphic.transform;
        if (actor is GridActorController gridActor)
        {
            gridActor.BlocksTrace = false;
            gridActor.DeathData = BootScene.Asset<ActorDeathData>(name + " Death");
        }
        if (actor is InteractableActor interactable)
            interactable.Interactable = true;
        go.tag = actor is GridEnemyController ? "Enemy" : actor is PickupBase ? "Pickup" : "Untagged";
        return actor;
    }

    /// <summary>
    /// A Spine animation controller on the object, with one blank skeleton per facing.
    /// </summary>
    public static SpineAnimationController Animation(BootScene scene, Transform graphic)
    {
        var controller = BootScene.Add<SpineAnimationController>(graphic.gameObject);
        controller.Single = Facing(scene, graphic, "Single");
        controller.UpLeft = Facing(scene, graphic, "UpLeft");
        controller.UpRight = Facing(scene, graphic, "UpRight");
        controller.DownLeft = Facing(scene, graphic, "DownLeft");
        controller.DownRight = Facing(scene, graphic, "DownRight");
        return controller;
    }

    static DirectionalAnimationInstance Facing(BootScene scene, Transform parent, string name)
    {
        var go = scene.Prefab(name, parent);
        BootScene.Add<Animator>(go);
        BootScene.Add<MeshRenderer>(go);
        var instance = BootScene.Add<DirectionalAnimationInstance>(go);
        instance._SkeletonAnimator = BootScene.Add<Spine.Unity.SkeletonAnimator>(go);
        return instance;
    }

    /// <summary>
    /// A blank tk2d sprite with its GridSpriteController under the parent.
    /// </summary>
    public static GridSpriteController Sprite(BootScene scene, Transform parent)
    {
        var go = scene.Prefab("Sprite", parent);
        var controller = BootScene.Add<GridSpriteController>(go);
        controller.sprite = BootScene.Add<tk2dSprite>(go);
        BootScene.Add<SpriteRenderer>(go).sprite = new Sprite { name = parent.name };
        return controller;
    }
}
