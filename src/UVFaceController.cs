/*
 * Animates a face by moving the UVs of registered meshes over a sprite sheet of Columns by Rows
 * cells. Each registered mesh keeps a copy of its original UVs. Every frame change scales those
 * originals into one cell and offsets them to the chosen cell, so changes never build on each
 * other. The cell is picked by weighted chance, and the next change is scheduled through one
 * tracked coroutine that the runningCoroutine setter stops before replacing. Removing a mesh
 * writes its original UVs back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UVFaceController : MonoBehaviour {
    [SerializeField]
    private List<RenderableMeshContainer> meshContainers = new List<RenderableMeshContainer>();

    private List<MeshOriginalUVTuple> targets = new List<MeshOriginalUVTuple>();
    private Face face;
    private Coroutine rc;
    /// <summary>
    /// Assigning a new coroutine stops the previous one, so at most one frame timer set through
    /// this property is pending.
    /// </summary>
    private Coroutine runningCoroutine {
        get { return rc; }
        set {
            if (rc != null) {
                StopCoroutine(rc);
            }

            rc = value;
        }
    }

    public void SetFace(Face face) {
        // Stops the pending timer so that a frame change from the old face cannot land after the
        // switch.
        if (runningCoroutine != null) {
            StopCoroutine(runningCoroutine);
        }

        this.face = face;

        ChangeFaceFrame();
    }

    public void AddMeshContainer(RenderableMeshContainer meshContainer) {

        // A container is registered only once, so the UVs captured the first time stay the ones
        // that are restored.
        if (targets.Where(x => x.MeshContainer.Equals(meshContainer)).Any()) {
            Debug.Log("Meshfilter is already registered on this FaceController!");
            return;
        }

        var t = new MeshOriginalUVTuple {
            MeshContainer = meshContainer,
            OriginalUV = meshContainer.sharedMesh.uv
        };

        targets.Add(t);
    }

    public void RemoveMeshFilter(RenderableMeshContainer meshFilter) {
        // Writes the stored original UVs back to the mesh before its entries are dropped.
        targets.Where(x => x.MeshContainer.Equals(meshFilter)).ToList().ForEach(x => {
            x.MeshContainer.sharedMesh.uv = x.OriginalUV;
        });

        targets.RemoveAll(x => x.MeshContainer.Equals(meshFilter));
    }

    // Use this for initialization
    private void Start () {
	
        meshContainers.ForEach(x => AddMeshContainer(x));

        ChangeFaceFrame();
	}

    public void ChangeFaceFrame() {

        if (face == null) {
            Debug.LogWarning("I have no face!", this);
            return;
        }

        var transforms = face.GetUVTransforms();

        foreach (var t in targets) {
            var currentMesh = t.MeshContainer.sharedMesh;

            // Maps from the stored originals rather than the current UVs, so each frame sets
            // absolute coordinates.
            currentMesh.uv = t.OriginalUV.Select(x => new Vector2(x.x * transforms.Scale.x + transforms.Offset.x, x.y * transforms.Scale.y + transforms.Offset.y)).ToArray();

            t.MeshContainer.sharedMesh = currentMesh;
        }

        // Each frame schedules the next one, making the face loop indefinitely with a random hold
        // between the frame's min and max. A face without frames has none to hold and stays put.
        if (face.LatestFrame != null) {
            Wait(UnityEngine.Random.Range(face.LatestFrame.DurationMin, face.LatestFrame.DurationMax), ChangeFaceFrame);
        }
    }

    /// <summary>
    /// WaitCoroutine runs the callback once after the delay; stopping it before then means the
    /// callback never runs.
    /// </summary>
    private void Wait(float duration, Action callBack) {
        runningCoroutine = StartCoroutine(WaitCoroutine(duration, callBack));
    }

    private IEnumerator WaitCoroutine(float duration, Action callBack) {
        yield return new WaitForSeconds(duration);

        callBack();
    }

    [Serializable]
    public class Face {

        [SerializeField]
        private List<FaceFrame> Frames;

        public Texture2D Texture;

        public int Columns = 1;
        public int Rows = 1;

        private float tc;

        private float totalChance {
            get {
                // A cached total of zero triggers a recompute, so if every Chance is zero it
                // recomputes on every read.
                if (tc.Equals(0f)) {
                    CalculateChances();
                }

                return tc;
            }
        }

        public FaceFrame LatestFrame { get; private set; }

        public UVTransforms GetUVTransforms() {
            // Zero rows or columns would divide by zero, so the default transform, with zero scale
            // and zero offset, is returned instead.
            if (Columns == 0 || Rows == 0) {
                Debug.Log("Invalid Row/Column amount!");
                return default(UVTransforms);
            }

            var returnVal = new UVTransforms {
                Scale = new Vector2(1f / Columns, 1f / Rows)
            };

            // With no frames the result has scale and a zero offset, and LatestFrame keeps its
            // previous value.
            if (Frames.Count == 0) {
                return returnVal;
            }

            // Weighted pick: with Chances 1, 3 the cumulative values are 1, 4; a roll under 1
            // picks frame 0, otherwise frame 1. A roll that no frame is above (every Chance zero,
            // or the roll at the total) picks the last frame.
            var chance = UnityEngine.Random.Range(0f, totalChance);

            int i;
            for (i = 0; i < Frames.Count - 1; i++) {
                if(chance < Frames[i].CalculatedChance)
                    break;

            }

            LatestFrame = Frames[i];

            // Column gives x; rows count down from the top one, as UV y grows upward.
            returnVal.Offset = new Vector2(Frames[i].Index%Columns * (1f / Columns), (Rows - 1 - Frames[i].Index / Columns) * (1f / Rows));

            return returnVal;

        }

        /// <summary>
        /// Builds running totals, so each frame's CalculatedChance is the upper bound of its roll
        /// range. Because the total is cached, call this again after editing Chance values.
        /// </summary>
        public void CalculateChances() {
            tc = 0;

            for (int idx = 0; idx < Frames.Count; idx++) {
                tc += Frames[idx].Chance;

                // With Chances 2 and 2, the frames store 2 and 4, and the total is 4.
                Frames[idx].CalculatedChance = tc;
            }
        }

        [Serializable]
        public class FaceFrame {

            public int Index;
            public float DurationMin;
            public float DurationMax;
            public float Chance;

            [HideInInspector]
            public float CalculatedChance;
        }
    }

    [Serializable]
    private struct MeshOriginalUVTuple {
        public RenderableMeshContainer MeshContainer;
        public Vector2[] OriginalUV;
    }

    public struct UVTransforms {
        public Vector2 Scale;
        public Vector2 Offset;
    }
}
