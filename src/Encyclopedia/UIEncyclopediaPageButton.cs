/*
 * A page button that, once SetContext gives it a page, opens that page in the encyclopedia when
 * clicked and plays an error sound while the page is locked. SetContext swaps its click listener
 * and refreshes the title and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Encyclopedia
{
    /// <summary>
    /// The button to click on in order to get access to certain content
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class UIEncyclopediaPageButton : MonoBehaviour
    {
        [Header("Dynamic UI parts")]
        public Image   DynamicButtonImage;
        public Text    DynamicButtonText;
        public bool    ShowTitle = true;

        private IPage  pageContext;

        public Sprite LockedImage { get { return pageContext.ButtonLockedImage; } }

        public void SetContext(IPage page)
        {
            // Removing before adding keeps a single Click listener when the context changes.
            RemoveContextRelations();

            pageContext = page;

            AddContextRelations();
            UpdateButtonAppearance();
        }

        private void RemoveContextRelations()
        {
            // Skipped on the first SetContext, when no listener has been added yet.
            if (pageContext != null)
            {
                // Remove the action of the previous button context
                GetComponent<Button>().onClick.RemoveListener(Click);
            }
        }

        private void AddContextRelations()
        {
            GetComponent<Button>().onClick.AddListener(Click);
        }

        private void Click()
        {
            if (pageContext.Enabled)
            {
                Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);

                Singleton<UIEncyclopedia>.Instance.Open(pageContext);  
            }
            else
            {
                Singleton<SFXManager>.Instance.GlobalError.PlaySound(transform);
            }
        }

        public void UpdateButtonAppearance()
        {
            // Expects SetContext to have run, since every branch here reads pageContext.
            if ( DynamicButtonText != null )
            {
                DynamicButtonText.text = (ShowTitle) ? pageContext.Title : string.Empty;
            }
            if ( pageContext.ButtonImage != null )
            {
                DynamicButtonImage.sprite = pageContext.ButtonImage;
            }
            // A locked page always shows the locked sprite, overriding its own image.
            if ( !pageContext.Enabled )
            {
                DynamicButtonImage.sprite = LockedImage;
            }
        }

        void OnDestroy()
        {
            // Detaches the listener when the button is destroyed.
            RemoveContextRelations();
        }
    }
}
