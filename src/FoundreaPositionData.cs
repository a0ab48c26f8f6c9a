/*
 * Holds the floor tags for one boss position and links to the neighboring positions on its left
 * and right.
 */
using UnityEngine;

public class FoundreaPositionData : MonoBehaviour
{
    public FoundreaPositionData Left;
    public FoundreaPositionData Right;
    
    public string RootTag;
    public string BodyTag;
    public string SpoutAttackTag;
    
    public string JabRoot;
    public string JabBody;
    public string JabAttack;

    public string LeftArmSlam;
    public string LeftArmSweep;
    
    public string RightArmSlam;
    public string RightArmSweep;
}
