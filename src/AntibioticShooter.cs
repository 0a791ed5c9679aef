/*
 * Fires antibiotic projectiles at enemies, with a cooldown between shots. Shoot starts the
 * cooldown, marks the target reserved and starts the FireAnimation coroutine, while Update counts
 * the cooldown down each frame. The coroutine flies the projectile along an arc over
 * ShotAnimationTime. On arrival it either kills the enemy outright or, if the enemy is suitable,
 * applies the hardening effect. It then destroys the projectile and releases the reservation.
 */
using UnityEngine;
using System.Collections;

using Effects.Units;

public class AntibioticShooter : MonoBehaviour {
	
	public bool IsOnCooldown
	{
		get { return fireCounter > 0f; }
	}
	
	[HideInInspector]
	public float FireInterval;
	public float THelperFireIntervalMultiplier = 0.8f;
	public float BaseFireInterval = 0.8f;
	public float ShotAnimationTime = 0.2f;
	public float ShotStartVerticalOffset = 0.5f;

	public float FailChance = 0.004f;
	private SimplePseudoRandomBool killPseudo;

	public GameObject AntibioticPrefab;
	public UnitEffect HardeningEffectPrefab;

	public AudioEvent OnShootSound;
	public AudioEvent OnShotHitSound;

	public GameObject OnShootParticles;
	public GameObject OnHitParticles;

	// Use this for initialization
	void Start () {
		FireInterval = BaseFireInterval;
		killPseudo = new SimplePseudoRandomBool(FailChance, 10);
	}

	/// <summary>
	/// Starts at 0.5, so the first shot is possible only after half a second.
	/// </summary>
	private float fireCounter = 0.5f;

	// Update is called once per frame
	void Update ()
	{			
		if (IsOnCooldown)
			AdvanceFireCooldown ();
	}

	/// <summary>
	/// Callers should check IsOnCooldown and IsSuitableTarget first, because Shoot does neither.
	/// </summary>
	public void Shoot(Enemy target)
	{
		StartFireCooldown ();
		target.IsReserved = true;
		OnShootSound.PlaySound (transform);
		StartCoroutine (FireAnimation (target.gameObject));
	}

	void StartFireCooldown()
	{
		fireCounter = FireInterval;
	}
	void AdvanceFireCooldown()
	{
		fireCounter -= Time.deltaTime; 
	}



	/// <summary>
	/// Enemies that are already hardening or hardened are rejected, so an enemy never stacks a
	/// second hardening effect.
	/// </summary>
	public bool IsSuitableTarget (Enemy target)
	{
		return (target != null)
			&& !target.HasEffect (UnitEffectType.HardeningEffect)
				&& !target.HasEffect (UnitEffectType.HardenedEffect);	
	}

	IEnumerator FireAnimation (GameObject go)
	{
		// Animate the antibiotic flying towards the enemy
		var vPos = transform.position + 0.5f * (go.transform.position - transform.position);
		// The height is zeroed so the initial rotation faces the target horizontally and stays
		// upright.
		var vDir = (go.transform.position - transform.position);
		vDir.y = 0f;
		vDir.Normalize ();
		var q = Quaternion.LookRotation (vDir, Vector3.up);

		var antibiotic = Instantiate (AntibioticPrefab, vPos, q);

		var AnimationTime = ShotAnimationTime;
		var AnimationCounter = 0f;
		var Ratio = 0f;
		var vP = transform.position;
		var vT = go.transform.position;

		var enemy = go.GetComponent<Enemy>();

		while (AnimationCounter <= AnimationTime) {
			AnimationCounter += Time.deltaTime;
			Ratio = AnimationCounter / AnimationTime;

			// If the target is destroyed mid-flight, the projectile freezes until the time runs
			// out.
			if (go != null) {
				// make the vertical arc that changes with the ratio
				vP = transform.position + new Vector3 (0f, 3.5f - Mathf.Pow (4f * Mathf.Abs (Ratio * Ratio - 0.5f), 4f), 0f);
				vT = go.transform.position;
				// The arc offset peaks at 3.5 when Ratio² is 0.5 (Ratio about 0.71), and the lerp
				// by Ratio puts the projectile exactly on the target at Ratio 1.
				vP += (vT - vP) * Ratio;

				antibiotic.transform.position = vP;
				antibiotic.transform.LookAt (go.transform);
				if (Ratio >= 1) {
					OnShotHitSound.PlaySound (transform);

					// In the kill branch the projectile is parented to the enemy and full max
					// health is dealt as damage.
					if (IsKill ()) {
						antibiotic.transform.parent = go.transform;
						antibiotic.transform.localPosition = 
							new Vector3 (0f, transform.position.y, 0f);
						go.GetComponentInChildren<HealthSystem> ().DamageEnemy 
							(go.GetComponentInChildren<HealthSystem> ().GetMaxHealth ());
						if (OnHitParticles)
							Instantiate (OnHitParticles, go.transform.position, OnHitParticles.transform.rotation);
					} else{
						if (IsSuitableTarget (enemy)) {
							if (HardeningEffectPrefab != null) {
								enemy.AddEffect (HardeningEffectPrefab);
							} else {
								Debug.LogError ("I don't have hardening effect prefab!");
							}
						}
					}
					break;
				}
			}
			yield return null;
		}
		// This runs after the break or after a timeout, so the reservation set in Shoot is
		// released either way.
		Destroy (antibiotic);
		enemy.IsReserved = false;
		yield return null;
	}

	/// <summary>
	/// This is a kill whenever Roll returns false.
	/// </summary>
	bool IsKill ()
	{
		return !killPseudo.Roll ();
	}
}
