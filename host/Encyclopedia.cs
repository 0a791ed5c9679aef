/*
 * Builds the encyclopedia's object tree under one root and wires every view, button and page into
 * a single UIEncyclopedia. BuildEncyclopedia keeps the root inactive while it adds the panel, the
 * tabs, three list views, one shared unit details view, one shared story details view and the Back
 * and Close buttons. It then fills each page field by reflection from PageTexts: the field name
 * picks the page type, the page type picks unit or story content, and the page is pointed at the
 * matching shared view. The root is switched on only at the end. ShowAnimation then shows and
 * hides the panel whenever the root's own animator sets its EncyclopediaShow bool.
 */
using System;
using System.Reflection;
using Encyclopedia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The encyclopedia: its friendly, enemy and story pages, kept across scenes.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Shared by the bacterium rows of PageTexts; the Cholera and king bacteria rows append one
    /// sentence to it, and the others use it unchanged.
    /// </summary>
    private const string BacteriumText = "A bacterium: it walks the path to the stem cell and hurts it on arrival, giving off toxins on the way. An antibody's mark makes it mutate into another strain.";
    /// <summary>
    /// Shared unchanged by the Cold, Ebola and Flu rows.
    /// </summary>
    private const string VirusText = "A virus: it infects the unit that blocks its path, and the infection sends out more viruses until it is cured or dies.";

    /// <summary>
    /// Each page's field of UIEncyclopedia, its title and its text.
    /// </summary>
    private static readonly string[][] PageTexts =
    {
        new[] { "contentStemCell", "Stem cell", "The cell you defend. It makes sugar and grows the cell walls you place; the level is lost when its health runs out." },
        new[] { "contentLeukocyte", "Leukocyte", "A cell wall on the board: it blocks the path and takes the enemies' hits. Upgrade it to a monocyte, a myeloblast or a lymphocyte." },
        new[] { "contentMonocyte", "Monocyte", "Grabs an enemy next to it with its arm and digests it." },
        new[] { "contentMyeloblast", "Myeloblast", "Makes sugar while no enemy is next to it; an enemy beside it stops the sugar but earns risk score." },
        new[] { "contentLymphocyte", "Lymphocyte", "Slows the enemies around it and now and then destroys the toxins near it." },
        new[] { "contentM1Macrophage", "M1 macrophage", "Grabs the enemies next to it and digests them faster than a monocyte." },
        new[] { "contentM2Macrophage", "M2 macrophage", "Fortifies the cells around it with walls and more health, and makes their sugar flow faster." },
        new[] { "contentMyeloidDendritic", "Myeloid dendritic cell", "Holds an enemy in its tentacles for the units around it to take, and makes B cells near it mark faster." },
        new[] { "contentNeutrophilStation", "Neutrophil", "A station that sends out neutrophils: they fly to the enemies within two rings and eat them, or mend a hurt wall." },
        new[] { "contentBasophil", "Basophil", "Makes sugar and boosts the friendly units next to it." },
        new[] { "contentEosinophil", "Eosinophil", "Makes sugar and shoots antibiotics at bacteria: most die, the rest start to harden against them." },
        new[] { "contentBCell", "B cell", "Slows the enemies around it and, after charging, marks the enemies of one type with antibodies." },
        new[] { "contentTHelper", "T helper cell", "Slows the enemies around it and strengthens the cells next to it." },
        new[] { "contentNaturalKiller", "Natural killer cell", "Slows the enemies around it and shoots a cure at the nearest infection, which kills it." },
        new[] { "contentSalmonella", "Salmonella", BacteriumText },
        new[] { "contentAeromonasHydrophila", "Aeromonas hydrophila", BacteriumText },
        new[] { "contentCholera", "Cholera", BacteriumText + " Faster than salmonella, but weaker." },
        new[] { "contentMycobacterium", "Mycobacterium", BacteriumText },
        new[] { "contentClostridiumTetani", "Clostridium tetani", BacteriumText },
        new[] { "contentTheKingBacteria", "The king bacteria", BacteriumText + " Slow, with much health, and it hits the stem cell hard." },
        new[] { "contentGefilus", "Gefilus", BacteriumText },
        new[] { "contentCold", "Cold", VirusText },
        new[] { "contentEbola", "Ebola", VirusText },
        new[] { "contentFlu", "Flu", VirusText },
        new[] { "contentVirusFactory", "Virus factory", "An infected cell that keeps sending out viruses until it is cured or dies." },
        new[] { "contentAllergen", "Allergen", "Hurts the stem cell when it reaches it; a cell wall put on it destroys it." },
        new[] { "contentBasicToxin", "Toxin", "Given off by bacteria: it hurts the wall in its hex once and is gone. Lymphocytes destroy toxins." },
        new[] { "contentKingToxin", "King toxin", "A stronger toxin: it hurts the wall in its hex once and is gone." },
        new[] { "contentStoryPart1", "The invasion", "Germs are invading the body: guard its stem cell with the immune cells it grows." }
    };

    /// <summary>
    /// The encyclopedia's panel with the tabs, the lists, the detail views and Back and Close, then its pages.
    /// </summary>
    private static void BuildEncyclopedia()
    {
        // The root stays inactive until every reference below is set, and the SetActive(true) at
        // the end turns it on in one step.
        GameObject encyclopedia = new GameObject("Encyclopedia");
        encyclopedia.SetActive(false);
        encyclopedia.AddComponent<CanvasGroup>();
        // Made first under the root, so it is the root's child 0, the object that ShowAnimation
        // toggles.
        Transform panel = Panel("EncyclopediaPanel", encyclopedia.transform, false).transform;
        UIEncyclopedia pages = encyclopedia.AddComponent<UIEncyclopedia>();
        pages.ShowAnimator = encyclopedia.AddComponent<Animator>();
        encyclopedia.AddComponent<ShowAnimation>();
        Transform tabs = Panel("EncyclopediaTabs", panel).transform;
        pages.HideInContentOnlyView.Add(tabs.gameObject);
        // Tab returns the highlight object under each tab's button, so the tabOpen fields hold
        // highlights rather than the buttons.
        pages.tabOpenFriendlies = Tab("FriendlyUnitsTab", tabs, pages.OnClickButtonFriendlyUnits, "FRIENDLY");
        pages.tabOpenEnemies = Tab("EnemyUnitsTab", tabs, pages.OnClickButtonEnemyUnits, "ENEMIES");
        pages.tabOpenStory = Tab("StoryTab", tabs, pages.OnClickButtonStory, "STORY");
        pages.FriendlyUnitsView = ListView("FriendlyUnitsView", panel);
        // Transform.Find returns null when a name is absent, so this chain expects the list view
        // to have a Viewport child holding a Content child.
        pages.FriendlyUnitsItemContainer = pages.FriendlyUnitsView.transform.Find("Viewport").Find("Content");
        // The stem cell's page button is a fixed child of the friendly list, made here rather than
        // from PageButtonPrefab.
        pages.StemCellButton = PageButton(Panel("StemCellPageButton", pages.FriendlyUnitsView.transform));
        pages.EnemyUnitsView = ListView("EnemyUnitsView", panel);
        pages.ScrollItemsView = ListView("StoryView", panel);
        // One unit view serves every unit page: the loop below points each unit page at it, and
        // each page carries its own content.
        UIEncyclopediaUnitView unit = Panel("UnitDetailsView", panel, false).AddComponent<UIEncyclopediaUnitView>();
        unit.UnitNameText = Label("UnitName", unit.transform);
        unit.ContentText = Label("UnitText", unit.transform);
        unit.UnitImage = Add<Image>("UnitImage", unit.transform);
        pages.UnitDetailsView = unit.gameObject;
        UIEncyclopediaStoryView story = Panel("StoryDetailsView", panel, false).AddComponent<UIEncyclopediaStoryView>();
        story.TitleText = Label("StoryTitle", story.transform);
        story.ContentText = Label("StoryText", story.transform);
        pages.StoryDetailsView = story.gameObject;
        pages.BackButton = Button("EncyclopediaBackButton", panel, pages.Back, "BACK");
        pages.CloseButton = Button("EncyclopediaCloseButton", panel, pages.Close, "CLOSE");

        // Page buttons made later from this prefab get the same components as the stem cell's
        // button.
        pages.PageButtonPrefab = PageButton(EngineLoop.CreatePrefab("PageButton")).gameObject;
        // Each tree element holds a Parent panel and then a Children panel, stacked in that order
        // by the vertical layout.
        pages.TreeElementPrefab = EngineLoop.CreatePrefab("TreeElement");
        pages.TreeElementPrefab.AddComponent<RectTransform>();
        pages.TreeElementPrefab.AddComponent<VerticalLayoutGroup>();
        pages.TreeElementPrefab.AddComponent<UIEncyclopediaTree>();
        Panel("Parent", pages.TreeElementPrefab.transform);
        Panel("Children", pages.TreeElementPrefab.transform);

        // One locked sprite is shared by all pages, while each page's own sprites are named after
        // its title.
        Sprite locked = Sprite("LockedPage");
        foreach (string[] text in PageTexts)
        {
            // GetField finds only a public instance field whose name matches text[0] exactly, such
            // as contentStemCell; any other name gives null, and the FieldType read then throws.
            FieldInfo field = typeof(UIEncyclopedia).GetField(text[0]);
            // The page object is made from the field's declared type, which needs a parameterless
            // constructor.
            object page = Activator.CreateInstance(field.FieldType);
            // Field types deriving from StoryPage take StoryContent; every other page takes
            // UnitContent, and only UnitContent gets a details image below.
            object content = page is StoryPage ? new StoryContent() : (object)new UnitContent();
            Set(content, "title", text[1]);
            Set(content, "text", text[2]);
            // For the Stem cell row this names the button sprite Stem cell and, because its
            // content is UnitContent, the details sprite Stem cell details.
            Set(content, "buttonImage", Sprite(text[1]));
            Set(content, "buttonLockedImage", locked);
            if (content is UnitContent)
            {
                Set(content, "detailsImage", Sprite(text[1] + " details"));
            }
            // The page's non-public view field is reached through Set, which searches the page
            // type and its base types.
            Set(page, "view", page is StoryPage ? story.gameObject : unit.gameObject);
            // Context is read as a public field of the page's own type and given the content built
            // above.
            field.FieldType.GetField("Context").SetValue(page, content);
            field.SetValue(pages, page);
        }
        Sounds(encyclopedia);
        encyclopedia.SetActive(true);
    }

    /// <summary>
    /// A tab's button, with its highlight shown while the tab is open (returned).
    /// </summary>
    private static GameObject Tab(string name, Transform parent, UnityAction onClick, string label)
    {
        // The highlight is a child of the button, named after the tab with Open appended, for
        // example FriendlyUnitsTabOpen.
        return Panel(name + "Open", Button(name, parent, onClick, label).transform, false);
    }

    /// <summary>
    /// Makes the object a button that opens its page, its title on the label.
    /// </summary>
    private static UIEncyclopediaPageButton PageButton(GameObject go)
    {
        // The object's own Image becomes the button's changeable picture, and a PageTitle label
        // child becomes its changeable text.
        Image image = go.AddComponent<Image>();
        go.AddComponent<Button>();
        UIEncyclopediaPageButton button = go.AddComponent<UIEncyclopediaPageButton>();
        button.DynamicButtonImage = image;
        button.DynamicButtonText = Label("PageTitle", go.transform);
        return button;
    }

    /// <summary>
    /// Does what the encyclopedia's show animation does: its animator's "EncyclopediaShow" shows or hides the first child.
    /// </summary>
    private sealed class ShowAnimation : MonoBehaviour
    {
        private void Awake()
        {
            // The event is static, so every ShowAnimation hears every animator's bool changes;
            // OnDestroy removes the handler so a destroyed component is not called.
            Animator.BoolChanged += Changed;
        }

        private void OnDestroy()
        {
            Animator.BoolChanged -= Changed;
        }

        /// <summary>
        /// Reacts only to the animator on this same object and only to EncyclopediaShow; any other
        /// bool or animator is ignored.
        /// </summary>
        private void Changed(Animator animator, string name, bool value)
        {
            if (animator.gameObject == gameObject && name == "EncyclopediaShow")
            {
                // Child 0 is EncyclopediaPanel, so true shows the panel and false hides it.
                transform.GetChild(0).gameObject.SetActive(value);
            }
        }
    }
}
