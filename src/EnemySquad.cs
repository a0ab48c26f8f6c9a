/*
 * Holds a squad as a list of enemy-type and count pairs, editable as an asset. It can report the
 * total number of enemies or expand the pairs into one list item per enemy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "EnemySquad", menuName = "Generation/Enemy Squad")]
[Serializable]
public class EnemySquad : SeedObject
{
    [HideInInspector]
    public List<EnemySquadEntry> Collection;

    public int TotalEnemyCount
    {
        get
        {
            int count = 0;
            foreach (var entry in Collection)
            {
                count += entry.Count;
            }
            return count;
        }
    }

    /// <summary>
    /// Each entry adds Count copies of its type, in list order, so entries {A,2},{B,1} give A,A,B.
    /// A zero or negative Count adds nothing.
    /// </summary>
    public List<EnemyTypeData> ToEnemyDataList()
    {
        List<EnemyTypeData> output = new List<EnemyTypeData>();

        foreach (var entry in Collection)
        {
            for (int i = 0; i < entry.Count; i++)
            {
                output.Add(entry.EnemyType);
            }
        }

        return output;
    }

    [Serializable]
    public class EnemySquadEntry
    {
        public EnemyTypeData EnemyType;
        public int Count;
    }
}
