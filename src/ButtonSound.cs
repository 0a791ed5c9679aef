/*
 * Plays the NormalPress audio event at this object's transform each time the attached Button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour {
	public AudioEvent NormalPress;
	
	private Button Target;
	
	private void Awake()
	{
		Target = GetComponent<Button>();
		Target.onClick.AddListener(PlaySound);
	}
	
	private void OnDestroy()
	{
		// Removes the click listener that Awake added.
		Target.onClick.RemoveListener(PlaySound);
	}

	private void PlaySound()
	{
		NormalPress.PlaySound(transform);
    }
}
