/*
 * Draws health as an arc of chunk objects, one per whole hit point, and follows
 * HealthSystem.HealthChanged. Losses hide chunks from the end of the arc and gains show them from
 * the start, with each changed chunk scaling in turn. A new scaling run stops the old one and
 * snaps all chunks to their final size first. Health above the chunk count rebuilds the arc.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Canvas))]
public class StemCellHealthVisuals : MonoBehaviour {

	[SerializeField]
	private HealthSystem healthSystem;
	[SerializeField]
	private GameObject healthChunkPrefab;
	[SerializeField]
	private float healthArcAngle = 120;
	[SerializeField]
	private float chunkScaleTime = .05f;

	private int lastVisualizedHealth;

	Coroutine rc;
	Coroutine runningCoroutine
	{
		set
		{
			if (rc != null)
			{
				// Snapping here keeps chunks from staying half-scaled when their run is cut off.
				StopCoroutine(rc);
				ForceIndicatorStatus();
			}
			rc = value;
		}
	}


	private List<HealthChunk> chunks = new List<HealthChunk>();

	// Use this for initialization
	void Start () {
		if (healthChunkPrefab == null) {
			Debug.LogWarning("I have no visuals prefab assigned!");
			// This gives Instantiate below an object to copy.
			healthChunkPrefab = new GameObject ();
		}

		if (healthSystem != null) {
			healthSystem.HealthChanged += UpdateHealthVisuals;
			ConstructHealthArc ();
		} else {
			Debug.LogWarning("I need healthsystem assigned to work! Disabling.");
			enabled = false;
		}
	}

	IEnumerator UpdateAfterStart() {
		yield return null;
		UpdateHealthVisuals (healthSystem.CurrentHitpoints);
	}


	#region HealthArc
	/// <summary>
	/// Using in-game hitpoints, builds a clockwise circle arc out of children.
	/// </summary>
	void ConstructHealthArc() {
		// The cast drops the fraction, so 3.7 hit points give 3 chunks.
		int hitPoints = (int)healthSystem.CurrentHitpoints;

		lastVisualizedHealth = hitPoints;
		for (int i = 0; i < hitPoints; i++) {
			HealthChunk chunk;
			if (i >= chunks.Count) {
				Transform t = Instantiate(healthChunkPrefab, transform).transform;

				t.localPosition = Vector3.zero;
				chunk = new HealthChunk (t, true, t.localScale);
				chunks.Add (chunk);
			} else {
				chunk = chunks [i];
				chunk.Enabled = true;
				chunk.Transform.localScale = chunk.OriginalScale;
			}
			// Chunks are spread evenly and centred on zero: an arc of 120 with 4 chunks gives a
			// step of 30 and angles -45, -15, 15 and 45.
			chunk.Transform.localEulerAngles = new Vector3 (0f, 0f, (i + 0.5f) * (healthArcAngle / hitPoints) - (healthArcAngle / 2));
		}
	}

	void UpdateHealthVisuals(float amount) {
		int health = (int)amount;
		var changedChunks = new LinkedList<HealthChunk> ();
	
		//increase circles if necessary
		if (health > chunks.Count) {
			// Existing chunks are reused and new ones are added, all re-spread over the new count.
			ConstructHealthArc ();
		} else {

			if (health < lastVisualizedHealth) {
				// Walks down from the last chunk and stops at zero for negative health, so 5
				// chunks going from 5 to 2 hide indices 4, 3 and 2 in that order.
				for (int i = chunks.Count - 1; i >= (health < 0 ? 0 : health); i--) {
					if (chunks [i].Enabled) {
						chunks [i].Enabled = false;
						changedChunks.AddLast (chunks [i]);
					}
				}
			} else if (health > lastVisualizedHealth) {
				// Here health is at most chunks.Count, because larger values went to
				// ConstructHealthArc.
				for (int i = 0; i < health; i++) {
					if (!chunks [i].Enabled) {
						chunks [i].Enabled = true;
						changedChunks.AddLast (chunks [i]);
					}
				}
			}

			if (changedChunks.Count > 0) {
				runningCoroutine = StartCoroutine (ChunkScaler (changedChunks, chunkScaleTime));
			}

			lastVisualizedHealth = health;
		}
	}

	void ForceIndicatorStatus() {
		foreach (HealthChunk hc in chunks) {
			if (hc.Enabled) {
				hc.Transform.localScale = hc.OriginalScale;
			} else {
				hc.Transform.localScale = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Chunks scale one after another, so n changes take about n times duration. The list passed in
	/// is emptied as it goes.
	/// </summary>
	IEnumerator ChunkScaler(LinkedList<HealthChunk> chunks, float duration) {
		while (chunks.Count > 0) {
			HealthChunk chk = chunks.First.Value;
			if (chk.Enabled) {
				yield return StartCoroutine(ScaleChunk (chk.Transform, chk.OriginalScale, duration));
			} else {
				yield return StartCoroutine (ScaleChunk (chk.Transform, Vector3.zero, duration));
			}
			chunks.RemoveFirst ();
		}
	}

	IEnumerator ScaleChunk(Transform target, Vector3 targetSize, float duration) {
		float startTime = Time.time;
		Vector3 startScale = target.localScale;

		// With a zero duration the loop is skipped and the scale is set straight to the target.
		while (Time.time < startTime + duration) {
			target.localScale = Vector3.Lerp (startScale, targetSize, (Time.time - startTime) / duration);

			yield return null;
		}

		target.localScale = targetSize;

		yield return null;
	}


	private class HealthChunk {
		public Transform Transform;
		public bool Enabled;
		public Vector3 OriginalScale;

		public HealthChunk(Transform transform, bool enabled, Vector3 originalScale) {
			Transform = transform;
			Enabled = enabled;
			OriginalScale = originalScale;
		}
	}
	#endregion
}
