/*
 * Maps each PageNames value to the matching IPage content held by the UIEncyclopedia singleton,
 * and defines the page kinds that content uses. ListPage fills a scroll view with one button per
 * item, and TreePage builds nested layout elements from a UnitTreePage hierarchy. StoryPage and
 * UnitPage copy text and images from their Context into a view component. Every kind implements
 * IPage, whose UpdateView rebuilds or refills the page's view, and all page buttons are made
 * through UIEncyclopedia.CreatePageButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace Encyclopedia
{
	/// <summary>
	/// Lookup from page name to page object; Dictionary.Add throws on a repeated key, so each
	/// PageNames value may be added only once in the constructor.
	/// </summary>
	public class PageNameMap {
		private static PageNameMap instance;

		public readonly Dictionary<PageNames, IPage> Map = new Dictionary<PageNames, IPage>();

		private static UIEncyclopedia encyclopediaInstance = null;

		/// <summary>
		/// Reads each content field from the UIEncyclopedia singleton at construction time, so that
		/// singleton must already exist; the map keeps the values found at that moment.
		/// </summary>
		public PageNameMap() {
			Map.Add(PageNames.StemCell, Singleton<UIEncyclopedia>.Instance.contentStemCell);

			Map.Add(PageNames.Leukocyte, Singleton<UIEncyclopedia>.Instance.contentLeukocyte);
			Map.Add(PageNames.Monocyte, Singleton<UIEncyclopedia>.Instance.contentMonocyte);
			Map.Add(PageNames.Lymphocyte, Singleton<UIEncyclopedia>.Instance.contentLymphocyte);
			Map.Add(PageNames.Myeloblast, Singleton<UIEncyclopedia>.Instance.contentMyeloblast);
			Map.Add(PageNames.MyeloidDentritic, Singleton<UIEncyclopedia>.Instance.contentMyeloidDendritic);
			Map.Add(PageNames.M1Macrophage, Singleton<UIEncyclopedia>.Instance.contentM1Macrophage);
			Map.Add(PageNames.M2Macrophage, Singleton<UIEncyclopedia>.Instance.contentM2Macrophage);
			Map.Add(PageNames.Basophil, Singleton<UIEncyclopedia>.Instance.contentBasophil);
			Map.Add(PageNames.Eosinophil, Singleton<UIEncyclopedia>.Instance.contentEosinophil);
			Map.Add(PageNames.Neutrophil, Singleton<UIEncyclopedia>.Instance.contentNeutrophilStation);
			Map.Add(PageNames.BCell, Singleton<UIEncyclopedia>.Instance.contentBCell);
			Map.Add(PageNames.THelper, Singleton<UIEncyclopedia>.Instance.contentTHelper);
			Map.Add(PageNames.NKCell, Singleton<UIEncyclopedia>.Instance.contentNaturalKiller);

			Map.Add(PageNames.Salmonella, Singleton<UIEncyclopedia>.Instance.contentSalmonella);
			Map.Add(PageNames.AeromonasHydrophila, Singleton<UIEncyclopedia>.Instance.contentAeromonasHydrophila);
			Map.Add(PageNames.Cholera, Singleton<UIEncyclopedia>.Instance.contentCholera);
			Map.Add(PageNames.Mycobacterium, Singleton<UIEncyclopedia>.Instance.contentMycobacterium);
			Map.Add(PageNames.ClostridiumTetani, Singleton<UIEncyclopedia>.Instance.contentClostridiumTetani);
			Map.Add(PageNames.TheKingBacteria, Singleton<UIEncyclopedia>.Instance.contentTheKingBacteria);
			Map.Add(PageNames.Gefilus, Singleton<UIEncyclopedia>.Instance.contentGefilus);

			Map.Add(PageNames.VirusCold, Singleton<UIEncyclopedia>.Instance.contentCold);
			Map.Add(PageNames.VirusEbola, Singleton<UIEncyclopedia>.Instance.contentEbola);
			Map.Add(PageNames.VirusFlu, Singleton<UIEncyclopedia>.Instance.contentFlu);
			Map.Add(PageNames.VirusFactory, Singleton<UIEncyclopedia>.Instance.contentVirusFactory);

			Map.Add(PageNames.Allergen, Singleton<UIEncyclopedia>.Instance.contentAllergen);
			Map.Add(PageNames.Toxin, Singleton<UIEncyclopedia>.Instance.contentBasicToxin);
			Map.Add(PageNames.KingToxin, Singleton<UIEncyclopedia>.Instance.contentKingToxin);

			Map.Add(PageNames.StoryPart1, Singleton<UIEncyclopedia>.Instance.contentStoryPart1);
		}

		/// <summary>
		/// Builds a new map on every get, after recording the current UIEncyclopedia singleton, so
		/// lookups always use that singleton's current content fields.
		/// </summary>
		public static PageNameMap Instance {
			get {
				if (instance == null || encyclopediaInstance != Singleton<UIEncyclopedia>.Instance) {
					encyclopediaInstance = Singleton<UIEncyclopedia>.Instance;
				}

				instance = new PageNameMap();
				return instance;
			}
		}
	}

	/// <summary>
	/// Page showing a flat list of buttons, one per entry in Items, inside the view's scroll
	/// content.
	/// </summary>
	[System.Serializable]
	public class ListPage<T>: IPage where T: IPage {

		[SerializeField]
		private GameObject view;

		/// <summary>
		/// Passed in at construction; UpdateView creates one button per entry, in list order.
		/// </summary>
		private List<T> Items;
		private Transform contentContainer;
		private bool enabled;
		public ListPage(	GameObject view, List<T> items) {
			View = view;
			Items = items;
			// Expects the view to hold a child named Viewport with a child named Content;
			// Transform.Find returns null otherwise, and the second Find then throws.
			contentContainer = View.transform.Find("Viewport").Find("Content");
			Enabled = true;
		}

		#region IPage implementation
		public string Title {
			get;
			set;
		}

		public Sprite ButtonImage {
			get;
			set;
		}

		public Sprite ButtonLockedImage {
			get;
			set;
		}

		public bool Enabled {
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		public GameObject View {
			get {
				return view;
			}
			private set {
				view = value;
			}
		}

		/// <summary>
		/// Clears the old buttons before adding new ones, so repeated calls don't stack duplicates.
		/// </summary>
		public void UpdateView() {
			EmptyView();
			AddButtons();
		}

		private void EmptyView() {
			// Destroy takes effect at the end of the frame, so childCount stays the same during
			// this loop and every index stays valid; the old children are still present until
			// then.
			for (int i = 0; i < contentContainer.childCount; i++) {
				GameObject.Destroy(contentContainer.GetChild(i).gameObject);
			}
		}

		private void AddButtons() {
			foreach (T thisItem in Items) {
				GameObject thisButton = Singleton<UIEncyclopedia>.Instance.CreatePageButton(thisItem, contentContainer);
				// Sets the scale to one, whatever the button prefab's scale.
				thisButton.transform.localScale = Vector3.one;
			}
		}
		#endregion
	}

	/// <summary>
	/// Page for story text; its title, images and text all come from Context.
	/// </summary>
	[System.Serializable]
	public class StoryPage : IPage {

		[SerializeField]
		private GameObject view;
		private bool enabled;
		public StoryContent Context;

		#region IPage implementation

		public string Title {
			get {
				// Shows the placeholder title Locked until the page is enabled.
				return Enabled ? Context.Title : "Locked";
			}
		}

		public Sprite ButtonImage {
			get {
				return Context.ButtonImage;
			}
		}

		public Sprite ButtonLockedImage {
			get {
				return Context.ButtonLockedImage;
			}
		}

		public GameObject View {
			get {
				return view;
			}
		}

		public bool Enabled {
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		/// <summary>
		/// Copies title and text into the view's UIEncyclopediaStoryView component whether or not
		/// the page is enabled.
		/// </summary>
		public void UpdateView() {
			UIEncyclopediaStoryView viewRef = View.GetComponent<UIEncyclopediaStoryView>();
			viewRef.TitleText.text = Context.Title;
			viewRef.ContentText.text = Context.Text;
		}

		#endregion
	}

	/// <summary>
	/// Page that lays out a UnitTreePage hierarchy as nested tree elements under itemContainer.
	/// </summary>
	[System.Serializable]
	public class TreePage<T> : IPage where T: UnitTreePage {
		[SerializeField]
		private GameObject view;
		private Transform itemContainer;
		private bool enabled;
		private T treeRoot;
		/// <summary>
		/// Optional padding per tree element, keyed by the element's path: the root is 1, and each
		/// nested element appends its 1-based position among its parent's children, joined by
		/// slashes.
		/// </summary>
		private Dictionary<string, RectOffset> childOffset;


		public TreePage(GameObject view, Transform itemContainer, T root): this(view, itemContainer, root, null) {
		}

		public TreePage(GameObject view, Transform itemContainer, T root, Dictionary<string,RectOffset> offsets) {
			View = view;
			this.itemContainer = itemContainer;
			treeRoot = root;
			Enabled = true;
			// A null offsets argument gives an empty map, so no element gets extra padding.
			childOffset = offsets != null ? offsets : new Dictionary<string, RectOffset>();
		}

		#region IPage implementation

		public string Title {
			get;
			set;
		}

		public Sprite ButtonImage {
			get;
			set;
		}

		public Sprite ButtonLockedImage {
			get;
			set;
		}

		public bool Enabled {
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		public GameObject View {
			get {
				return view;
			}
			private set {
				view = value;
			}
		}

		/// <summary>
		/// Clears the old tree, points the StemCellButton at the StemCell page, then rebuilds the
		/// tree from treeRoot.
		/// </summary>
		public void UpdateView() {
			EmptyView();
			Singleton<UIEncyclopedia>.Instance.StemCellButton.SetContext(PageNameMap.Instance.Map[PageNames.StemCell]);
			AddButtons();
		}
		#endregion

		private void EmptyView() {
			for (int i = 0; i < itemContainer.childCount; i++) {
				GameObject.Destroy(itemContainer.GetChild(i).gameObject);
			}
		}

		private void AddButtons() {
			GameObject rootTree = CreateTree(treeRoot, itemContainer);

			// Sets the root element to unit scale with zero insets on every edge, then anchors it
			// from the parent's bottom-left corner to its top-right corner.
			RectTransform r = rootTree.GetComponent<RectTransform>();
			r.localScale = Vector3.one;
			r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, 0f);
			r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, 0f);
			r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, 0f);
			r.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0f, 0f);
			r.anchorMin = new Vector2(0,0);
			r.anchorMax = new Vector2(1,1);
		}

		private GameObject CreateTree(UnitTreePage context, Transform parentTransform) {
			// Starts the path at 1 for the root element.
			return CreateTree(context, parentTransform, new List<int> { 1 });
		}

		private GameObject CreateTree(UnitTreePage context, Transform parentTransform, List<int> level) {
			GameObject tree =
				GameObject.Instantiate(Singleton<UIEncyclopedia>.Instance.TreeElementPrefab);
			tree.transform.SetParent(parentTransform);

			string currentTree = string.Join("/", level.Select(x => x.ToString()).ToArray());
			// Uses the padding registered for this path if there is one; otherwise the prefab's
			// padding stays.
			if (childOffset.Keys.Contains(currentTree)) {
				tree.GetComponent<VerticalLayoutGroup> ().padding = childOffset [currentTree];
			}

			// Each tree element has a Parent slot for this node's own button and a Children slot
			// for its children.
			Transform treeParent = tree.transform.Find("Parent");
			Transform treeChildren = tree.transform.Find ("Children");

			Singleton<UIEncyclopedia>.Instance.CreatePageButton(context, treeParent);
			if (context.Children.Count > 0) {
				int counter = 1;
				// Children that have children of their own get a nested tree element; leaves get a
				// plain button in the Children slot.
				foreach (UnitTreePage treeChild in context.Children) {
					if (treeChild.Children.Count > 0) {
						// Copies the path, so siblings don't share and extend the same list.
						List<int> newLevel = new List<int>(level);
						newLevel.Add(counter);
						CreateTree (treeChild, treeChildren.transform, newLevel);
					} else {
						Singleton<UIEncyclopedia>.Instance.CreatePageButton(treeChild, treeChildren.transform);
					}
					// Counts leaves too, so positions follow the child order: if the first child
					// is a leaf and the second has children, the second one's path is 1/2.
					counter++;
				}
			}
			return tree;
		}
	}

	/// <summary>
	/// Page for a single unit; its title, text and images come from Context.
	/// </summary>
	[System.Serializable]
	public class UnitPage : IPage {
		[SerializeField]
		private GameObject view;
		private bool enabled;
		public UnitContent Context;

		#region IPage implementation

		public string Title {
			get {
				return Enabled ? Context.Title : "Locked";
			}
		}

		public Sprite ButtonImage {
			get {
				return Context.ButtonImage;
			}
		}

		public Sprite ButtonLockedImage {
			get {
				return Context.ButtonLockedImage;
			}
		}

		public GameObject View {
			get {
				return view;
			}
		}

		public bool Enabled {
			get {
				return enabled;
			}
			set {
				enabled = value;
			}
		}

		public void UpdateView() {
			UIEncyclopediaUnitView viewRef = View.GetComponent<UIEncyclopediaUnitView>();
			viewRef.UnitNameText.text = Context.Title;
			viewRef.ContentText.text = Context.Text;
			// Keeps the sprite already in the view when the unit has no details image.
			if (Context.DetailsImage != null) {
				viewRef.UnitImage.sprite = Context.DetailsImage;
			}

			// Replaces any guide animation shown before with a fresh copy of this unit's; runs
			// only when both the animation and its parent slot exist.
			if (Context.GuideAnimation != null && viewRef.guideAnimationParent != null) {
				if (viewRef.guideAnimation != null) {
					UnityEngine.Object.Destroy (viewRef.guideAnimation);
				}

				viewRef.guideAnimation = UnityEngine.Object.Instantiate (Context.GuideAnimation, viewRef.guideAnimationParent);
				RectTransform rt = viewRef.guideAnimation.GetComponent<RectTransform> ();

				// Zeroes position and offsets, copies the slot's anchor values and resets scale to
				// one.
				rt.anchoredPosition = Vector2.zero;
				rt.offsetMax = Vector2.zero;
				rt.offsetMin = Vector2.zero;
				rt.anchorMax = viewRef.guideAnimationParent.anchorMax;
				rt.anchorMin = viewRef.guideAnimationParent.anchorMin;
				rt.localScale = Vector3.one;
			}
		}

		#endregion
	}

	/// <summary>
	/// Unit page that can hold child unit pages, used as the nodes of a TreePage.
	/// </summary>
	[System.Serializable]
	public class UnitTreePage : UnitPage {
		/// <summary>
		/// Not serialized, so the hierarchy is built in code; the constructor starts it empty,
		/// which TreePage.CreateTree treats as a leaf.
		/// </summary>
		[NonSerialized]
		public List<UnitTreePage> Children;

		public UnitTreePage() {
			Children = new List<UnitTreePage>();
		}
	}
}
