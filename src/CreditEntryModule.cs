/*
 * Holds the Text of one credits line.
 */
using UnityEngine;
using UnityEngine.UI;
public class CreditEntryModule : Module
{
    public Text Text;
}
