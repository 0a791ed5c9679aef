using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cell wall and the immune units of the upgrade tree, as prefabs.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The upgrade tree's units: their costs and prefabs.
    /// </summary>
    private static List<Upgrade> Units()
    {
        return new List<Upgrade> { new Upgrade { Identifier = UnitNames.Monocyte, Cost = 10, Prefab = Monocyte() } };
    }

    /// <summary>
    /// Grabs an enemy next to it with its arm and digests it.
    /// </summary>
    private static GameObject Monocyte()
    {
        GameObject prefab = EngineLoop.CreatePrefab("Monocyte");
        Add<Animator>("Visual", Panel("VisualRoot", prefab.transform).transform);
        Grabber grabber = prefab.AddComponent<Grabber>();
        grabber.MyArm = Panel("Arm", prefab.transform);
        grabber.MyArm.AddComponent<MeshRenderer>();
        grabber.BaseSize = 0.2f;
        grabber.TargetScaleTo = 0.2f;
        Digester digester = prefab.AddComponent<Digester>();
        digester.DigestionRateBase = 1.5f;
        ParticleSystem chew = EngineLoop.CreatePrefab("ChewParticles").AddComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emission = chew.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(1f, new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
        digester.ChewParticleSystemPrefab = chew.gameObject;
        MonocyteLogic monocyte = prefab.AddComponent<MonocyteLogic>();
        monocyte.MaxHealth = 20;
        monocyte.Weight = 20;
        Sounds(prefab);
        return prefab;
    }
}
