/*
 * A button that opens one encyclopedia page, optionally records it as seen, and then removes
 * itself by deactivating or destroying its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaLink : MonoBehaviour
{
	public Encyclopedia.PageNames newUnit;
	
	public bool OnlyShowOnce;

	public Image Image;

	public bool DontDestroy;

	public AudioEvent OnPressed;

	void Start()
	{
		if (Image == null)
		{
			// Falls back to the first child Image when none was assigned, since UpdateImage writes
			// to it.
			Image = GetComponentInChildren<Image>();
		}
	}

	public void ButtonPressed()
	{
		OnPressed.PlaySound(this.transform);
		
		Encyclopedia.UIEncyclopedia.Instance.Open(newUnit);
		
		if(OnlyShowOnce)
		{
			Encyclopedia.UIEncyclopedia.Instance.SaveAsSeen(newUnit);
		}
		
		if (DontDestroy)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void UpdateImage()
	{
		Image.sprite = Encyclopedia.PageNameMap.Instance.Map[newUnit].ButtonImage;
	}
}
