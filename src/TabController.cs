/*
 * Shows one tab's content at a time and tints the selected tab's button. Awake hooks each button's
 * click to ShowTab and saves the button's original color. Each time the object is enabled,
 * OnEnable opens the first tab, or the second one if ShowFirstOne is false.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TabControllerItem {
  public Button Button;
  public Color ButtonSelectedColor;
  public GameObject Content;

  [HideInInspector]
  public Color NormalColor;
}

public class TabController : MonoBehaviour {
  public bool ShowFirstOne = true;
  public TabControllerItem[] Tabs;

  private bool skippedFirstSound = false;

  void Awake() {
    foreach (var tab in Tabs) {
      SetupTab(tab);
    }
  }

  void OnEnable() {
    // The first ShowTab after enabling is silent, so the automatic selection plays no tab-change
    // sound; later clicks do play it.
    skippedFirstSound = false;

    if (ShowFirstOne) {
      // Tabs must have at least one entry when ShowFirstOne is set.
      ShowTab(Tabs[0]);
    } else if (Tabs.Length > 1) {
      ShowTab(Tabs[1]);
    }
  }

  void SetupTab(TabControllerItem tab) {
    tab.Button.onClick.AddListener(
      () => {
        ShowTab(tab);
      }
    );

    // The color is captured before any tinting happens, because ToggleTab restores it when the tab
    // is deselected.
    tab.NormalColor	= tab.Button.targetGraphic.color;
  }

  void ShowTab (TabControllerItem tab) {
    if (skippedFirstSound) {
      SFXManager.Instance.EncyclopediaDetailsTabChange.PlaySound(transform);
    }
    skippedFirstSound = true;
    HideAll();
    ToggleTab(tab, true);
  }

  void ToggleTab (TabControllerItem tab, bool visibility) {
    tab.Content.SetActive(visibility);
    tab.Button.targetGraphic.color = visibility ? tab.ButtonSelectedColor : tab.NormalColor;
  }

  void HideAll () {
    ToggleAll(false);
  }

  void ToggleAll (bool visibility) {
    foreach(var tab in Tabs) {
      ToggleTab(tab, visibility);
    }
  }
}
