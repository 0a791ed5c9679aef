using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour {
  public Text Amount;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
    // Score is cast to float and floored, so any fraction is dropped: 12.9 shows as "Score: 12".
    Amount.text = "Score: " + Mathf.FloorToInt((float)ScoreTracker.Instance.Score);
	}
}
