/*
 * Shared base for the lich's abilities. Subclasses build their turn sequences from StartCasting
 * and StopCasting, which pair a looping hum with the casting animation flag. They also use
 * ActivateGems, which tints the gems in the spell colour, and ResetGems, which recalls the gems
 * and restores their colours.
 */
using UnityEngine;

public class LichBossAbility : BossAbility
{
    public Color SpellPrimaryColor;

    public bool BaseLineAbility;
    public float GemZapDuration = .5f;
    public NodeParameter<int> RecoveryTurns = new NodeParameter<int>();

    public Vector3 ActivatedGemPositionOffset;
    public Vector3 GemZapTargetOffset;
    public string CastingAnimationBoolName = "Casting";
    public ActorAnimationController AnimationCtrl;
    public LichGemController GemCtrl;

    /// <summary>
    /// Handle to the looping hum that StartCasting starts. StopCasting fades it out, and so does
    /// OnDestroy, so it does not keep playing after the ability is gone.
    /// </summary>
    private AudioSource _CastingSfx;

    public LichBossController LichBoss { get { return (LichBossController)_Boss; } }

    protected virtual void StartCasting()
    {
        _CastingSfx = AudioHelper.PlaySfx(Sfx.SpellHum, true);

        AnimationCtrl.SetBool(CastingAnimationBoolName, true);
    }

    protected virtual void StopCasting()
    {
        AudioHelper.FadeOut(_CastingSfx, .1f, true);

        AnimationCtrl.SetBool(CastingAnimationBoolName, false);
    }

    public virtual void InitForPowerLevel(int level)
    {

    }

    protected virtual void ActivateGems()
    {
        GemCtrl.SetGemColors(SpellPrimaryColor);
    }

    protected virtual void ResetGems()
    {
        GemCtrl.RecallGems();
        GemCtrl.ResetGemColors();
    }

    protected override void OnDestroy()
    {
        AudioHelper.FadeOut(_CastingSfx, .1f, true);
        base.OnDestroy();
    }
}
