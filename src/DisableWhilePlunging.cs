/*
 * Hides every object in Targets while the parent player plunges and shows them again when the
 * plunge ends, by subscribing to the player's plunge start and end events in Start and
 * unsubscribing in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableWhilePlunging : MonoBehaviour
{
    public GridPlayerController _Player;

    public List<GameObject> Targets;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // Any player assigned in the inspector is overwritten here, so this object must sit under
        // a GridPlayerController.
        _Player = GetComponentInParent<GridPlayerController>();
        _Player.OnStartingPlunge += OnStartingPlunge;
        _Player.OnEndingPlunge += OnEndingPlunge;
    }

    private void OnDestroy()
    {
        _Player.OnStartingPlunge -= OnStartingPlunge;
        _Player.OnEndingPlunge -= OnEndingPlunge;
    }

    private void OnStartingPlunge()
    {
        SetTargetsActive(false);
    }

    private void OnEndingPlunge()
    {
        SetTargetsActive(true);
    }

    private void SetTargetsActive(bool active)
    {
        foreach (GameObject g in Targets)
        {
            g.SetActive(active);
        }
    }
}
