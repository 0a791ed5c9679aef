/*
 * Holds the scene's stem cell in a static field from Awake to OnDestroy, so other code reaches it
 * through CurrentStemCell. Start caches SugarGenerator and HealthSystem, hides the damage
 * particles and swaps the corrupt material for a transparent copy. The first Update marks the goal
 * and reserved hexes on the map. DamageTaken shakes whatever is present, plays the hit particles,
 * shows particles and corruption in step with lost health, and raises StemCellDamaged.
 */
using UnityEngine;
using Gamelogic.Grids;
using System;
using System.Collections;
using System.Linq;

public class StemCell : MonoBehaviour, IKillable{

    private static GameObject stemCell;

	/// <summary>
	/// Logs an error when unset but still returns the null value.
	/// </summary>
	public static GameObject CurrentStemCell {
		get {
			if (stemCell == null) {
				Debug.LogError("There is no stem cell here");
			}
			return stemCell;
		}
	}

	public static bool SceneCurrentlyHasStemCell {
		get {
			return stemCell != null;
		}
	}

    public SugarGenerator SugarGenerator;


   void Awake() {
        // After the warning, a second stem cell replaces the stored one.
        if (stemCell != null) {
            Debug.LogWarning("There was already a stem cell stored. Either the scene wasn't cleared up properly, or there are two stem cells in this map.");
        }
		stemCell = gameObject;      
    }


    void Start() {
      
        SugarGenerator = GetComponent<SugarGenerator>();
        if (SugarGenerator == null) {
            Debug.LogError(gameObject + " needs a SugarGenerator component");
        }
        healthSystem = GetComponent<HealthSystem>();

		if (DamageLevelParticles != null && healthSystem != null) {
			ParticleSystem.EmissionModule emodule = DamageLevelParticles.emission;

			// The original start colour and emission rate are saved so DamageTaken can scale back
			// up to them; here both start at zero.
			dlpColor = DamageLevelParticles.startColor;
			dlpAmount = emodule.rate.constant;

			DamageLevelParticles.startColor = new Color(dlpColor.r, dlpColor.g, dlpColor.b, 0);
			emodule.rate = new ParticleSystem.MinMaxCurve(0);
		}

		if (StemCorrupt != null) {
			corruptColor = StemCorrupt.GetColor("_Color");

			// The copy replaces StemCorrupt in the renderers and in the field, so colour changes
			// in DamageTaken touch only the copy and not the shared material.
			Material tempSC = new Material(StemCorrupt);
			tempSC.name = "tempSC";
			// Select is lazy, so ToList forces the swap to run. In each renderer, only the first
			// slot holding StemCorrupt is replaced.
			GetComponentsInChildren<Renderer>().Where(x => x.sharedMaterials.Contains(StemCorrupt)).Select(x => {Material[] mats = x.sharedMaterials; mats[Array.IndexOf(mats, StemCorrupt)] = tempSC; x.sharedMaterials = mats; return x;}).ToList ().Count();
			tempSC.SetColor("_Color", new Color(0, 0, 0, 0));
			StemCorrupt = tempSC;
		}
    }



    void MarkStemCellLocationToMap() {
        Singleton<PathContainer>.Instance.Goal.x = StemCellCoordinate.X;
        Singleton<PathContainer>.Instance.Goal.y = StemCellCoordinate.Y;

        var neighbors = Singleton<GridDataContainer>.Instance.Grid.GetNeighbors(StemCellCoordinate);

        // Every neighbour hex is reserved, and one under any slot's dummy is also made impassable.
        foreach (FlatHexPoint neighbor in neighbors) {

            //if cell wall is currently spawned in this place, mark as nonpassable instead
            if (GetComponent<CellWallSpawner>().Slots.Any(x => StemCellToolKit.HexPointCoordinate(x.DummyCell.gameObject.transform.position) == neighbor)) {
                Singleton<GridDataContainer>.Instance.Grid [neighbor].IsPassable = false;
            }

            Singleton<GridDataContainer>.Instance.Grid [neighbor].IsReserved = true;
            
        }

        // The stem cell's own hex is reserved but stays passable; it is the goal written above.
        FloorCellUnderMe.IsReserved = true;
        FloorCellUnderMe.IsPassable = true;

        isCellMarkedToMap = true;
    }

    FloorCell FloorCellUnderMe {
        get
        {
            return Singleton<GridDataContainer>.Instance.Grid [StemCellCoordinate];
        }
    }

    FlatHexPoint StemCellCoordinate
    {
        get
        {
            return Singleton<GridDataContainer>.Instance.Map [transform.position];
        }
    }

    HealthSystem healthSystem;

    CameraShake cameraShake;

	public float DamageBumpStrength = 0.05f;

    bool isCellMarkedToMap;


    void Update() {
        // Marking runs once, in the first Update, and the flag stops repeats.
        if (!isCellMarkedToMap) {
            MarkStemCellLocationToMap();
        }
    }

    public Transform OnHitParticles;
	public Transform StemCharacter;


    public void Kill() {
        OnDeath.PlaySound(transform);
    }

    public AudioEvent OnDeath;

    void OnDestroy() {
		stemCell = null;
    }
            
    public void DamageTaken() {
        // With Vector3.down, the hit particles aim at Vector3.down + Vector3.up, which is the
        // world origin.
        DamageTaken(Vector3.down);
    }

	IEnumerator DamageBump(Transform target, Vector3 force) {

		// Shifts the target for a single frame and then moves it back.
		target.position += force;
		yield return null;
		target.position -= force;
	}

    public Material StemCorrupt;
    public ParticleSystem DamageLevelParticles;

	float dlpAmount;

	Color dlpColor;
	Color corruptColor;

    public Action StemCellDamaged;


    public void DamageTaken(Vector3 senderPos) {
		if (Camera.main != null) {
			cameraShake = Camera.main.gameObject.AddComponent<CameraShake>();
			cameraShake.Setup(Camera.main.transform, 70f, 1.08f, 0.05f);
		}

		if (OnHitParticles != null) {
			OnHitParticles.LookAt(senderPos + Vector3.up);
            foreach (ParticleSystem ps in OnHitParticles.GetComponentsInChildren<ParticleSystem>()) {
				ps.Play();
			}
		}

		if (StemCharacter != null) {
			CameraShake characterShake = gameObject.AddComponent<CameraShake>();
			characterShake.Setup(StemCharacter, 30f, 1.2f, 0.1f);
		}

		if (DamageLevelParticles != null && healthSystem != null) {
			ParticleSystem.EmissionModule emodule = DamageLevelParticles.emission;

			// t is health over max health, so full health gives alpha and rate 0 and zero health
			// gives the saved values. At t 0.25, an alpha of 0.8 becomes 0.6 and a rate of 40
			// becomes 30.
			DamageLevelParticles.startColor = new Color(dlpColor.r, dlpColor.g, dlpColor.b, Mathf.Lerp(dlpColor.a, 0, healthSystem.GetHealth() / healthSystem.GetMaxHealth()));
			emodule.rate = new ParticleSystem.MinMaxCurve(Mathf.Lerp(dlpAmount, 0, healthSystem.GetHealth () / healthSystem.GetMaxHealth()));
		}

		if (StemCorrupt != null) {
			StemCorrupt.SetColor ("_Color", new Color(corruptColor.r, corruptColor.g, corruptColor.b, Mathf.Lerp(corruptColor.a, 0, healthSystem.GetHealth() / healthSystem.GetMaxHealth())));
		}

        Transform sphereTransform = transform.FindChild("Sphere");
        GameObject sphere = sphereTransform != null ? sphereTransform.gameObject : null;
        if (sphere != null) {
            CameraShake sphereShake = sphere.AddComponent<CameraShake>();
			sphereShake.Setup(sphere.transform, 200f, 1.1f, 0.07f);
        }


        // Raised only when something has subscribed.
        if (StemCellDamaged != null) {
            StemCellDamaged.Invoke();
        }
    }

}
