/*
 * Per-level settings kept as an asset that is made from the editor's create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName="Level Data", menuName="Antidote/Level Data", order=1)]
public class LevelData : ScriptableObject {

	public string FriendlyName;
	public string LevelID;

	public LevelTheme Theme;
	public float ThemeDelay;

	public int Cost;
}
