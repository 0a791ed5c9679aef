using System.Collections.Generic;
using Effects.Filters;
using Effects.Levels;
using Effects.Modifiers;
using Effects.Units;
using Effects.Units.Modifiers;
using UnityEngine;

/// <summary>
/// The cell wall and the immune units of the upgrade tree, as prefabs.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The upgrade tree's units: their costs and prefabs; each branch's first unit is unlocked.
    /// </summary>
    private static List<Upgrade> Units()
    {
        return new List<Upgrade>
        {
            Upgrade(UnitNames.Monocyte, Monocyte(), false),
            Upgrade(UnitNames.M1Macrophage, M1Macrophage()),
            Upgrade(UnitNames.M2Macrophage, Logic<M2MacrophageLogic>(EngineLoop.CreatePrefab("M2Macrophage"), 40).gameObject),
            Upgrade(UnitNames.MyeloidDentritic, MyeloidDentritic()),
            Upgrade(UnitNames.Myeloblast, Myeloblast(), false),
            Upgrade(UnitNames.Neutrophil, NeutrophilStation()),
            Upgrade(UnitNames.Basophil, Logic<BasophilLogic>(SugarCell("Basophil"), 25).gameObject),
            Upgrade(UnitNames.Eosinophil, Eosinophil()),
            Upgrade(UnitNames.Lymphocyte, Lymphocyte(), false),
            Upgrade(UnitNames.BCell, BCell()),
            Upgrade(UnitNames.THelper, THelper()),
            Upgrade(UnitNames.NKCell, NKCell())
        };
    }

    private static Upgrade Upgrade(UnitNames unit, GameObject prefab, bool locked = true)
    {
        return new Upgrade { Identifier = unit, Cost = 10, IsLocked = locked, Prefab = prefab };
    }

    /// <summary>
    /// The unit's logic, added last, with its health and path weight; the prefab's sounds get blank clips.
    /// </summary>
    private static T Logic<T>(GameObject prefab, int health) where T : FriendlyUnit
    {
        T unit = prefab.AddComponent<T>();
        unit.MaxHealth = health;
        unit.Weight = 20;
        Sounds(prefab);
        return unit;
    }

    private static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// Grabs an enemy next to it with its arm and digests it.
    /// </summary>
    private static GameObject Monocyte()
    {
        GameObject prefab = EngineLoop.CreatePrefab("Monocyte");
        Add<Animator>("Visual", Panel("VisualRoot", prefab.transform).transform);
        Grabber(prefab, Add<MeshRenderer>("Arm", prefab.transform).gameObject);
        Digester(prefab, 1.5f);
        return Logic<MonocyteLogic>(prefab, 20).gameObject;
    }

    /// <summary>
    /// As the monocyte, digesting faster; its sitter turns to the prey.
    /// </summary>
    private static GameObject M1Macrophage()
    {
        GameObject prefab = EngineLoop.CreatePrefab("M1Macrophage");
        Transform sitter = Child("Sitter", prefab.transform);
        Add<Animator>("Visual", sitter);
        Grabber(prefab, Add<MeshRenderer>("Arm", sitter).gameObject);
        Digester(prefab, 3f);
        MacrophageLogic macrophage = Logic<MacrophageLogic>(prefab, 30);
        macrophage.Sitter = sitter.gameObject;
        return prefab;
    }

    private static void Grabber(GameObject prefab, GameObject arm)
    {
        Grabber grabber = prefab.AddComponent<Grabber>();
        grabber.MyArm = arm;
        grabber.BaseSize = grabber.TargetScaleTo = 0.2f;
    }

    /// <summary>
    /// Eats its catch at the rate, with chewing particles.
    /// </summary>
    private static void Digester(GameObject prefab, float rate)
    {
        Digester digester = prefab.AddComponent<Digester>();
        digester.DigestionRateBase = rate;
        ParticleSystem chew = EngineLoop.CreatePrefab("ChewParticles").AddComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emission = chew.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(1f, new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
        digester.ChewParticleSystemPrefab = chew.gameObject;
    }

    /// <summary>
    /// Holds an enemy on its holder bone, caught with the nearest tentacle, for the units around to take.
    /// </summary>
    private static GameObject MyeloidDentritic()
    {
        GameObject prefab = EngineLoop.CreatePrefab("MyeloidDentritic");
        for (int i = 1; i <= 3; i++)
        {
            Add<MeshRenderer>("Tentacle" + i, prefab.transform);
        }
        Grabber(prefab, null);
        MyeloDentriticLogic dendritic = Logic<MyeloDentriticLogic>(prefab, 30);
        Set(dendritic, "holderBone", Child("HolderBone", prefab.transform));
        return prefab;
    }

    /// <summary>
    /// The walls an M2 macrophage raises around the cells it fortifies (CellWall.FortifiedWallsPrefab), one a side.
    /// </summary>
    private static GameObject FortifiedWalls()
    {
        GameObject prefab = EngineLoop.CreatePrefab("FortifiedWalls");
        foreach (string side in new[] { "Top", "TopRight", "BottomRight", "Bottom", "BottomLeft", "TopLeft" })
        {
            Add<MeshRenderer>("Wall" + side, prefab.transform);
        }
        return prefab;
    }

    /// <summary>
    /// A unit that drips sugar while no enemy is near; its body's matcap shows the state.
    /// </summary>
    private static GameObject SugarCell(string name)
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        SugarGenerator sugar = prefab.AddComponent<SugarGenerator>();
        sugar.SugarDripAmount = 1;
        sugar.BaseDripInterval = 3f;
        sugar.BaseCoolDown = 2f;
        sugar.SugarGeneratedParticles = prefab.AddComponent<ParticleSystem>();
        MeshRenderer body = Add<MeshRenderer>("Body", prefab.transform);
        body.sharedMaterial = new Material(Shader.Find("Standard"));
        body.sharedMaterial.SetTexture("_RGBChannelMask", new Texture2D(1, 1));
        Set(sugar, "sugarGeneratorVisuals", new SugarGeneratorVisuals { rend = body });
        return prefab;
    }

    /// <summary>
    /// Makes sugar, faces an enemy near it and earns risk score meanwhile.
    /// </summary>
    private static GameObject Myeloblast()
    {
        GameObject prefab = SugarCell("Myeloblast");
        Add<Animator>("Visual", prefab.transform);
        return Logic<MyeloblastLogic>(prefab, 15).gameObject;
    }

    /// <summary>
    /// Sends out neutrophils that hunt enemies within two rings, or mend a hurt wall.
    /// </summary>
    private static GameObject NeutrophilStation()
    {
        GameObject prefab = SugarCell("NeutrophilStation");
        NeutrophilStationLogic station = Logic<NeutrophilStationLogic>(prefab, 25);
        station.BaseSpawnInterval = 3f;
        station.MaxCount = 3;
        station.BasophilFactor = 0.1f;
        station.NeutrophilPrefab = EngineLoop.CreatePrefab("Neutrophil");
        GameObject neutrophil = station.NeutrophilPrefab;
        Digester(neutrophil, 2f);
        NeutrophilLogic logic = neutrophil.AddComponent<NeutrophilLogic>();
        logic.OriginalSpeed = 4f;
        logic.FlightHeight = new AnimationCurve(new Keyframe(0f, 0.6f), new Keyframe(1f, 0.9f));
        logic.HeightCurveVariation = 0.2f;
        logic.Visual = Add<MeshRenderer>("Visual", neutrophil.transform).transform;
        logic.OnHItParticles = neutrophil.AddComponent<ParticleSystem>();
        logic.KillReplaceMaterial = new Material(Shader.Find("Standard"));
        Sounds(neutrophil);
        return prefab;
    }

    /// <summary>
    /// Makes sugar and shoots antibiotics at bacteria: most die, the rest start hardening.
    /// </summary>
    private static GameObject Eosinophil()
    {
        GameObject prefab = SugarCell("Eosinophil");
        AntibioticShooter shooter = prefab.AddComponent<AntibioticShooter>();
        shooter.BaseFireInterval = 2f;
        shooter.AntibioticPrefab = EngineLoop.CreatePrefab("Antibiotic");
        shooter.AntibioticPrefab.AddComponent<MeshRenderer>();
        shooter.HardeningEffectPrefab = Hardening();
        return Logic<EosinophilLogic>(prefab, 25).gameObject;
    }

    /// <summary>
    /// After its time on an enemy, hardens the enemies of its type and strain, and those spawned later.
    /// </summary>
    private static UnitEffect Hardening()
    {
        UnitEffect hardened = EngineLoop.CreatePrefab("HardenedEffect").AddComponent<UnitEffect>();
        hardened.TypeIdentifier = UnitEffectType.HardenedEffect;
        HardenedUnitsEffect later = EngineLoop.CreatePrefab("HardenedUnits").AddComponent<HardenedUnitsEffect>();
        later.TypeIdentifier = LevelEffectType.HardenedUnits;
        later.CastingFilter = later.gameObject.AddComponent<HardenedFilter>();
        later.Caster = later.gameObject.AddComponent<UnitEffectCaster>();
        later.Caster.EffectPrefabToCast = hardened;
        HardeningEffect hardening = EngineLoop.CreatePrefab("HardeningEffect").AddComponent<HardeningEffect>();
        hardening.TypeIdentifier = UnitEffectType.HardeningEffect;
        hardening.HardeningDuration = 3f;
        hardening.HardenedUnitsEffectPrefab = later;
        hardening.HardeningVisualEffect = hardening.gameObject.AddComponent<MaterialChanger>();
        hardening.Caster = hardening.gameObject.AddComponent<UnitEffectCaster>();
        hardening.Caster.EffectPrefabToCast = hardened;
        hardening.CasterFilter = hardening.gameObject.AddComponent<HardenedFilter>();
        return hardening;
    }

    /// <summary>
    /// Slows the enemies around it and now and then blasts the toxins there.
    /// </summary>
    private static GameObject Lymphocyte()
    {
        GameObject prefab = EngineLoop.CreatePrefab("Lymphocyte");
        prefab.AddComponent<SlowField>();
        LymphocyteLogic lymphocyte = Logic<LymphocyteLogic>(prefab, 20);
        lymphocyte.ToxinKillAmount = 3;
        Set(lymphocyte, "ToxinKillParticles", Add<ParticleSystem>("ToxinKillParticles", prefab.transform));
        return prefab;
    }

    /// <summary>
    /// Slows the enemies around it and marks those of one type with antibodies after charging.
    /// </summary>
    private static GameObject BCell()
    {
        GameObject prefab = EngineLoop.CreatePrefab("BCell");
        prefab.AddComponent<SlowField>();
        BCellLogic bCell = Logic<BCellLogic>(prefab, 25);
        bCell.DecreasePercentageForKnownAntigens = 0.1f;
        bCell.MaxDecreaseTimes = 3;
        AntibodySystem antibody = EngineLoop.CreatePrefab("Antibody").AddComponent<AntibodySystem>();
        antibody.HeightOffset = 0.5f;
        antibody.Marker = EngineLoop.CreatePrefab("AntibodyMarker");
        antibody.Marker.AddComponent<MeshRenderer>();
        bCell.Antibody = antibody.gameObject;
        prefab.AddComponent<BCellBuff>().FireRateBuffFromMyeloidDentriticCell = 0.8f;
        return prefab;
    }

    /// <summary>
    /// Slows the enemies around it and buffs the cells next to it.
    /// </summary>
    private static GameObject THelper()
    {
        GameObject prefab = EngineLoop.CreatePrefab("THelper");
        prefab.AddComponent<SlowField>();
        THelperLogic helper = Logic<THelperLogic>(prefab, 25);
        helper.tBuffedParticles = EngineLoop.CreatePrefab("THelperBuffParticles");
        helper.tBuffedParticles.AddComponent<ParticleSystem>();
        return prefab;
    }

    /// <summary>
    /// Slows the enemies around it; its sitter turns to the nearest infection and shoots it a cure from the syringe.
    /// </summary>
    private static GameObject NKCell()
    {
        GameObject prefab = EngineLoop.CreatePrefab("NKCell");
        prefab.AddComponent<SlowField>();
        NKCellLogic nk = Logic<NKCellLogic>(prefab, 25);
        nk.Sitter = Child("Sitter", prefab.transform).gameObject;
        nk.SyringeBone = Child("Syringe", nk.Sitter.transform);
        nk.CureShot = EngineLoop.CreatePrefab("CureShot");
        nk.CureShot.AddComponent<MeshRenderer>();
        return prefab;
    }
}
