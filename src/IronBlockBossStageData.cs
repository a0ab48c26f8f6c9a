/*
 * Floor plans for one Ironblock boss stage variation: the stage itself, alternative debris
 * layouts, and the vulnerability, head pour and left and right arm attack areas.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "IronblockBossStageVariation", menuName = "Data/Ironblock Boss Stage Variation")]
public class IronBlockBossStageData : ScriptableObject
{
    public FloorPlan Stage;
    public List<FloorPlan> DebrisVariations;
    public FloorPlan VulnerabilityArea;
    public FloorPlan HeadPourArea;
    public FloorPlan LeftArmAttackArea;
    public FloorPlan RightArmAttackArea;
}
