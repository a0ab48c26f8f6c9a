/*
 * Global tuning asset: a god-mode toggle, enemy move time, the armor cap and recovery amount, a
 * shared color palette with one primary color per potion category, and limits on actor scale and
 * tile height.
 */
using _DataPersistance.Plunge;
using UnityEngine;

[CreateAssetMenu(fileName = "Game Stats", menuName = "Data/Game Stats") ]
public class GameStatsData : ScriptableObject
{
    public bool PlayerGodMode = false;
    public float BaseEnemyMoveTime;

    public int MaxPlayerArmor = 3;
    public int BaseRecoveryItemRestoreAmount = 2;

    public Color Orange;
    public Color Yellow;
    public Color Green;
    public Color Blue;
    public Color Pink;
    public Color SlimeGreen;

    [Header("Potion Primary Colors")]
    public Color OffensivePotion_PrimaryColor;
    public Color DefensivePotion_PrimaryColor;
    public Color RecoveryPotion_PrimaryColor;
    public Color UtilityPotion_PrimaryColor;
    public Color NegativePotion_PrimaryColor;

    /// <summary>
    /// Inspector limits keep actor scale within 0.1–2 and tile height range within 0–1.
    /// </summary>
    [Range(0.1f,2)]
    public float ActorScale = 1;

    [Range(0, 1)]
    public float TileHeightRange = 0.2f;
}
