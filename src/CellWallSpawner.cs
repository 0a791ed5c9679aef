/*
 * Keeps the dummy cells in a ring of slots around the stem cell filled, one spawn at a time. Start
 * empties every slot and fills three at once. After that, Update takes the first Idle slot, runs a
 * timer while turning the bubble toward it, plays the bubble clip and finishes the dummy there.
 * roomToSpawn, spawning, animating and freeSlot carry that cycle between frames, and GetCellWall
 * hands out ready or still-forming dummies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CellWallSpawner : MonoBehaviour {

	
	[Header("Slots for spawners")]
	public List<CellWallSlot> Slots;

	[Header("How often does stem cell spawn.")]
	public float InitialSpawnInterval;

	private float spawnTimer;
	private float animProgress;

	[Header("Cell bubble variables")]
	public GameObject CellBubbleBase;
	public Animation CellBubbleAnimation;

	[Header("SFX")]
	public AudioEvent CellWallSpawnedSound;

	[HideInInspector]
	public float SpawnTimeLeft {
		get {
			if (spawning) {
				return spawnTimer;
			} else {
				return 0;
			}
		}
	}

	public float NormalizedSpawnTimeLeft {
		get {
			if (spawning) {
				animProgress = 0;
				if (CellBubbleAnimation != null) {
					foreach (AnimationState animState in CellBubbleAnimation) {
						animProgress += animState.normalizedTime * animState.length;
					}
				}
				// Counts the seconds the bubble clip has played on top of the timer, over the whole
				// interval, so the value keeps rising while the bubble plays and reaches one as it ends.
				return (InitialSpawnInterval - TimeToNextSpawnFinished + animProgress) / InitialSpawnInterval;
			} else {
				return 0;
			}
		}
	}

	public bool AnySpawned {
		get {
			return Slots.Any(x => x.DummyCell.CurrentState == DummyCellScript.DummyCellState.SpawnedAtBase);
		}
	}

	public int SpawnedAmount {
		get {
			return Slots.Where(x => x.DummyCell.CurrentState == DummyCellScript.DummyCellState.SpawnedAtBase).Count();
		}
	}

	/// <summary>
	/// True while any slot is not SpawnedAtBase, so 3 of 4 spawned gives true and 4 of 4 gives
	/// false. It is refreshed only where this is called, not every frame.
	/// </summary>
	void ChangeRoomToSpawn() {
		roomToSpawn = Slots.Count(x => x.DummyCell.CurrentState == DummyCellScript.DummyCellState.SpawnedAtBase) != Slots.Count;
	}

	void Start() {
		if (Slots.Count == 0) {
			Debug.LogError("Define DummyCell Slots in CellWallSpawnSlotContainer. It's attached to the CurrentStemCell GameObject.");
		}

		foreach (var slot in Slots) {
			slot.DummyCell.Hide();
			slot.DummyCell.CurrentState = DummyCellScript.DummyCellState.Idle;
		}

		// Needs at least three slots, since each call takes the next Idle slot and finishes it at
		// once.
		ChangeRoomToSpawn();
		GetFreeSlot().DummyCell.FinishSpawning();
        ChangeRoomToSpawn();
        GetFreeSlot().DummyCell.FinishSpawning();
        ChangeRoomToSpawn();
        GetFreeSlot().DummyCell.FinishSpawning();
        ChangeRoomToSpawn();

		if (Singleton<CheatManager>.Instance.FastCellwalls) {
			InitialSpawnInterval = Singleton<CheatManager>.Instance.FastCellwallSpawnInterval;
		}
	}

    /// <summary>
    /// Leaves room for the bubble clip inside the interval: with InitialSpawnInterval 10 and a 2 s
    /// clip, the timer runs 8 s and then the clip plays for 2 s.
    /// </summary>
    public float SpawnInterval {
        get
        {
			return InitialSpawnInterval - (CellBubbleAnimation != null ? CellBubbleAnimation.clip.length : 0);
        }
    }

	/// <summary>
	/// Works out to InitialSpawnInterval minus the timer: 10, a 2 s clip and timer 3 give 8 - 3 + 2
	/// = 7.
	/// </summary>
	public float TimeToNextSpawnFinished {
		get {
			return SpawnInterval - spawnTimer + (CellBubbleAnimation != null ? CellBubbleAnimation.clip.length : 0);
		}
	}

	bool roomToSpawn;
	bool spawning;
	bool animating;
	CellWallSlot freeSlot;

	void Update() {
		if (roomToSpawn && !spawning) {
			// With no Idle slot nothing starts, and the next frame looks for one again.
			freeSlot = GetFreeSlot();
			if (freeSlot != null) {
				StartSpawnProcess();
			}
		}
		else if (freeSlot != null && spawning && !animating) {
			// The fast-cellwalls cheat skips the timer. When the clip is as long as
			// InitialSpawnInterval, SpawnInterval is zero or less and this branch runs on the
			// first frame, so the division below is not reached.
			if (spawnTimer >= SpawnInterval || Singleton<CheatManager>.Instance.FastCellwalls) {
				CellBubbleAppear();
			} else {
				spawnTimer += Time.deltaTime;
				float cur = CellBubbleBase.transform.localEulerAngles.y;
				// t grows from 0 to 1 while cur is last frame's angle, so the bubble eases toward
				// the slot's angle and sits on it when the timer ends.
				float angle = Mathf.LerpAngle(cur, freeSlot.RotationAngleDeg, spawnTimer / SpawnInterval);
				CellBubbleBase.transform.localEulerAngles = new Vector3(0, angle, 0);
			}
		}
		else {
			foreach (var dummy in Slots) {
				dummy.DummyCell.Jiggle();
			}
		}
	}

	CellWallSlot reservedSlot;

	/// <summary>
	/// A dummy already at base comes first. During a spawn, the forming dummy is returned and
	/// timeUntilNextOne gets the seconds until it finishes; otherwise the caller's value is left
	/// unchanged.
	/// </summary>
	public DummyCellScript GetCellWall(ref float timeUntilNextOne) {

		if (AnySpawned) {
			var slot = Slots.FirstOrDefault(x => x.DummyCell.CurrentState == DummyCellScript.DummyCellState.SpawnedAtBase);
			return slot.DummyCell;
		}else if (spawning) {
			timeUntilNextOne = TimeToNextSpawnFinished;
			reservedSlot = freeSlot;
			return reservedSlot.DummyCell;
		} else {
			return null;
		}


	}

	public void ConfirmCellWallPlacement() {
        ChangeRoomToSpawn();
	}




	void StartSpawnProcess() {
		spawning = true;
		spawnTimer = 0;
	}


	CellWallSlot GetFreeSlot() {
		return Slots.FirstOrDefault(x => x.DummyCell.CurrentState == DummyCellScript.DummyCellState.Idle);
	}

	void CellBubbleAppear() {
		if (CellBubbleAnimation != null) {
			animating = true;

			float spawnInterval = SpawnInterval;

			// The clip is sped up to fit SpawnInterval: a 2 s clip at speed 1 with SpawnInterval 1
			// gets 1 / (1 / 2) = 2 and plays in 1 s. Once stops it from looping.
			if (spawnInterval < CellBubbleAnimation.clip.length) {
				foreach (AnimationState state in CellBubbleAnimation) {
					state.wrapMode = WrapMode.Once;
					state.speed = state.speed / (SpawnInterval / (state.length / state.speed));
				}
			} else {
				foreach (AnimationState state in CellBubbleAnimation) {
					state.wrapMode = WrapMode.Once;
					state.speed = 1;
				}
			}


			CellBubbleAnimation.Play();
			StartCoroutine(WaitForCellBubbleAnimation());
		} else {
			TryToSpawnToFreeSlot();
		}
	}



	IEnumerator WaitForCellBubbleAnimation() {
		yield return new WaitForSeconds (CellBubbleAnimation.clip.length);
		TryToSpawnToFreeSlot();
	}

	void TryToSpawnToFreeSlot() {
		// spawning is cleared before roomToSpawn is recomputed, so the next Update can start
		// another spawn at once.
		if (freeSlot != null) {
			freeSlot.DummyCell.FinishSpawning();
			CellWallSpawnedSound.PlaySound(transform);
			spawning = false;
            ChangeRoomToSpawn();
		}
		CellBubbleDissappear();
	}

	/// <summary>
	/// Samples every state at time 0.01 and then disables it, which leaves the bubble at its
	/// opening pose. Clearing animating lets the next cycle enter the timer branch.
	/// </summary>
	void CellBubbleDissappear() {
		if (CellBubbleAnimation != null) {
			foreach (AnimationState state in CellBubbleAnimation) {
				state.time = 0.01f;
				state.weight = 1;
				state.enabled = true;
			}

			CellBubbleAnimation.Sample();

			foreach (AnimationState state in CellBubbleAnimation) {
				state.enabled = false;
			}
		}

		animating = false;
	}
}

[Serializable]
public class CellWallSlot {
	public DummyCellScript DummyCell;
    public float RotationAngleDeg;
}
