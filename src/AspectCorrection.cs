using UnityEngine;
using System;

[RequireComponent(typeof(Camera))]
public class AspectCorrection : MonoBehaviour
{
    private float oldaspect;
    public float Ortographic169 = 7f;
    private Camera myCamera;

    void Start()
    {
        myCamera = GetComponent<Camera>();
        if (myCamera == null)
        {
            return;
        }
    }

    /// <summary>
    /// oldaspect starts at 0, so the first Update always sets the size. e.g. a 4:3 aspect with 7
    /// gives 7 × 1.7778 / 1.3333 ≈ 9.33.
    /// </summary>
    void Update()
    {
        //compare aspect to force a update on aspect change e.g. screen rotation
        if (Math.Abs(myCamera.aspect - oldaspect) > 0.01f)
        {
            //the magic number is 16/9=1.77777 generally used for ratio calculation
            //this would need adjustment for non 16/9 aspect outputs
            myCamera.orthographicSize = Ortographic169 * (1.777777f / myCamera.aspect);
            oldaspect = myCamera.aspect;
        }

    }
}
