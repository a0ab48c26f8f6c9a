/*
 * Enemy definition that ties a type to its prefab, UI texture and tuning; inspector ranges limit
 * attack to 1–20, loot value to 0–10 and health to 1–20.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyType" , menuName = "Actors/Enemy") ]
public class EnemyTypeData : ScriptableObject {
    public EnemyType EnemyType;
    public string Name;
    public GameObject Prefab;
    public Texture UiTexture; 

    [Range(1,20)]
    public int BaseAttackPower;
		public bool Enabled = true;


		[Header("Stats")]
    
    [Range(0, 10)]
    public float LootSpawnValue = 1;

    [Range(1,20)]
    public int StartingHealth = 1;
}
