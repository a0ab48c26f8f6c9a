/*
 * Forwards bool and trigger requests straight to the assigned Unity Animator and ignores
 * allInstances.
 */
using UnityEngine;

public class MecanimAnimationController : ActorAnimationController {
  public Animator Animator;

  public override void SetBool(string name, bool value) {
    Animator.SetBool(name, value);
  }

  public override void SetTrigger(string name, bool allInstances = false) {
    Animator.SetTrigger(name);
  }
}
