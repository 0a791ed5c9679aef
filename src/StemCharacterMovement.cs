/*
 * Wanders an object around its starting point: each frame it steps toward a random target within
 * radius of that point and picks a new target once it is close.
 */
using UnityEngine;

public class StemCharacterMovement : MonoBehaviour
{
	private Vector3 targetPos;
	private Vector3 direction;
	private Vector3 originalPosition;

	[SerializeField]
	private float radius = 0.5f, speed = 1f;

	// Use this for initialization
	private void Start()
	{
		originalPosition = transform.position;
		targetPos = transform.position + GetNewTarget();
		direction = (targetPos - transform.position).normalized * speed;
	}

	// Update is called once per frame
	private void Update()
	{
		if (Vector3.Distance(transform.position, targetPos) > Time.deltaTime * speed * 2)
		{
			direction = (targetPos - transform.position).normalized * speed;
			// The scaling makes each step 0.016 × speed per frame: deltaTime 0.02 gives 0.02 ×
			// 0.016 / 0.02 = 0.016. Below 0.01 the divisor is clamped to 0.01, so steps shrink.
			transform.Translate(direction * Time.deltaTime * (0.016f / (Mathf.Abs(Time.deltaTime) < 0.01f ? 0.01f : Time.deltaTime)));
		}
		else
		{
			targetPos = originalPosition + GetNewTarget();
			direction = (targetPos - transform.position).normalized * speed;
		}
	}

	private Vector3 GetNewTarget()
	{
		var angle = Random.Range(0.1f, 360f);
		var distance = Random.Range(0, radius);
		return new Vector3(Mathf.Cos(angle) * distance, 0, Mathf.Sin(angle) * distance);
	}
}
