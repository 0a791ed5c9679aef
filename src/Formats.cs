using System.Globalization;
using Effects;
using UnityEngine;

/// <summary>
/// Text formats shared by the UI.
/// </summary>
public static class Formats
{
	/// <summary>
	/// Whole seconds, rounded up: "m:ss", or "h:mm:ss" from one hour on.
	/// </summary>
	public static string Time(float seconds)
	{
		int s = Mathf.CeilToInt(seconds);
		return (s >= 3600 ? s / 3600 + ":" + LeadingZeros(s / 60 % 60, 2) : (s / 60).ToString()) + ":" + LeadingZeros(s % 60, 2);
	}

	/// <summary>
	/// PercentChange shows a multiplier as a signed change, e.g. 1.2 as "+20%"; None as the number.
	/// </summary>
	public static string FormatByUnit(float value, ValueUnit unit)
	{
		return unit == ValueUnit.PercentChange
			? ((value - 1f) * 100f).ToString("+0;-0;0", CultureInfo.InvariantCulture) + "%"
			: value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Pads n with zeros to at least the given digits, e.g. (5, 2) gives "05".
	/// </summary>
	public static string LeadingZeros(int n, int digits)
	{
		return n.ToString("D" + digits);
	}
}
