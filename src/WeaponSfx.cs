/*
 * Serializable pair of hit sounds for spear and sword-and-shield weapons.
 */
using System;

[Serializable]
public class WeaponSfx {
  public SoundEffectData SpearHit;
  public SoundEffectData SwordAndShieldHit;
}
