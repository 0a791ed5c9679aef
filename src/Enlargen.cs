using System;
using UnityEngine;

/// <summary>
/// Grows the ghost cell from nothing to its full size over a duration, then calls back once.
/// </summary>
public class Enlargen : MonoBehaviour
{
	private Vector3 fullScale;
	private float duration;
	private float elapsed;
	private Action onDone;

	public bool IsEnlargening { get; private set; }

	private void Awake()
	{
		fullScale = transform.localScale;
	}

	public void StartEnlargening(float duration, Action onDone)
	{
		this.duration = duration;
		this.onDone = onDone;
		elapsed = 0f;
		transform.localScale = Vector3.zero;
		IsEnlargening = true;
	}

	/// <summary>
	/// Stops growing without the callback.
	/// </summary>
	public void CancelEnlargening()
	{
		IsEnlargening = false;
	}

	private void Update()
	{
		if (!IsEnlargening)
		{
			return;
		}

		elapsed += Time.deltaTime;
		transform.localScale = Vector3.Lerp(Vector3.zero, fullScale, duration > 0f ? elapsed / duration : 1f);
		if (elapsed >= duration)
		{
			IsEnlargening = false;
			onDone();
		}
	}
}
