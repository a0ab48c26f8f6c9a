/*
 * One EnemyTypeData per EnemyType, its prefab carrying the enemy's class (Alpha, which has no class
 * of its own, uses GammaEnemy's), squads that between them field every enemy, and one BlockBossData
 * per boss class.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Actors.EnemyController;
using UnityEngine;

public static class Enemies
{
    public static void Create(BootScene scene, GameData data)
    {
        Add(scene, data, EnemyType.Alpha, typeof(GammaEnemy));
        Add(scene, data, EnemyType.Coward, typeof(CowardEnemy));
        Add(scene, data, EnemyType.Debris, typeof(Debris));
        Add(scene, data, EnemyType.Displacer, typeof(DisplacerEnemy));
        Add(scene, data, EnemyType.Doggo, typeof(Doggo));
        Add(scene, data, EnemyType.Doppelganger, typeof(DoppelgangerEnemy));
        Add(scene, data, EnemyType.EyeStalk, typeof(EyeStalk));
        Add(scene, data, EnemyType.Fear, typeof(FearEnemy));
        Add(scene, data, EnemyType.Gamma, typeof(GammaEnemy));
        Add(scene, data, EnemyType.Impaler, typeof(ImpalerEnemy));
        Add(scene, data, EnemyType.LichBrokenStaffTipCrystal, typeof(LichBrokenStaffTipCrystal));
        Add(scene, data, EnemyType.LichCrystalStand, typeof(LichCrystalStand));
        Add(scene, data, EnemyType.Luminater, typeof(LuminaterEnemy));
        Add(scene, data, EnemyType.MirrorMaster, typeof(MirrorMasterEnemy));
        Add(scene, data, EnemyType.MoltenCasing, typeof(MoltenCasing));
        Add(scene, data, EnemyType.PoisonLobGoo, typeof(PoisonLobGoo));
        Add(scene, data, EnemyType.Shield, typeof(ShieldEnemy));

        // Squads of two, in the order of the enum, so every enemy has a floor it stands on.
        var types = new List<EnemyTypeData>(data.EnemyTypes.Values);
        for (int i = 0; i < types.Count; i += 2)
        {
            var squad = BootScene.Asset<EnemySquad>("Squad " + (i / 2 + 1));
            squad.Collection.Add(new EnemySquad.EnemySquadEntry { EnemyType = types[i], Count = 1 });
            if (i + 1 < types.Count)
                squad.Collection.Add(new EnemySquad.EnemySquadEntry { EnemyType = types[i + 1], Count = 1 });
            data.Squads.Add(squad);
        }

        data.Bosses.Add(Boss(scene, "Foundrea", typeof(IronBlockBossController)));
        data.Bosses.Add(Boss(scene, "Panopticon", typeof(PanopticonBossController)));
        data.Bosses.Add(Boss(scene, "Warden", typeof(WardenBossController)));
        data.Bosses.Add(Boss(scene, "Lich", typeof(LichBossController)));
    }

    static void Add(BootScene scene, GameData data, EnemyType type, Type enemyClass)
    {
        var enemy = BootScene.Asset<EnemyTypeData>(type.ToString());
        enemy.EnemyType = type;
        enemy.Name = type.ToString();
        enemy.UiTexture = new Texture { name = type.ToString() };
        enemy.BaseAttackPower = 1;
        enemy.Prefab = Actors.Prefab(scene, type.ToString(), enemyClass).gameObject;
        data.EnemyTypes[type] = enemy;
    }

    static BlockBossData Boss(BootScene scene, string name, Type bossClass)
    {
        var boss = BootScene.Asset<BlockBossData>(name);
        boss.Name = name;
        var prefab = scene.Prefab(name);
        BootScene.Add<Health>(prefab);
        BootScene.Add(prefab, bossClass);
        boss.Asset = prefab;
        return boss;
    }
}
