/*
 * Shared inspector settings for placed friendly units: default health, navigation weight, build
 * sound, damage visuals, morph duration, and a flag subclasses check to skip their behaviour.
 */
using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// A class for units active in cells.
/// </summary>
public class FriendlyUnit : Unit
{
    [Header("Friendly unit properties")]
    [Tooltip("How much health should this unit have by default")]
    public int MaxHealth;

    [Tooltip("What is the A* navigation weight of this unit")]
    public int Weight;

    public AudioEvent OnBuiltSound;
    
    [HideInInspector]
    public bool DisableBehaviour = false;

    public Material DamageMaterial;
    public Renderer DamageRenderer;

    public float MorphDuration = 0.5f;
}
