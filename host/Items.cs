/*
 * Builds the item prefabs used by the inventory and the ServerManager, and the quality tiers of
 * their seeds. ItemList makes each item through Item, which adds a LevelEffect child; the item's
 * modifiers are then added to that child, either directly or through OnUnits, which hooks them to
 * enemy spawns or friendly upgrades with a type filter that is switched off. Each modifier value
 * is a ModifierStat whose curve, made by Stat or Curve, maps the item's seed from 0 to 1 onto a
 * low and a high value. The finished items are written into the list's private ItemPrefabs field.
 */
using System.Collections.Generic;
using Effects;
using Effects.Filters;
using Effects.Levels;
using Effects.Modifiers;
using Loadout;
using UnityEngine;

/// <summary>
/// The loadout items, as prefabs, and their effects on a level.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// One item a type, in ItemType's order (saved by the server): each effect's stats rolled by the item's seed.
    /// </summary>
    private static ItemList ItemList()
    {
        ItemList items = ScriptableObject.CreateInstance<ItemList>();
        // Complexity 4, stabilizing costs 80 protein, and the cooldown of 30 minutes is stored by
        // Item as 1800 seconds.
        Item score = Item(ItemType.Score, "Adrenaline", "Every point you earn counts for more.", 4, 80, 30f);
        // Seed 0 multiplies points by 1.2 and seed 1 by 1.6; a middle seed of 0.5 gives 1.4.
        score.Effect.gameObject.AddComponent<AllPointsMultiplier>().PointsMultiplier = Stat("Points", 1.2f, 1.6f);
        Item digestion = Item(ItemType.Digestion, "Lysozyme", "Cells that eat enemies digest them faster.", 2, 40, 15f);
        OnUnits<DigestionModifier>(digestion, false).DigestionRateMultiplier = Stat("Digestion rate", 1.2f, 2f);
        Item damage = Item(ItemType.EnemyDamage, "Mucus", "Enemies and their toxins do less damage.", 3, 60, 20f);
        // Low above high makes the curve fall, so a better seed lowers enemy damage, down to half
        // at seed 1.
        OnUnits<EnemyDamageModifier>(damage, true).DamageMultiplier = Stat("Enemy damage", 0.9f, 0.5f);
        Item points = Item(ItemType.EnemyPoints, "Opsonin", "Each enemy eaten is worth more points.", 2, 40, 15f);
        OnUnits<EnemyPointsModifier>(points, true).PointsMultiplier = Stat("Points an enemy", 1.2f, 2f);
        Item speed = Item(ItemType.EnemySpeed, "Fever", "Enemies move slower.", 3, 60, 20f);
        OnUnits<EnemySpeedModifier>(speed, true).SpeedMultiplier = Stat("Enemy speed", 0.9f, 0.6f);
        Item health = Item(ItemType.Health, "Collagen", "Cells get more health when they turn into a unit.", 2, 40, 15f);
        OnUnits<HealthModifier>(health, false).HealthMultiplier = Stat("Cell health", 1.2f, 2f);
        Item spawner = Item(ItemType.Spawner, "Culture", "Waves come later and slower, while stray bacteria keep coming to be eaten.", 3, 60, 20f);
        SpawnerModifier waves = spawner.Effect.gameObject.AddComponent<SpawnerModifier>();
        waves.Filter = spawner.Effect.gameObject.AddComponent<EnemyTypeFilter>();
        // One chained assignment turns off both the filter and the amount multiplier, leaving the
        // interval and delay stats working.
        waves.Filter.FilterEnabled = waves.AmountMultiplier.Enabled = false;
        // These stats already exist on the modifier, so only their curves are replaced.
        waves.SpawnIntervalMultiplier.SeedMultiplierCurve = Curve(1.1f, 1.5f);
        waves.WaveDelayMultiplier.SeedMultiplierCurve = Curve(1.1f, 1.5f);
        AdditionalSpawner strays = spawner.Effect.gameObject.AddComponent<AdditionalSpawner>();
        // A Salmonella prefab of its own, made by the same builder the levels use.
        strays.Unit = Bacteria(EnemyUnitNames.Salmonella, 2f, 3f, 5);
        // A rounded plain number rather than a percent change: 10 seconds between strays at seed
        // 0, down to 5 at seed 1.
        strays.SpawnInterval = Stat("Seconds between strays", 10f, 5f, ValueUnit.None, true);
        Item stem = Item(ItemType.StemCell, "Growth Factor", "The stem cell drips more sugar, grows walls faster and starts with more sugar.", 5, 100, 30f);
        StemCellModifier cell = stem.Effect.gameObject.AddComponent<StemCellModifier>();
        cell.SugarDripAmountMultiplier = Stat("Stem cell sugar", 2f, 3f);
        cell.InitialSugarMultiplier = Stat("Starting sugar", 1.2f, 2f);
        cell.LeukocyteSpawnIntervalMultiplier = Stat("Wall growing time", 0.9f, 0.6f);
        // The stem cell modifier's drip interval and health stats are both switched off by this
        // chained assignment.
        cell.SugarDripIntervalMultiplier.Enabled = cell.HealthAmount.Enabled = false;
        Item sugar = Item(ItemType.SugarGeneration, "Glycogen", "Sugar-making cells drip sugar faster and more of it.", 3, 60, 20f);
        SugarGenerationModifier drip = OnUnits<SugarGenerationModifier>(sugar, false);
        drip.SugarGenerationIntervalMultiplier = Stat("Drip interval", 0.9f, 0.6f);
        drip.SugarGenerationAmountMultiplier = Stat("Extra sugar a drip", 1f, 2f, ValueUnit.None, true);
        // Set reaches the private ItemPrefabs field; the array's order is the order the list
        // keeps.
        Set(items, "ItemPrefabs", new[] { score, digestion, damage, points, speed, health, spawner, stem, sugar });
        return items;
    }

    /// <summary>
    /// The quality tiers of the items' seeds, from 0 up to the top seed of 1.
    /// </summary>
    private static List<ItemQuality> ItemQualities()
    {
        // Listed by rising MinSeed; Perfect's minimum of 1 is the top seed itself.
        return new List<ItemQuality>
        {
            new ItemQuality { MinSeed = 0f, Name = "Common", Color = Color.white },
            new ItemQuality { MinSeed = 0.3f, Name = "Fine", Color = Color.green },
            new ItemQuality { MinSeed = 0.6f, Name = "Rare", Color = new Color(0.2f, 0.5f, 1f) },
            new ItemQuality { MinSeed = 0.85f, Name = "Epic", Color = new Color(0.7f, 0.3f, 1f) },
            new ItemQuality { MinSeed = 1f, Name = "Perfect", Color = new Color(1f, 0.8f, 0.1f) }
        };
    }

    /// <summary>
    /// An item with its level effect on a child; stabilizing costs protein, the cooldown is in minutes of real time.
    /// </summary>
    private static Item Item(ItemType type, string name, string description, uint complexity, uint stabilizationCost, float cooldownMinutes)
    {
        Item item = EngineLoop.CreatePrefab(type + "Item").AddComponent<Item>();
        item.TypeIdentifier = type;
        item.Name = name;
        item.Description = description;
        item.UISprite = Sprite(type + "Item");
        item.Complexity = complexity;
        item.StabilizationCost = stabilizationCost;
        // Minutes become seconds: 30 becomes 1800.
        item.StabilityCooldownDurationSeconds = cooldownMinutes * 60f;
        // The effect is a child named after the type, such as ScoreEffect; every modifier of the
        // item is added to it.
        item.Effect = Add<LevelEffect>(type + "Effect", item.transform);
        Sounds(item.gameObject);
        return item;
    }

    /// <summary>
    /// A modifier of the item's effect for every enemy spawned, or every friendly unit an upgrade makes.
    /// </summary>
    private static T OnUnits<T>(Item item, bool enemies) where T : UnitAffectingModifier
    {
        T modifier = item.Effect.gameObject.AddComponent<T>();
        // Enemy modifiers hook to an enemy's instantiation and friendly ones to a friendly unit's
        // upgrade, and each gets the type filter of its own side.
        modifier.EventHook = enemies ? UnitAffectingModifier.EventHookType.OnInstantiatedEnemy : UnitAffectingModifier.EventHookType.OnFriendlyUpgrade;
        modifier.Filter = enemies ? item.Effect.gameObject.AddComponent<EnemyTypeFilter>() : item.Effect.gameObject.AddComponent<FriendlyTypeFilter>();
        // The filter is added but switched off.
        modifier.Filter.FilterEnabled = false;
        return modifier;
    }

    /// <summary>
    /// A stat whose value goes from low at seed 0 to high at seed 1.
    /// </summary>
    private static ModifierStat Stat(string name, float low, float high, ValueUnit unit = ValueUnit.PercentChange, bool rounded = false)
    {
        // Percent change and unrounded unless the caller asks otherwise.
        return new ModifierStat(name, unit, rounded) { SeedMultiplierCurve = Curve(low, high) };
    }

    private static AnimationCurve Curve(float low, float high)
    {
        // Both keyframes have zero tangents, so the curve eases between low and high and gives
        // their average at 0.5.
        return new AnimationCurve(new Keyframe(0f, low), new Keyframe(1f, high));
    }
}
