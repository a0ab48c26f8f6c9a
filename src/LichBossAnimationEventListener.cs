/*
 * Relays animation events to the lich and its gems: it starts gem reveals, fades the crystal,
 * plays the intro sounds and tints the boss.
 */
using UnityEngine;

public class LichBossAnimationEventListener : MonoBehaviour
{
    public LichGemController GemController;
    public LichBossController Boss;

    public void StartRevealGemSequence(int gemIndex)
    {
        GemController.StartGemRevealSequence(gemIndex);
    }

    public void SetBossVisibility(float amount)
    {
        // An amount of 0 gives black, 1 gives white and 0.5 gives mid grey.
        Boss.SetColor(Color.Lerp(Color.black, Color.white, amount));
    }

    public void SetMainCrystallVisibility(float amount)
    {
        GemController.SetCrystalFade(amount);
    }

    public void GemStartIntroSfx()
    {
        Boss.PlayGemIntroRevealSfx();
    }

    public void GemAttached()
    {
        Boss.PlayGemIntroDropSfx();
    }
}
