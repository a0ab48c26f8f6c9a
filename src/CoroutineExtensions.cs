/*
 * MonoBehaviour extensions that track a coroutine through a handle passed by ref, so each handle
 * can be stopped, started or restarted as one routine. Each method returns the script for
 * chaining, or null when the script is destroyed.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineExtensions
{
	public static MonoBehaviour TryStopCoroutine(
        this MonoBehaviour script,
        ref Coroutine handle
    ) {
		if (!script) {
            // This code no longer prevents stale states.
            // Component may be destroyed by coroutine.
			return null; 
        }
		if (handle != null) {
			script.StopCoroutine(handle);
        }
		handle = null;
		return script;
	}

	public static MonoBehaviour StartCoroutine(
        this MonoBehaviour script,
        IEnumerator routine,
        ref Coroutine handle
    ) {
		if (!script) {
            // This code no longer prevents stale states.
            // Component may be destroyed by coroutine.
			return null;
        }
		// Prevent starting coroutines on disabled scripts, or scripts attached
		// to inactive gameobjects, because such coroutines would never end
		// until disabled scripts get re-enabled?
		if (!(script.enabled && script.gameObject.activeInHierarchy)) {
            // This code no longer prevents stale states.
            // Component may be re-enabled / activated.
			return script;
        }
 		handle = script.StartCoroutine(routine);
		return script;
 	}

	public static MonoBehaviour RestartCoroutine(
        this MonoBehaviour script,
        IEnumerator routine,
        ref Coroutine handle
    ) {
		// For a destroyed script, the null from TryStopCoroutine flows into StartCoroutine, whose
		// !script check returns null again instead of throwing.
		return (script
            .TryStopCoroutine(ref handle)
            .StartCoroutine(routine, ref handle));
	}
}
