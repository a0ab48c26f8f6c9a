/*
 * Shows health as a row of chunk prefabs, one per point of maximum health, each told whether it is
 * filled. Initialize rebuilds the row and subscribes to value changes; if the Health is missing,
 * it destroys the bar's object instead.
 */
using UnityEngine;

public class GridActorHealthBarModule : Module
{
    public Transform HealthBarContainer;
    public HealthBarChunk ChunkPrefab;
    private Health _HealthCtrl;

    private HealthBarChunk[] _HealthBarChunks => HealthBarContainer.GetComponentsInChildren<HealthBarChunk>(true);

    public void Initialize(Health healthCtrl, bool hidden = true)
    {
        _HealthCtrl = healthCtrl;
        if (_HealthCtrl == null)
        {
            Destroy(gameObject);
            return;
        }

        ClearHealthChunks();
        SpawnHealthChunks();

        _HealthCtrl.HealthPoints.OnValueChanged += UpdateHealthUI;
        UpdateHealthUI(_HealthCtrl.HealthPoints);
    }

    private void UpdateHealthUI(MinMaxInt health)
    {
        for (int i = 0; i < _HealthBarChunks.Length; i++)
        {
            // Chunk i is filled when i is below the current value. With a maximum of 5 and a value
            // of 3, chunks 0 to 2 are filled and chunks 3 and 4 are empty.
            _HealthBarChunks[i].SetHealed(i <= health.value - 1);
        }
    }

    private void ClearHealthChunks()
    {
        for (int i = HealthBarContainer.childCount - 1; i >= 0; i--)
        {
            // Destroying immediately keeps the old chunks out of the child query that
            // UpdateHealthUI runs right after the row is respawned.
            DestroyImmediate(HealthBarContainer.GetChild(i).gameObject);
        }
    }

    private void SpawnHealthChunks()
    {
        var healthPoints = _HealthCtrl.HealthPoints;
        for (int i = 0; i < healthPoints.max; i++)
        {
            SpawnHealthChunk();
        }
    }

    private void SpawnHealthChunk()
    {
        Instantiate(ChunkPrefab, HealthBarContainer);
    }

    protected override void OnActivated()
    {
        ClearHealthChunks();
        SpawnHealthChunks();
    }
}
