/*
 * Declares an empty class with no members or behavior.
 */
using UnityEngine;
using DG.Tweening;

public class MoveSequences {

}
