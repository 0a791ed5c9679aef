/*
 * Shows damagedFace for damagedFaceDuration seconds each time the stem cell raises
 * StemCellDamaged, then returns to idleFace. Start needs a stem cell in the scene to subscribe,
 * and OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UVFaceController))]
public class StemCellFace : MonoBehaviour {

	private UVFaceController faceController;
	public UVFaceController.Face idleFace;
	public UVFaceController.Face damagedFace;

	public float damagedFaceDuration;

	Coroutine rc;
	Coroutine runningCoroutine
	{
		get { return rc; }
		set
		{
			// Stopping the earlier coroutine makes a new hit restart the timer, instead of the old
			// one switching back to idle early.
			if (rc != null)
			{
				StopCoroutine(rc);
			}
			rc = value;
		}
	}


	void Start () {
		faceController = GetComponent<UVFaceController>();
		stemCell = StemCell.CurrentStemCell.GetComponent<StemCell> ();
		stemCell.StemCellDamaged += DamageFace;
		if (idleFace != null) {
			faceController.SetFace (idleFace);
		}
	}

	StemCell stemCell;

	void DamageFace()
	{
		if (faceController != null && idleFace != null && damagedFace != null) {
			runningCoroutine = StartCoroutine(IEDamageFace(damagedFaceDuration));
		}
	}

	IEnumerator IEDamageFace(float duration) {
		faceController.SetFace (damagedFace);
		yield return new WaitForSeconds(duration);
		faceController.SetFace (idleFace);
	}

    void OnDestroy() {
        if (stemCell != null) {
			stemCell.StemCellDamaged -= DamageFace;
        }
    }
}
