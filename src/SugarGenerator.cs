/*
 * Pays SugarDripAmount into the sugar bank each drip interval while off cooldown. Each payment
 * shows particles or a splat, plays a sound, and plays a second sound 0.8 seconds later. No sugar
 * drips while on cooldown, and once the cooldown timer expires a fresh drip timer starts. The M2
 * buff pair adds to the amount and scales the drip interval, and the visuals follow the cooldown
 * and boost state.
 */
using System.Linq;
using UnityEngine;

public class SugarGenerator : MonoBehaviour
{
	public int SugarDripAmount;
	public GameObject EnemyInRangeIndicator;
	[HeaderAttribute("Cooldown variables")]
	public float BaseCoolDown;
	public float CoolDownBoost;

	[HeaderAttribute("Sugar generator SFX and visuals")]
	public ParticleSystem SugarGeneratedParticles;
	[SerializeField]
	private SugarGeneratorVisuals sugarGeneratorVisuals;
	public AudioEvent SugarGeneratedPlink;

	public AudioEvent SugarDisappeared;

	[HeaderAttribute("Sugar drip variables")]
	public float BaseDripInterval;

	public float Cooldown => BaseCoolDown - CoolDownBoost;

	/// <summary>
	/// Lower multipliers drip faster: a base of 4 with a multiplier of 0.5 gives a 2 second
	/// interval.
	/// </summary>
	public float DripInterval => BaseDripInterval * DripIntervalBoost;

	private ObdeliaTimer cooldownTimer;
	private ObdeliaTimer dripTimer;
	private bool onCooldown;
	private bool onCoolDownLastFrame;
	private ObdeliaTimer sugarDisappears;

	public delegate void SugarGenerated();

	/// <summary>
	/// Defaulting to an empty method lets Update invoke the delegate without a null check.
	/// </summary>
	public SugarGenerated sugarGenerated = SugarGeneratedEvent;
	[SerializeField]
	private float dripIntervalBoostMultiplier = 1f;

	public bool OnCooldown
	{
		get => onCooldown;
		set
		{
			// Setting true restarts the cooldown at its full length, even if it is already
			// running.
			if (value)
			{
				cooldownTimer = ObdeliaTimer.StartGametimeTimer(Cooldown);
			}

			//Only switch states when coolDown state is different from last frame!
			if (value != onCoolDownLastFrame)
			{
				// A change in either direction sets the chew visual, and the indicator is shown
				// when going on cooldown and hidden when coming off.
				sugarGeneratorVisuals.SwitchState(SugarGeneratorVisuals.sugarGenerationVisualStatus.chew);
				SetIndicatorState(value);
			}
			onCoolDownLastFrame = value;

			onCooldown = value;
		}
	}

	public float DripIntervalBoost
	{
		get => dripIntervalBoostMultiplier;
		set
		{
			if (!OnCooldown)
			{
				// While on cooldown the visual is left as it is; multipliers under 0.99 show the
				// boosted look.
				if (value < 0.99) { sugarGeneratorVisuals.SwitchState(SugarGeneratorVisuals.sugarGenerationVisualStatus.boosted); }
				else { sugarGeneratorVisuals.SwitchState(SugarGeneratorVisuals.sugarGenerationVisualStatus.generate); }
			}

			dripIntervalBoostMultiplier = value;
		}
	}

	// Use this for initialization
	private void Start()
	{
		dripTimer = ObdeliaTimer.StartGametimeTimer(DripInterval);
		cooldownTimer = ObdeliaTimer.StartGametimeTimer(Cooldown);
	}

	// Update is called once per frame
	private void Update()
	{
		if (!onCooldown)
		{
			if (dripTimer.TimerHasExpired)
			{
				// Drips from the current stem cell do not count toward the achievement.
				if (gameObject != StemCell.CurrentStemCell)
				{
					Singleton<AchievementManager>.Instance.AchievementProgress(AchievementEnum.Millionaire, SugarDripAmount);
				}

				SugarBank.Instance.AddSugar(SugarDripAmount);
				sugarGenerated();
				if (SugarGeneratedParticles != null)
				{
					SugarGeneratedParticles.Emit(1); //Sugar generated visuals
				}
				else
				{
					Singleton<SplatManager>.Instance.ShowSplat(SplatType.SugarGenerated, transform.position);
				}

				if (SugarGeneratedPlink != null) { SugarGeneratedPlink.PlaySound(transform); } //Sugar generated sound
				sugarDisappears = ObdeliaTimer.StartGametimeTimer(0.8f);
				dripTimer = ObdeliaTimer.StartGametimeTimer(DripInterval);
			}
		}
		else if (cooldownTimer.TimerHasExpired)
		{
			dripTimer = ObdeliaTimer.StartGametimeTimer(DripInterval);
			OnCooldown = false;
			cooldownTimer = ObdeliaTimer.StartGametimeTimer(Cooldown);
			// These run after OnCooldown = false, so they replace the chew visual that the setter
			// applies on the off transition.
			if (DripIntervalBoost < 0.99) { sugarGeneratorVisuals.SwitchState(SugarGeneratorVisuals.sugarGenerationVisualStatus.boosted); }
			else { sugarGeneratorVisuals.SwitchState(SugarGeneratorVisuals.sugarGenerationVisualStatus.generate); }
		}

		if (sugarDisappears != null && sugarDisappears.TimerHasExpired)
		{
			SugarDisappeared.PlaySound(transform); //Sugar disappear sound
			sugarDisappears = null;
		}
	}

	private static void SugarGeneratedEvent() { }

	private void SetIndicatorState(bool value)
	{
		if (EnemyInRangeIndicator != null)
		{
			EnemyInRangeIndicator.SetActive(value);
		}
	}

	/// <summary>
	/// Buff and remove undo each other when given the same arguments: a multiplier of 1 becomes 0.5
	/// with interval 0.5 and returns to 1 on removal.
	/// </summary>
	public void M2Buff(int amount, float interval)
	{
		SugarDripAmount += amount;
		DripIntervalBoost *= interval;
	}

	public void M2BuffRemove(int amount, float interval)
	{
		SugarDripAmount -= amount;
		DripIntervalBoost /= interval;
	}
}
