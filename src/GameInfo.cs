/*
 * Global holder for game settings, the sound library and the current player. It also hosts
 * coroutines for code that has no MonoBehaviour of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Random = System.Random;

public class GameInfo : Singleton<GameInfo>
{
	public float DamageNumberScrollDuration = 0.25f;

	public const float WorldToTileDistanceCoef = 3.41949f;

	public GameStatsData GameStatsData;

	public SoundEffectsLibraryData MainSfxLib;

	public static SoundEffectsLibraryData SfxLibrary => Instance.MainSfxLib;

	public static GridPlayerController Player;

	public static void StartChildCoroutine(IEnumerator coroutineMethod)
	{
		// Coroutines run on the singleton, so they live and stop with that object.
		Instance.StartCoroutine(coroutineMethod);
	}

	public static void StopChildCoroutine(IEnumerator coroutineMethod)
	{
		// Stops the coroutine only if given the same enumerator object that was started.
		Instance.StopCoroutine(coroutineMethod);
	}

	public void DestroyAllGameObjectsWithTag(string tag)
	{
		var allObjects = GameObject.FindGameObjectsWithTag(tag);
		foreach (var go in allObjects)
		{
			Debug.Log(GetType().Name + "> destroying '" + go.name + "'");
			Destroy(go);
		}
	}
}
