// Plain stand-in of Unity's input device: the host queues pointer and key input, and each frame applies it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode
    {
        None, Space, Escape, Return, KeypadEnter, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>
    /// The pointer is both the mouse (button 0) and touch 0. Each queued pointer event takes one frame;
    /// a queued key is down in the next frame and released (GetKeyUp) in the one after.
    /// </summary>
    public static class Input
    {
        private enum PointerAction { Down, Move, Up }

        private struct PointerEvent
        {
            public PointerAction action;
            public Vector2 position;
            public bool overUI;
        }

        private static readonly Queue<PointerEvent> pointerQueue = new Queue<PointerEvent>();
        private static readonly List<KeyCode> keyQueue = new List<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static Vector2 pointer, lastPointer;
        private static bool held, pressedThisFrame, releasedThisFrame;
        private static GameObject pressedObject;

        /// <summary>Whether the last pointer event was over UI (EventSystem.IsPointerOverGameObject).</summary>
        internal static bool PointerOverUI { get; private set; }

        public static Vector3 mousePosition { get { return pointer; } }
        public static int touchCount { get { return held || releasedThisFrame ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            TouchPhase phase = pressedThisFrame ? TouchPhase.Began : releasedThisFrame ? TouchPhase.Ended
                : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pointer, phase = phase };
        }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        /// <summary>Stand-in only: the pointer goes down at a screen point in a coming frame.</summary>
        public static void QueuePointerDown(Vector2 screen, bool overUI = false) { Queue(PointerAction.Down, screen, overUI); }

        /// <summary>Stand-in only: the pointer moves to a screen point in a coming frame.</summary>
        public static void QueuePointerMove(Vector2 screen, bool overUI = false) { Queue(PointerAction.Move, screen, overUI); }

        /// <summary>Stand-in only: the pointer is released at a screen point in a coming frame.</summary>
        public static void QueuePointerUp(Vector2 screen, bool overUI = false) { Queue(PointerAction.Up, screen, overUI); }

        /// <summary>Stand-in only: the key is down in the next frame and released in the one after.</summary>
        public static void QueueKeyPress(KeyCode key) { keyQueue.Add(key); }

        private static void Queue(PointerAction action, Vector2 screen, bool overUI)
        {
            pointerQueue.Enqueue(new PointerEvent { action = action, position = screen, overUI = overUI });
        }

        internal static void ResetState()
        {
            pointerQueue.Clear();
            keyQueue.Clear();
            keysDown.Clear();
            keysUp.Clear();
            pointer = lastPointer = Vector2.zero;
            held = pressedThisFrame = releasedThisFrame = PointerOverUI = false;
            pressedObject = null;
            Screen.ResetSize();
            Physics.ResetState();
        }

        /// <summary>Applies the queued input for this frame and sends OnMouseDown/OnMouseUp.</summary>
        internal static void NewFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            keysDown.UnionWith(keyQueue);
            keysUp.ExceptWith(keysDown);
            keyQueue.Clear();

            lastPointer = pointer;
            pressedThisFrame = releasedThisFrame = false;
            if (pointerQueue.Count == 0)
            {
                return;
            }
            PointerEvent e = pointerQueue.Dequeue();
            pointer = e.position;
            PointerOverUI = e.overUI;
            if (e.action == PointerAction.Down && !held)
            {
                held = pressedThisFrame = true;
                RaycastHit hit;
                Camera camera = Camera.main;
                if (camera != null && Physics.Raycast(camera.ScreenPointToRay(pointer), out hit))
                {
                    pressedObject = hit.collider.gameObject;
                    pressedObject.SendMessageInternal("OnMouseDown");
                }
            }
            else if (e.action == PointerAction.Up && held)
            {
                held = false;
                releasedThisFrame = true;
                GameObject target = pressedObject;
                pressedObject = null;
                if (target != null)
                {
                    target.SendMessageInternal("OnMouseUp");
                }
            }
        }
    }
}
