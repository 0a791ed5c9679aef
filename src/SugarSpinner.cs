using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On an upgrade short of sugar: fills as the sugar grows toward the amount and shows how much is still missing; once
/// there is enough it hides and calls back.
/// </summary>
public class SugarSpinner : MonoBehaviour
{
	public Image Fill;
	public Text Missing;

	private int amount;
	private Action onEnough;

	public void StartSpinning(int amount, Action onEnough)
	{
		this.amount = amount;
		this.onEnough = onEnough;
		Update();
	}

	private void Update()
	{
		int sugar = SugarBank.Instance.GetSugarAmount();
		Fill.fillAmount = Mathf.Clamp01(sugar / (float)amount);
		Missing.text = (amount - sugar).ToString();
		if (SugarBank.Instance.EnoughSugarFor(amount))
		{
			gameObject.SetActive(false);
			if (onEnough != null)
			{
				onEnough();
			}
		}
	}
}
