using UnityEngine;

/// <summary>
/// The player's items and the mock server, and the inventory screen, kept across scenes.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Made with the splash; a progress reset destroys it, and the splash made again makes it anew.
    /// </summary>
    private static void BuildInventory()
    {
        GameObject inventory = new GameObject("Inventory");
        Object.DontDestroyOnLoad(inventory);
        ServerManager server = inventory.AddComponent<ServerManager>();
        server.ItemsToServer = ItemList();
        // No drops yet.
        server.ChanceToDrop = 0f;
        inventory.AddComponent<InventoryManager>();
    }
}
