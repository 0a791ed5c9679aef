using UnityEngine;

namespace Encyclopedia
{
    /// <summary>
    /// A page of the encyclopedia: its title, its button images, whether it is unlocked, and the
    /// view that shows it.
    /// </summary>
    public interface IPage
    {
        string Title { get; }

        Sprite ButtonImage { get; }

        Sprite ButtonLockedImage { get; }

        bool Enabled { get; set; }

        GameObject View { get; }

        void UpdateView();
    }
}
