/*
 * Shows new encyclopedia content to the player in two ways: as popup buttons added to this
 * object's horizontal layout, or by opening pages in UIEncyclopedia one after another. Pages
 * already listed in the saved SeenPages are skipped unless the caller forces them.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Persistence;
using Encyclopedia;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class UIEncyclopaediaButtonStrip : Singleton<UIEncyclopaediaButtonStrip>
{
    public GameObject ButtonPrefab;

    private HorizontalLayoutGroup PresentationArea;

   

    public AudioEvent OnNewEncyclopaediaButtonPopup;

    private void Awake()
    {
        if (this.PresentationArea == null)
        {
            this.PresentationArea = this.GetComponent<HorizontalLayoutGroup>();
        }
    }

    public void ShowPage(PageNames page, bool showRegardless = false)
    {
        ObservableList<PageNames> seenPages = AntidoteData.Instance.EncyclopediaData.SeenPages;
        // Enables the page before opening it, so it shows its real title instead of the locked
        // one.
        if (!seenPages.Contains(page) || showRegardless)
        {
            IPage ePage = PageNameMap.Instance.Map[page];
            ePage.Enabled = true;
            Singleton<UIEncyclopedia>.Instance.Open(ePage);
        }
    }

    public void ShowPages(PageNames[] pages, bool showRegardless = false)
    {
        StartCoroutine(ShowPagesInternal(pages, showRegardless));
    }

    private IEnumerator ShowPagesInternal(PageNames[] pages, bool showRegardless)
    {
        foreach (PageNames page in pages)
        {
            ShowPage(page, showRegardless);

            // Waits frame by frame until the encyclopedia is closed before opening the next page,
            // so pages appear one at a time.
            while (Singleton<UIEncyclopedia>.Instance.IsOpen)
            {
                yield return null;
            }
        }
        yield return null;
    }

    public void ShowButton(PageNames page)
    {
        GameObject spawnedButton = Instantiate(ButtonPrefab);
        OnNewEncyclopaediaButtonPopup.PlaySound(transform);
        // Passing false keeps the prefab's local values, so the layout group places the button.
        spawnedButton.transform.SetParent(this.PresentationArea.transform, false);
        spawnedButton.GetComponent<EncyclopediaLink>().newUnit = page;
        spawnedButton.GetComponent<EncyclopediaLink>().UpdateImage();
    }

    public void ShowButtons(params PageNames[] pages)
    {
        ObservableList<PageNames> seenPages = AntidoteData.Instance.EncyclopediaData.SeenPages;
        foreach (PageNames page in pages)
        {
            // Unlocks every page passed in, but pops up a button only for pages not yet seen.
            Singleton<Encyclopedia.UIEncyclopedia>.Instance.UnlockPage(page);
            if (!seenPages.Contains(page))
            {
                ShowButton(page);
            }
        }
    }
}
