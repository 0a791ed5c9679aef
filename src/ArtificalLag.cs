/*
 * Creates frame load by writing a debug message many times per frame. After Start it runs at
 * LagMaxAmount messages per frame for two real seconds; then, each time the timer passes, Update
 * draws a new count between 0 and LagMaxAmount and a new wait of 0.05 to 5 seconds.
 */
using UnityEngine;

public class ArtificalLag : MonoBehaviour
{
    private float currentLagAmount;
    public float LagMaxAmount = 200f;
    private float lagTimer;
    private static ArtificalLag instance;

    /// <summary>
    /// Builds the object lazily and survives scene loads, but leaves the component disabled, so
    /// Update does nothing until it is enabled.
    /// </summary>
    public static ArtificalLag Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new GameObject().AddComponent<ArtificalLag>();
                instance.enabled = false;
                instance.gameObject.name = "ArtificalLag";
                DontDestroyOnLoad( instance.gameObject);
            }
            return instance;
        }
    }

    private void Start()
    {
        if( instance == null){
            instance = this;
        }
        else if( instance != null && instance != this)	//we are not first....kill ourselfs!
        {
            Destroy(gameObject);
        }

        currentLagAmount = LagMaxAmount;
        lagTimer = Time.realtimeSinceStartup + 2f;
    }

    private void Update()
    {
       for( int i = 0; i < currentLagAmount; i++)
       {
           Debug.Log("HAVE SOME LAG :)");
       }

       if( Time.realtimeSinceStartup > lagTimer)
       {
           currentLagAmount = Random.Range(0, LagMaxAmount);
           lagTimer = Time.realtimeSinceStartup + Random.Range( 0.05f, 5f);
       }
    }
}
