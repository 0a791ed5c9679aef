/*
 * Fills an info panel for a selected item with its name, description and a bulleted stats list.
 * The list starts with the item's quality name from the inventory manager. Each visible, enabled
 * stat follows, with its value formatted by unit. Show and Hide toggle the whole panel.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Effects;

public class UIInfo : MonoBehaviour
{
    [Header("Dynamic UI Elements")]
	public Text NameElement;
	public Text DescriptionElement;
	public Text DynamicStatsElement;
    public Text StatTitleElement;

    public void UpdateInfo(UIItem item)
    {
        this.NameElement.text = item.Context.Name;
        this.DescriptionElement.text = item.Context.Description;
        this.DynamicStatsElement.text = GenerateStatText(item.Context);
    }

    public string GenerateStatText(Item item)
    {
        List<string> lines = new List<string>();
        lines.Add("• " + Singleton<InventoryManager>.Instance.GetItemQuality(item).Name + " quality.");
        // Hidden or disabled stats are left out, but the quality line is always there, so the text
        // is never empty.
        foreach (var modifierStat in item.Stats.Where(delegate (ModifierStat stat) { return !stat.Hidden && stat.Enabled; }))
        {
            // A stat with an empty name is shown as "Unnamed stat" rather than as a bare value.
            lines.Add("• " + Formats.FormatByUnit(modifierStat.Value, modifierStat.Unit) + " " + (modifierStat.Name.Length > 0 ? modifierStat.Name : "Unnamed stat"));
        }

        // Lines are joined with CRLF and get no trailing break.
        return String.Join("\r\n", lines.ToArray());
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
