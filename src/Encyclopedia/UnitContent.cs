/*
 * Serializable unit page content edited in the inspector: text fields, several sprites and a guide
 * animation object. All are kept private and offered only through getters, so other code cannot
 * change a page at run time.
 */
using UnityEngine;

namespace Encyclopedia {
[System.Serializable]
public class UnitContent
{
	[SerializeField]
	private string title;
	
	[SerializeField]
	private string description;

	/// <summary>
	/// Multiline(5) gives the body text a five-line box in the inspector.
	/// </summary>
	[SerializeField, Multiline(5)]
	private string text;
	
	[SerializeField]
	private string scienceText;

	[SerializeField]
	private Sprite detailsImage;
	
	[SerializeField]
	private Sprite buttonImage;
	
	[SerializeField]
	private Sprite buttonLockedImage;

	[SerializeField]
	private Sprite instructionImage;

	[SerializeField]
	private GameObject guideAnimation;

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

	public Sprite DetailsImage
	{
		get
		{
			return detailsImage;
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

	public Sprite InstructionImage
	{
		get
		{
			return instructionImage;
		}
	}

	public GameObject GuideAnimation
	{
		get
		{
			return guideAnimation;
		}
	}
}
}//namespace
