/*
 * Adds up the enemies still alive at each floor completion. When the total reaches
 * EnemiesSparedPerProc, it grants ArmorPerProc armor and resets to zero, dropping any surplus, so
 * sparing 2 and then 2 gives one proc.
 */
using System.Linq;
public class PeacefulResistance : PerkBase
{
    public int EnemiesSparedPerProc = 3;
    public int ArmorPerProc = 1;
    private int _SparedEnemyCount;

    public override bool OnFloorCompleted(FloorInfo floor)
    {
        _SparedEnemyCount += floor.Enemies.Count(e => !e.IsDieing());
        if (_SparedEnemyCount >= EnemiesSparedPerProc)
        {
            Proc();
            return true;
        }

        return false;
    }

    private void Proc()
    {
        ProcPerkName();
        GameInfo.Player.HealthCtrl.GainArmor(ArmorPerProc);
        _SparedEnemyCount = 0;
    }
}
