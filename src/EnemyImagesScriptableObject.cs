using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject for wave indicators.
/// </summary>
[CreateAssetMenu(fileName = "NewEnemyImagesScriptableObject", menuName = "Antidote/EnemyImagesList")]
public class EnemyImagesScriptableObject : ScriptableObject
{
    /// <summary>
    /// Looked up by EnemyUnitName. The first matching entry wins, and a missing entry yields a null
    /// sprite.
    /// </summary>
    public List<WaveIndicatorData> EnemyImages;
}

/// <summary>
/// <see cref="WaveIndicatorData"/>
/// </summary>
[System.Serializable]
public class WaveIndicatorData
{
    /// <summary>
    /// The sprite's rect is used to scale the sliding indicator image.
    /// </summary>
    public Sprite EnemyImage;
    public EnemyUnitNames EnemyUnitName;
}
