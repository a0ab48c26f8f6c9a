/*
 * Manages the playing HUD's player and boss health bars: the player bar is instantiated from a
 * prefab under its container and bound to a Health, while boss bars replace each other and slide
 * away before being destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class PlayingUiCanvas : Module
{
    public PlayerHeathBarModule PlayerHealthModule;        
    public FloorCounterUi FloorCounter;        
    public Transform BossHealthBarContainer;
    public Transform PlayerHealthBarContainer;
    public PlayerHeathBarModule PlayerHeathBarModulePrefab;
    public float BossHealthBarFizzleDuration = 1f;
    public float BossHealthBarFizzleMovementAmount = 250f;

    /// <summary>
    /// Removes any player bar placed in the scene, so one appears only after SpawnPlayerHealthbar.
    /// </summary>
    public void Start ()
    {
        DespawnPlayerHealthbar();
    }

    public void DespawnPlayerHealthbar()
    {
        if (PlayerHealthModule != null)
        {
            Destroy(PlayerHealthModule.gameObject);
            PlayerHealthModule = null;
        }
    }

    public void SpawnPlayerHealthbar(Health playerHeathCtrl)
    {
        PlayerHealthModule = Instantiate(PlayerHeathBarModulePrefab, PlayerHealthBarContainer);
        PlayerHealthModule.Init(playerHeathCtrl);
    }

    public BossHealthBarModule SpawnBossHeathBarSequence(GameObject healthBarPrefab)
    {
        foreach (Transform child in BossHealthBarContainer)
        {
            Destroy(child.gameObject);
        }

        // False keeps the prefab's local layout relative to the container instead of its world
        // placement.
        GameObject go = Instantiate(healthBarPrefab, BossHealthBarContainer, false);
        go.GetComponent<DOTweenAnimation>().DOPlay();

        return go.GetComponentInChildren<BossHealthBarModule>();
    }

    public void FizzleBossHealthBar()
    {
        foreach (Transform child in BossHealthBarContainer)
        {
            // The Y target is an absolute local position, not an offset; each bar is destroyed
            // when its own tween completes.
            child.DOLocalMoveY(BossHealthBarFizzleMovementAmount, BossHealthBarFizzleDuration)
                .OnComplete(() =>
                {
                    Destroy(child.gameObject);
                });
        }
    }
}
