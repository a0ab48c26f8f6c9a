/*
 * The main camera (tagged "MainCamera") with its state controller, every camera state and the flip,
 * under the shake: the shake's tween moves its own object and returns it to a local zero, so the
 * camera states keep the camera's own position.
 */
using UnityEngine;

public static class CameraRig
{
    public static void Build(BootScene scene)
    {
        var shake = scene.Object("CameraShake");
        var go = scene.Object("Main Camera", shake.transform);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -100);
        scene.Camera = BootScene.Add<Camera>(go);

        BootScene.Add<CameraState_StartMenu>(go);
        BootScene.Add<CameraState_CellblockTransition>(go);
        BootScene.Add<CameraState_Falling>(go);
        BootScene.Add<CameraState_CharacterSelection>(go);
        BootScene.Add<CameraState_FirstPlunge>(go);
        BootScene.Add<CameraState_FloorPlunge>(go);
        BootScene.Add<CameraState_PlungeLanding>(go);
        BootScene.Add<CameraState_Playing>(go);
        BootScene.Add<CameraState_DynamicPlaying>(go);
        BootScene.Add<CameraState_Inspect>(go);
        BootScene.Add<CameraState_Focus>(go);
        BootScene.Add<CameraState_Animation>(go);
        BootScene.Add<CameraState_Comic>(go);
        BootScene.Add<CameraState_EndGamePlunge>(go);
        BootScene.Add<CameraStateController>(go);
        BootScene.Add<CameraShake>(shake);
        BootScene.Add<CameraFlip>(go);
    }
}
