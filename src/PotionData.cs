/*
 * An asset describing one potion kind: its status class, sprites, colors, duration, particle
 * choices and enable or unlock flags. Name and Description are read through a localization cache
 * that is created lazily from id. PotionReceivedCount looks up the drink statistic whose potion
 * name equals this Name.
 */
using _DataPersistance.Plunge;

using UnityEngine;

[CreateAssetMenu(fileName = "PotionData", menuName = "Data/Potion")]
public class PotionData : ScriptableObject {
	#pragma warning disable 0108
	/// <summary>
	/// This restricts the inspector's type picker to classes that derive from PotionStatus.
	/// </summary>
	[TypeReferences.ClassExtends(typeof(PotionStatus))]
	public TypeReferences.ClassTypeReference PotionStatusType;
	public PotionType Type;
	public PotionCategory Category;

	public string id;

	public Sprite Icon;
	public Sprite UiInner;
	public Sprite UiOuter;

	public Texture HeldInner;
	public Texture HeldOutter;

    public Color Tint;

	public bool EffectedByPotency;

	public StatusDurationType DurationType;
	public int DurationAmount;

	[Header("Actor UI")]
	public Vector3 ScrollingTextSpawnOffset;

	[Header("Particles")]
	public bool PlayGenericCategoryEffect_OnApplication = true;
	public bool PlayGenericCategoryEffect_OnPersist = true;
	public bool UseCategoryCloudColor = true;
	public bool ShowPotionCloud = true;
	public Color CloudOverrideColor = Color.white;
	public Color PrimaryColor_1;

	public EffectFactory.Effect PotionUseParticleEffect;
	public EffectFactory.Effect PotionProcParticleEffect;
	public EffectFactory.Effect PotionActiveParticleEffect;
	public EffectFactory.Effect PotionDeactivatedParticleEffect;

	public bool OnUsePlacedAtCenterOfMass;
	public bool OnStopStatusPlacedAtCenterOfMass;
	public bool PersistEffectAboveActor = false;

    [Header("Buff Data")]
    public BuffData BuffMetadata;

	public bool Enabled = true;
	public bool EnabledInDemo = true;
	public bool UnlockedByDefault = true;

	public bool OverrideColor = true;

	public string Name { get { return textData.name; } }
	public string Description { get { return textData.description; } }

	public int PotionReceivedCount()
	{
		// The statistic is matched on the localized Name, not on id; if no matching statistic
		// exists, the count is 0.
		var history = Singleton<ProgressController>.Instance.GetStat<DrinkPotionStat>(s => s.PotionName.Equals(this.Name));
		if (history == null)
			return 0;

		return history.Count;
	}

	private localization.PotionText textData
	{
		get
		{
			// The cache is built once on first access and reused, while GetItem is called on every
			// read of Name or Description.
			if (textDataCache == null)
			{
				textDataCache = new localization.PotionItemCache(id);
			}

			return textDataCache.GetItem();
		}
	}

	private localization.PotionItemCache textDataCache;
}
