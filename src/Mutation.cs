using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Cycles a virus between strains in list order, recolouring its visual identifier to match.
/// </summary>
public class Mutation : MonoBehaviour
{
    [HideInInspector]
    public int StartingStrain;

    public List<Strain> Strains;

    /// <summary>
    /// Which strain has this virus mutated into?
    /// </summary>
    public Strain CurrentMutation;

    public GameObject VisualIdentifier;

    /// <summary>
    /// How long it takes to do a mutation.
    /// </summary>
    public float BaseMutationTime;

    /// <summary>
    /// Scales with the current difficulty, e.g. a base of 4 at difficulty 1.5 gives 6 seconds.
    /// </summary>
    public float MutationTime
    {
        get { return BaseMutationTime*DifficultyManager.Difficulty; }
    }
    

    //Use this for initialization.
    void Start()
    {
        if (!Strains.Any())
        {
            return;
        }

        //Sets current strain.
        var result = Strains.FirstOrDefault(x => x.StrainIdentifier == this.StartingStrain);

        // Falls back to the first strain when no identifier matches StartingStrain.
        this.CurrentMutation = result ?? Strains[0];

        this.ChangeColor(CurrentMutation.Color);
    }

    /// <summary>
    /// Returns null when there are no strains; otherwise steps one strain up or down.
    /// </summary>
    public Strain Mutate()
    {
        if (!Strains.Any())
        {
            return null;
        }

        //Index of Current Strain in Strains Array          
        int index = Strains.IndexOf(CurrentMutation);

        //50% chance to decrease strain (facilitate sickness)
        float randomMutation = Random.value;

        //Sets new current strain.
        if (randomMutation <= 0.5 && index > 0)
        {
            // The step down is taken only when not at the first strain; otherwise the code falls
            // through and tries to step up.
            CurrentMutation = Strains[index-1];           
        }
        else if(index < Strains.Count - 1)
        { 
            // At the last strain with no step down taken, the strain stays unchanged but is still
            // recoloured.
            CurrentMutation = Strains[index+1];
        }

        this.ChangeColor(CurrentMutation.Color);
        return CurrentMutation;
    }


    private void ChangeColor(Color color)
    {
        if (!Strains.Any())
        {
            return;
        }

        if (this.VisualIdentifier != null)
        {
            MeshRenderer meshRenderer = VisualIdentifier.GetComponent<MeshRenderer>();

            // A new material is made on every call, so each mutation allocates a fresh material.
            Material mat = new Material(Shader.Find("Standard"))
            {
                color = color
            };

            meshRenderer.material = mat;
        }
    }
}

[System.Serializable]
public class Strain
{
    public int StrainIdentifier;
    public Color Color;

}
