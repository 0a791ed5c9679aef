/*
 * Serializable story entry. Its title, texts and button sprites are set in the inspector through
 * private fields, and other code can only read them through properties.
 */
using UnityEngine;

namespace Encyclopedia {
[System.Serializable]
public class StoryContent
{
	[SerializeField]
	private string title;
	
	[SerializeField]
	private string description;

	[SerializeField]
	private string text;
	
	[SerializeField]
	private Sprite buttonImage;
	
	[SerializeField]
	private Sprite buttonLockedImage;

	public string Title
	{
		get
		{
			return this.title;
		}
	}
	
	public string Description
	{
		get
		{
			return this.description;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
	}
	
	public Sprite ButtonImage
	{
		get
		{
			return buttonImage;
		}
	}

	public Sprite ButtonLockedImage
	{
		get
		{
			return buttonLockedImage;
		}
	}
}
}//namespace
