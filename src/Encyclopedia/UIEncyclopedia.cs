/*
 * A persistent singleton encyclopedia window that builds three pages in Awake: a friendly unit
 * tree, an enemy list and a story list. It then re-enables every page saved as seen or unlocked.
 * Open shows the full chrome and pauses the game if it isn't already paused, while OpenContentOnly
 * hides the chrome and installs an override time modifier instead. ShowPage is the single path for
 * switching pages: it remembers one previous page, hides the current one and decides whether Back
 * or Close is offered. Close undoes only the pause or time modifier that opening added, then
 * raises OnClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Encyclopedia;
using Persistence;
using UnityEngine.UI;

namespace Encyclopedia
{
    public class UIEncyclopedia : Singleton<UIEncyclopedia>
    {
        // Chrome
        [Header("Chrome")]
        public List<GameObject> HideInContentOnlyView = new List<GameObject>();
        public List<GameObject> ShowInContentOnlyView = new List<GameObject>();
        public List<GameObject> InputBlockers = new List<GameObject>();
        /// <summary>
        /// Initialised to empty delegates so they can be raised without null checks.
        /// </summary>
        public event CloseEventHandler OnClose = delegate { };
        public event OpenEventHandler  OnOpen  = delegate { };
        public event ShowPageEventHandler OnShowPage = delegate { };
        public delegate void CloseEventHandler();
        public delegate void OpenEventHandler();
        public delegate void ShowPageEventHandler(IPage page);

        [Header("Views")]
        public GameObject ScrollItemsView;
        public GameObject EnemyUnitsView;
        public GameObject FriendlyUnitsView;
        public Transform FriendlyUnitsItemContainer;
        public GameObject UnitDetailsView;
        public GameObject StoryDetailsView;

        [Header("View to show when opening Encyclopedia")]
        public GameObject DefaultView;
        public Animator ShowAnimator;

        [Header("Additional navigation buttons")]
        public GameObject BackButton;
        public GameObject CloseButton;
        public UIEncyclopediaPageButton StemCellButton;

        [Header("Prefabs")]
        public GameObject PageButtonPrefab;
        public GameObject TreeElementPrefab;

        [Header("Friendly units")]
        public UnitPage   contentStemCell;
        public UnitTreePage contentLeukocyte;
        public UnitTreePage contentMonocyte;
        public UnitTreePage contentMyeloblast;
        public UnitTreePage contentLymphocyte;
        public UnitTreePage contentM1Macrophage;
        public UnitTreePage contentM2Macrophage;
        public UnitTreePage contentMyeloidDendritic;
        public UnitTreePage contentNeutrophilStation;
        public UnitTreePage contentBasophil;
        public UnitTreePage contentEosinophil;
        public UnitTreePage contentBCell;
        public UnitTreePage contentTHelper;
        public UnitTreePage contentNaturalKiller;

        [Header("Bacteria")]
        public UnitPage   contentSalmonella;
        public UnitPage   contentAeromonasHydrophila;
        public UnitPage   contentCholera;
        public UnitPage   contentMycobacterium;
        public UnitPage   contentClostridiumTetani;
        public UnitPage   contentTheKingBacteria;
        public UnitPage   contentGefilus;

        [Header("Viruses")]
        public UnitPage   contentCold;
        public UnitPage   contentEbola;
        public UnitPage   contentFlu;
        public UnitPage   contentVirusFactory;

        [Header("Toxins")]
        public UnitPage   contentAllergen;
        public UnitPage   contentBasicToxin;
        public UnitPage   contentKingToxin;

        [Header("Story")]

        public StoryPage  contentStoryPart1;

        [Header("Tab selected highlights")]
        public GameObject tabOpenFriendlies;
        public GameObject tabOpenEnemies;
        public GameObject tabOpenStory;

        /// <summary>
        /// Read from the first child's active state; Open and Close here only drive the animator
        /// bool and interactability.
        /// </summary>
        public bool IsOpen { get { return container.activeSelf; } }

        /// <summary>
        /// Keeps only one step of history, because ShowPage overwrites previousPage on every
        /// switch.
        /// </summary>
        private IPage previousPage, currentPage;

        private GameObject               container;
        private CanvasGroup              canvasGroup;
        /// <summary>
        /// True only when this window did the pausing, so Close never unpauses a game paused by
        /// something else.
        /// </summary>
        private bool                     controlGamePaused = false;
        private TreePage<UnitTreePage>   contentFriendlyList;
        private ListPage<UnitPage>       contentEnemyList;
        private ListPage<StoryPage>      contentStoryList;
        private TimeModifier             myTimeModifier;

        private void Awake()
        {
            // The window survives scene loads, so its pages and saved state are built here once
            // per instance.
            DontDestroyOnLoad(gameObject);

            // The first child is the window body whose active state IsOpen reports.
            container = transform.GetChild(0).gameObject;
            canvasGroup = GetComponent<CanvasGroup>();

            // Builds the three top-level pages that the tab buttons and Open switch between.
            CreateFriendlyTreePage();
            CreateEnemyListPage();
            CreateStoryListPage();

            UnlockContents();
        }

        public void OnClickButtonEnemyUnits()
        {
            Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);

            // Each tab handler shows its page and lights only its own highlight, skipping
            // unassigned ones.
            ShowPage(contentEnemyList);

            if (tabOpenEnemies != null)
            {
                tabOpenEnemies.SetActive(true);
            }

            if (tabOpenFriendlies != null)
            {
                tabOpenFriendlies.SetActive(false);
            }

            if (tabOpenStory != null)
            {
                tabOpenStory.SetActive(false);
            }
        }

        public void OnClickButtonFriendlyUnits()
        {
            Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);

            ShowPage(contentFriendlyList);

            if (tabOpenEnemies != null)
            {
                tabOpenEnemies.SetActive(false);
            }

            if (tabOpenFriendlies != null)
            {
                tabOpenFriendlies.SetActive(true);
            }

            if (tabOpenStory != null)
            {
                tabOpenStory.SetActive(false);
            }
        }

        public void OnClickButtonStory()
        {
            Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);

            ShowPage(contentStoryList);

            if (tabOpenEnemies != null)
            {
                tabOpenEnemies.SetActive(false);
            }

            if (tabOpenFriendlies != null)
            {
                tabOpenFriendlies.SetActive(false);
            }

            if (tabOpenStory != null)
            {
                tabOpenStory.SetActive(true);
            }
        }

        public void Close()
        {
            // Close doesn't check IsOpen, so a second call replays the sound and raises OnClose
            // again.
            ShowAnimator.SetBool("EncyclopediaShow", false);
            canvasGroup.interactable = false;

            HideCurrentPage();
            Singleton<SFXManager>.Instance.GlobalWindowClosed.PlaySound(transform);

            if (controlGamePaused)
            {
                controlGamePaused = false;

                Singleton<GameManager>.Instance.GamePaused = false;
            }

            if ( myTimeModifier != null )
            {
                // Revokes the time override that OpenContentOnly added; the null check covers
                // full-mode opens, which add none.
                myTimeModifier.Revoke();
                myTimeModifier = null;
            }

            OnClose();
        }

        public void Back()
        {
            // If there is no previous page, closing the encyclopedia is the best we can do
            if ( previousPage != null )
            {
                Singleton<SFXManager>.Instance.GlobalWindowClosed.PlaySound(transform);

                // ShowPage swaps the two pages: from details, Back shows the list and previousPage
                // becomes the details page.
                ShowPage(previousPage);
            }
            else
            {
                Close();
            }
        }

        public void BackOrClose()
        {
            // Back applies only on a unit or story details view; on any list page this closes.
            if (CheckEnableBack())
            {
                Back();
            }
            else
            {
                Close();
            }
        }

        public void Open()
        {
            // The default open lands on the friendly tree with the friendly tab highlighted.
            Open(contentFriendlyList);

            if ( tabOpenEnemies   != null )
            { 
                tabOpenEnemies.SetActive(false);
            }

            if ( tabOpenFriendlies != null )
            { 
                tabOpenFriendlies.SetActive(true);
            }

            if ( tabOpenStory != null )
            {
                tabOpenStory.SetActive(false);
            }
        }

        public void Open(PageNames name)
        {
            // PageNameMap resolves the enum name to the page object.
            Open(PageNameMap.Instance.Map[name]);
        }

        public void OpenContentOnly(PageNames name)
        {
            OpenContentOnly(PageNameMap.Instance.Map[name]);
        }

        public void Open(IPage page)
        {
            // The opening steps run only when the window is closed; an open window just switches
            // page and keeps its current mode.
            if (!IsOpen)
            {
                ShowAnimator.SetBool("EncyclopediaShow", true);

                // Full mode restores the chrome that a previous content-only open may have hidden.
                foreach (var go in HideInContentOnlyView)
                {
                    go.SetActive(true);
                }

                foreach (var go in ShowInContentOnlyView)
                {
                    go.SetActive(false);
                }

                canvasGroup.interactable = true;

                if (!Singleton<GameManager>.Instance.GamePaused)
                {
                    controlGamePaused = true;

                    Singleton<GameManager>.Instance.GamePaused = true;
                }

                // OnOpen is raised before the page is shown, so its listeners run before
                // OnShowPage.
                OnOpen();

                ShowPage(page);    
            }
            else
            {
                ShowPage(page);
            }
        }

        public void OpenContentOnly(IPage page)
        {
            if (!IsOpen)
            {
                ShowAnimator.SetBool("EncyclopediaShow", true);

                // Content-only mode doesn't touch GamePaused; it relies on this override, which
                // Close revokes.
                myTimeModifier = TimeModifier.NewOverrideTimeModifier(0.0f, 0.1f);

                canvasGroup.interactable = true;

                OnOpen();

                ShowPage(page);

                // Hides the chrome that full mode shows and shows the content-only items.
                foreach (var go in HideInContentOnlyView)
                {
                    go.SetActive(false);
                }

                foreach (var go in ShowInContentOnlyView)
                {
                    go.SetActive(true);
                }
            }
            else
            {
                ShowPage(page);
            }
        }

        private void ShowPage(IPage page)
        {
            // Saved before HideCurrentPage, which clears currentPage.
            previousPage = currentPage;

            HideCurrentPage();
            currentPage = page;

            // The page refreshes its contents before its view is activated.
            page.UpdateView();
            page.View.SetActive(true);

            // Runs after currentPage is set, since CheckEnableBack reads it.
            ToggleCloseAndBackButton();
            OnShowPage(page);
        }

        private void ToggleCloseAndBackButton()
        {
            // Exactly one of Back and Close is shown and interactable.
            bool enableBack = CheckEnableBack();

            Button backButton = BackButton.GetComponent<Button>();

            backButton.interactable = enableBack;
            BackButton.gameObject.SetActive(enableBack);

            Button closeButton = CloseButton.GetComponent<Button>();

            closeButton.interactable = !enableBack;
            CloseButton.gameObject.SetActive(!enableBack);
        }

        private bool CheckEnableBack()
        {
            // Only the two detail views offer Back; a null page, as after Close, offers Close.
            return (currentPage != null && (currentPage.View == UnitDetailsView || currentPage.View == StoryDetailsView));
        }

        private void CreateFriendlyTreePage()
        {
            UnitTreePage root = contentLeukocyte;

            // Adds three branches under the leukocyte root; each later line extends one branch as
            // a chain by indexing the child added just before.
            root.Children.Add(contentMonocyte);
            root.Children.Add(contentMyeloblast);
            root.Children.Add(contentLymphocyte);
            // Assumes every page's Children list starts empty, since [0] must be the child added
            // here.
            root.Children[0].Children.Add(contentM1Macrophage);
            root.Children[0].Children[0].Children.Add(contentM2Macrophage);
            root.Children[0].Children[0].Children[0].Children.Add(contentMyeloidDendritic);
            root.Children[1].Children.Add(contentNeutrophilStation);
            root.Children[1].Children[0].Children.Add(contentBasophil);
            root.Children[1].Children[0].Children[0].Children.Add(contentEosinophil);
            root.Children[2].Children.Add(contentBCell);
            root.Children[2].Children[0].Children.Add(contentTHelper);
            root.Children[2].Children[0].Children[0].Children.Add(contentNaturalKiller);

            // The dictionary maps two keys to RectOffsets with a top of -30 and is handed to the
            // tree page as is.
            contentFriendlyList = new TreePage<UnitTreePage>(
                FriendlyUnitsView,
                FriendlyUnitsItemContainer,
                root,
                new Dictionary<string, RectOffset>
                {
                    {"1/1", new RectOffset(0,  0, -30, 0)},
                    {"1/3", new RectOffset(0,  0, -30, 0)}
                }
            );
        }

        private void CreateEnemyListPage()
        {
            // The Add order is the order the list page receives: the basic toxin first and the
            // king bacteria last.
            List<UnitPage> contents = new List<UnitPage>();

            contents.Add(contentBasicToxin);
            contents.Add(contentAllergen);
            contents.Add(contentCold);
            contents.Add(contentGefilus);
            contents.Add(contentSalmonella);
            contents.Add(contentFlu);
            contents.Add(contentAeromonasHydrophila);
            contents.Add(contentCholera);
            contents.Add(contentEbola);
            contents.Add(contentMycobacterium);
            contents.Add(contentClostridiumTetani);
            contents.Add(contentVirusFactory);
            contents.Add(contentKingToxin);
            contents.Add(contentTheKingBacteria);

            contentEnemyList = new ListPage<UnitPage>(EnemyUnitsView, contents);
        }

        private void CreateStoryListPage()
        {
            List<StoryPage> contents = new List<StoryPage>();

            // The story list holds a single page.
            contents.Add(contentStoryPart1);

            contentStoryList = new ListPage<StoryPage>(ScrollItemsView, contents);
        }


        private void HideCurrentPage()
        {
            if (currentPage != null)
            {
                // Only hides and forgets the page; previousPage is left as it was.
                currentPage.View.SetActive(false);

                currentPage = null;
            }
        }

        // Initialize the content that has been "unlocked" previously
        // and "seen" as active, others will remain locked
        // Used when starting the encyclopedia
        private void UnlockContents()
        {
            ObservableList<PageNames> seenPages = AntidoteData.Instance.EncyclopediaData.SeenPages;

            // Union drops pages present in both lists, and ToList snapshots the result so the loop
            // doesn't enumerate UnlockedPages while UnlockPage adds to it.
            foreach ( PageNames unlockedPage in seenPages.Union(AntidoteData.Instance.EncyclopediaData.UnlockedPages).ToList() )
            {
                // A page that was only seen, never unlocked, is added to UnlockedPages here.
                UnlockPage( unlockedPage );
            }
        }

        public void UnlockPage(PageNames pageName)
        {
            IPage page = PageNameMap.Instance.Map[pageName];

            // Enabled drives the locked sprite and the click behaviour of page buttons.
            page.Enabled = true;

            ObservableList<PageNames> unlockedPages = AntidoteData.Instance.EncyclopediaData.UnlockedPages;

            // Repeated unlocks don't duplicate the saved entry.
            if (!unlockedPages.Contains(pageName))
            {
                unlockedPages.Add(pageName);
            }
        }

        /// <summary>
        /// Records a page as seen, once; UnlockContents later treats seen pages as unlocked.
        /// </summary>
        public void SaveAsSeen(PageNames page)
        {
            ObservableList<PageNames> seenPages = AntidoteData.Instance.EncyclopediaData.SeenPages;

            if (!seenPages.Contains(page))
            {
                seenPages.Add(page);
            }
        }

        // Create a page selection button
        // Make this instance a child of the given transform object
        public GameObject CreatePageButton(IPage page, Transform parentTransform)
        {
            // The new button is parented after it is created, keeping its local transform, so the
            // layout places it.
            GameObject button = Instantiate(PageButtonPrefab);

            button.transform.SetParent(parentTransform, false);

            // The button binds its click and appearance to the page.
            button.GetComponent<UIEncyclopediaPageButton>().SetContext(page);

            return button;
        }

        public void UnlockAll()
        {
            // Unlocks every page registered in PageNameMap, saving each as unlocked.
            foreach (PageNames pageName in PageNameMap.Instance.Map.Keys)
            {
                UnlockPage(pageName);
            }
        }

        public void BlockInputForDuration(float duration)
        {
            // Runs as a coroutine on this object, so it stops if the object is deactivated.
            StartCoroutine(BlockInputForDurationIE(duration));
        }

        IEnumerator BlockInputForDurationIE(float duration)
        {
            foreach (var go in InputBlockers)
            {
                go.SetActive(true);
            }

            // WaitForSeconds counts scaled time, so a zero time scale keeps the blockers active.
            yield return new WaitForSeconds(duration);

            // Overlapping calls each run, and the first to finish hides the blockers while later
            // waits go on.
            foreach (var go in InputBlockers)
            {
                go.SetActive(false);
            }
        }
    }
}
