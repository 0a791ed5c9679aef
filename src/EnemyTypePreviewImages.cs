/*
 * An inspector-edited list pairing enemy types with their preview sprites.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class EnemyTypePreviewImages : MonoBehaviour
{
	public List<PreviewCombo> Enemies;

	public EnemyTypePreviewImages()
	{
	}
}

[Serializable]
public class PreviewCombo
{
	public EnemyUnitNames EnemyType;
	public Sprite Image;
}
