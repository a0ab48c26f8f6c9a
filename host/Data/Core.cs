/*
 * Core data: the blank effect, game stats, the sound library (a blank clip in every slot), the
 * languages, the story comics (one page each), the credits, the pickups and the input prompt keys.
 */
using System.Collections;
using System.Reflection;
using localization.scriptableObjects;
using UnityEngine;
using UnityEngine.UI;

public static class Core
{
    /// <summary>
    /// BlankEffect is set before anything else here, and Characters.Directional reads it. The
    /// pickups are added in a fixed order: Health, Armor, Key, Potion, CheatDeath.
    /// </summary>
    public static void Create(BootScene scene, GameData data)
    {
        // The blank effect; it carries the arc that a beam effect (the MirrorMaster's protect
        // beam) strings between its two ends, idle while they are unset.
        data.BlankEffect = scene.Prefab("Effect");
        BootScene.Add<ArcTargets>(data.BlankEffect);

        data.GameStats = BootScene.Asset<GameStatsData>("GameStats");
        data.Sfx = SoundLibrary();

        // Adds two languages, en first, each a PlungeText asset whose name and Language are both
        // the code.
        foreach (var code in new[] { "en", "es" })
        {
            var language = BootScene.Asset<PlungeText>(code);
            language.Language = code;
            data.Languages.Add(language);
        }

        CreateInputKeys(data);

        data.IntroComic = Comic(scene, "Intro Comic");
        // Only Tutorial, IronBlocks and MadBlocks get a transition comic; VoidBlocks gets none.
        foreach (var cellBlock in new[] { CellBlockType.Tutorial, CellBlockType.IronBlocks, CellBlockType.MadBlocks })
        {
            data.Comics.Add(new ComicStore.ComicInstance
            {
                TransitionFromCellBlock = cellBlock,
                Asset = Comic(scene, cellBlock + " Comic")
            });
        }

        data.Credits = Credits(scene);

        data.PickupItems.Add(Pickup<HealthRecoveryPickup>(scene, PickupItemType.Health, typeof(InventoryItem)));
        data.PickupItems.Add(Pickup<ArmorPickup>(scene, PickupItemType.Armor, typeof(InventoryItem)));
        data.PickupItems.Add(Pickup<KeyPickup>(scene, PickupItemType.Key, typeof(KeyInventoryItem)));
        // Count - 1 is the key pickup added on the line above, and GetComponent finds KeyPickup
        // because Pickup built that grid asset with KeyPickup as its class. Moving this line after
        // the Potion add would no longer reach the key's asset.
        data.PickupItems[data.PickupItems.Count - 1].GridAsset.GetComponent<KeyPickup>().MovingKeyAsset = scene.Prefab("MovingKey");
        data.PickupItems.Add(Pickup<PotionPickup>(scene, PickupItemType.Potion, typeof(PotionInventoryItem)));
        // CheatDeath passes no inventory type, so it gets a grid asset but no InventoryAsset.
        data.PickupItems.Add(Pickup<CheatDeathPickup>(scene, PickupItemType.CheatDeath, null));
    }

    /// <summary>
    /// Walks the library's public instance fields by reflection. A field of type SoundEffectData
    /// gets one sound named after the field. A field that already holds a list of SoundEffectData
    /// gets one such sound appended. A list field left null fails the is check and is skipped.
    /// </summary>
    static SoundEffectsLibraryData SoundLibrary()
    {
        var library = BootScene.Asset<SoundEffectsLibraryData>("SoundEffectsLib");
        foreach (var field in typeof(SoundEffectsLibraryData).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(SoundEffectData))
                field.SetValue(library, Sound(field.Name));
            else if (field.GetValue(library) is IList list && field.FieldType.GetGenericArguments()[0] == typeof(SoundEffectData))
                list.Add(Sound(field.Name));
        }
        // The spell charge's second stage (the Lich's failed grab, the Panopticon's gaze).
        library.SpellChargeLoop.Add(Sound("SpellChargeLoop 2"));
        // After this, SpellChargeLoop and SpellChargeTrigger each hold two entries: index 0, named
        // after the field by the loop, and index 1, the second-stage sound.
        library.SpellChargeTrigger.Add(Sound("SpellChargeTrigger 2"));
        return library;
    }

    /// <summary>
    /// Each call makes its own clip, named so that the sounds can be told apart.
    /// </summary>
    static SoundEffectData Sound(string name)
    {
        return new SoundEffectData { Clip = new AudioClip { name = name } };
    }

    /// <summary>
    /// Makes six entries over three keys: Select and Next share Confirm; Prev, Cancel and Back
    /// share Cancel; Skip uses Start.
    /// </summary>
    static void CreateInputKeys(GameData data)
    {
        Key(data, InputKeyEntryData.InputType.Select, InputController.InputKeyType.Confirm, "input_select");
        Key(data, InputKeyEntryData.InputType.Next, InputController.InputKeyType.Confirm, "input_next");
        Key(data, InputKeyEntryData.InputType.Prev, InputController.InputKeyType.Cancel, "input_prev");
        Key(data, InputKeyEntryData.InputType.Cancel, InputController.InputKeyType.Cancel, "input_cancel");
        Key(data, InputKeyEntryData.InputType.Back, InputController.InputKeyType.Cancel, "input_back");
        Key(data, InputKeyEntryData.InputType.Skip, InputController.InputKeyType.Start, "input_skip");
    }

    static void Key(GameData data, InputKeyEntryData.InputType type, InputController.InputKeyType key, string id)
    {
        var entry = BootScene.Asset<InputKeyEntryData>(id);
        entry.Type = type;
        entry.InputKey = key;
        entry.Id = id;
        entry.Default.Icon = new Sprite { name = id };
        data.InputKeys[type] = entry;
    }

    /// <summary>
    /// A comic of a single page: a UI prefab with a CanvasGroup, an Image showing a sprite named
    /// after the comic, and the ComicPage added last. Each of the three navigation buttons is its
    /// own prefab named after the comic, such as "Intro Comic Prev".
    /// </summary>
    static ComicSequenceData Comic(BootScene scene, string name)
    {
        var comic = BootScene.Asset<ComicSequenceData>(name);
        var page = scene.UiPrefab(name + " Page");
        BootScene.Add<CanvasGroup>(page);
        BootScene.Add<Image>(page).sprite = new Sprite { name = name };
        comic.Pages.Add(BootScene.Add<ComicPage>(page));
        comic.PrevButtonPrefab = ArrowButton(scene, name + " Prev");
        comic.NextButtonPrefab = ArrowButton(scene, name + " Next");
        comic.ExitButtonPrefab = ArrowButton(scene, name + " Exit");
        return comic;
    }

    /// <summary>
    /// The Animator, the NavigationArrowButton and the Button it points at all sit on one prefab
    /// object.
    /// </summary>
    static NavigationArrowButton ArrowButton(BootScene scene, string name)
    {
        var go = scene.UiPrefab(name);
        BootScene.Add<Animator>(go);
        var arrow = BootScene.Add<NavigationArrowButton>(go);
        arrow.Button = BootScene.Add<Button>(go);
        return arrow;
    }

    /// <summary>
    /// Makes four entry prefabs, one per entry style, and a single H1 entry reading "Credits" with
    /// a wait time of 0.
    /// </summary>
    static CreditsData Credits(BootScene scene)
    {
        var credits = BootScene.Asset<CreditsData>("Credits");
        credits.H1_EntryPrefab = CreditEntry(scene, "H1");
        credits.H2_EntryPrefab = CreditEntry(scene, "H2");
        credits.Normal_EntryPrefab = CreditEntry(scene, "Normal");
        credits.Space_EntryPrefab = CreditEntry(scene, "Space");
        credits.Entries.Add(new CreditsData.CreditEntry { Type = CreditsData.CreditEntryType.H1, TextValue = "Credits", WaitTime = 0 });
        return credits;
    }

    /// <summary>
    /// The entry's Text sits on the same object as the module.
    /// </summary>
    static CreditEntryModule CreditEntry(BootScene scene, string name)
    {
        var go = scene.UiPrefab("Credit " + name);
        var entry = BootScene.Add<CreditEntryModule>(go);
        entry.Text = BootScene.Add<Text>(go);
        return entry;
    }

    /// <summary>
    /// Names follow the type: PickupItemType.Key gives "Key Pickup" for the grid actor and "Key
    /// Item" for the inventory object. The grid asset is the actor prefab built with T as its
    /// class.
    /// </summary>
    static PickupItemData Pickup<T>(BootScene scene, PickupItemType type, System.Type inventoryType) where T : PickupBase
    {
        var pickup = BootScene.Asset<PickupItemData>(type + " Pickup");
        pickup.PickupType = type;
        pickup.UiSprite = new Sprite { name = type.ToString() };
        pickup.GridAsset = Actors.Prefab(scene, type + " Pickup", typeof(T)).gameObject;
        if (inventoryType != null)
        {
            // The inventory component type must derive from InventoryItem for the cast below. The
            // chain maps Health, Armor and Key and sends any other type to Potion_Pickup, which
            // only Potion reaches because CheatDeath passes null.
            var item = scene.Prefab(type + " Item");
            // A dropped item places the pickup of its PickupType.
            ((InventoryItem)BootScene.Add(item, inventoryType)).PickupType = type == PickupItemType.Health ? PlacedObjectType.HealthRecovery_Pickup
                : type == PickupItemType.Armor ? PlacedObjectType.Armor_Pickup
                : type == PickupItemType.Key ? PlacedObjectType.FloorKey_Pickup : PlacedObjectType.Potion_Pickup;
            Actors.Sprite(scene, item.transform);
            pickup.InventoryAsset = item;
        }
        return pickup;
    }
}
