using UnityEngine;

/// <summary>
/// Added to a cell while its unit is replaced. The new unit's skinned mesh starts in the old
/// unit's shape and morphs into its own; after the duration the unit is woken and this goes away.
/// </summary>
public class UpgradeMorph : MonoBehaviour
{
	private const string ShapeName = "UpgradeMorph";

	private ObdeliaTimer timer;
	private FriendlyUnit oldUnit;
	private Mesh oldMesh;
	private FriendlyUnit newUnit;
	private SkinnedMeshRenderer rend;
	private Mesh originalMesh;
	private int shapeIndex;

	/// <summary>
	/// Called before the new unit is spawned, so the child unit found here is the one replaced.
	/// </summary>
	public void Setup(float duration)
	{
		timer = ObdeliaTimer.StartGametimeTimer(duration);
		oldUnit = ChildUnit(null);
		oldMesh = MeshOf(oldUnit);
	}

	/// <summary>
	/// The new unit is a child by now. Its mesh gets a blend shape toward the old shape.
	/// </summary>
	private void Start()
	{
		newUnit = ChildUnit(oldUnit);
		originalMesh = MeshOf(newUnit);
		if (originalMesh == null || oldMesh == null)
		{
			return;
		}
		rend = newUnit.GetComponentInChildren<SkinnedMeshRenderer>();
		Mesh morph = MorphMeshGenerator.CreateMorphMesh(originalMesh, oldMesh);
		Mesh blend = originalMesh.Copy();
		blend.AddBlendShapeFrame(ShapeName, 100, originalMesh.vertices.VertexDeltas(morph.vertices), originalMesh.normals.VertexDeltas(morph.normals), null);
		shapeIndex = blend.GetBlendShapeIndex(ShapeName);
		rend.sharedMesh = blend;
	}

	private void Update()
	{
		if (rend != null)
		{
			rend.SetBlendShapeWeight(shapeIndex, 100f * (1f - timer.NormalizedProgress));
		}
		if (timer.TimerHasExpired)
		{
			if (rend != null)
			{
				rend.sharedMesh = originalMesh;
			}
			if (newUnit != null)
			{
				newUnit.DisableBehaviour = false;
			}
			Destroy(this);
		}
	}

	/// <summary>
	/// The first unit under the cell other than the cell itself and the one given.
	/// </summary>
	private FriendlyUnit ChildUnit(FriendlyUnit except)
	{
		foreach (FriendlyUnit unit in GetComponentsInChildren<FriendlyUnit>())
		{
			if (unit.gameObject != gameObject && unit != except)
			{
				return unit;
			}
		}
		return null;
	}

	private static Mesh MeshOf(FriendlyUnit unit)
	{
		SkinnedMeshRenderer r = unit == null ? null : unit.GetComponentInChildren<SkinnedMeshRenderer>();
		return r != null && r.sharedMesh != null && r.sharedMesh.vertexCount > 0 ? r.sharedMesh : null;
	}
}
