// A stand-in for the Unity engine: the player loop, time, input and coroutine waits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// The engine's side, which the example drives: it resets the scene, keeps prefabs out of it and
    /// runs frames of 1/60 s.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1.0f / 60.0f;
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        internal static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        internal static double now;
        internal static int frameCount;
        static int fixedSteps;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public double resumeAt;
        }

        public static void Reset()
        {
            scene.Clear();
            doomed.Clear();
            ignoredPairs.Clear();
            routines.Clear();
            now = 0;
            frameCount = 0;
            fixedSteps = 0;
            Time.timeScale = 1.0f;
            Input.Clear();
        }

        /// <summary>
        /// Takes an object and its children out of the scene: it doesn't run, and only Instantiate
        /// brings copies of it in.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            scene.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            {
                Frame();
            }
        }

        static void Frame()
        {
            frameCount++;
            now += FrameTime * Time.timeScale;
            foreach (MonoBehaviour behaviour in Running())
            {
                // Here Awake waits for the next frame's start, unlike Unity, which calls it as
                // soon as an active object is loaded or instantiated.
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake", null);
                }
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
            while ((fixedSteps + 1) * (double)FixedStep <= now + 1e-9)
            {
                fixedSteps++;
                Send("FixedUpdate");
                foreach (GameObject gameObject in scene.ToArray())
                {
                    Rigidbody body = gameObject.GetComponent<Rigidbody>();
                    if (body && gameObject.activeInHierarchy)
                    {
                        body.Step(FixedStep);
                    }
                }
            }
            Send("Update");
            Resume(false);
            Resume(true);
            foreach ((Object obj, double at) in doomed.ToArray())
            {
                if (now >= at - 1e-9)
                {
                    doomed.Remove((obj, at));
                    Object.DestroyImmediate(obj);
                }
            }
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> running = new List<MonoBehaviour>();
            foreach (GameObject gameObject in scene.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components)
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            running.Add(behaviour);
                        }
                    }
                }
            }
            return running;
        }

        static void Send(string methodName)
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour && behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, methodName, null);
                }
            }
        }

        /// <summary>
        /// Calls a script's method by name, private ones too, as Unity calls its messages.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string methodName, object value)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, methodName)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.wait = routine.body.Current;
            routine.frame = frameCount;
            if (routine.wait is WaitForSeconds wait)
            {
                routine.resumeAt = now + wait.seconds;
            }
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToArray())
            {
                if ((routine.wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                    continue;
                }
                bool due = endOfFrame || (routine.wait is WaitForSeconds ? now >= routine.resumeAt - 1e-9 : routine.frame < frameCount);
                if (due && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1.0f;

        public static float time
        {
            get { return (float)Engine.now; }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Buttons and axes by name; the example sets their state as the devices would.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, int> heldFrom = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetButton(string buttonName)
        {
            // A name never set gives false here, unlike Unity, which throws for a button not
            // defined in the input settings.
            return heldFrom.ContainsKey(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return heldFrom.TryGetValue(buttonName, out int frame) && frame == Engine.frameCount;
        }

        public static float GetAxis(string axisName)
        {
            // An axis never set gives 0 here, unlike Unity, which throws for an axis not defined
            // in the input settings; the set value is also returned as is, with no smoothing.
            return axes.TryGetValue(axisName, out float value) ? value : 0.0f;
        }

        public static void SetButton(string buttonName, bool held)
        {
            if (!held)
            {
                heldFrom.Remove(buttonName);
            }
            else if (!heldFrom.ContainsKey(buttonName))
            {
                heldFrom[buttonName] = Engine.frameCount + 1;
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        internal static void Clear()
        {
            heldFrom.Clear();
            axes.Clear();
        }
    }
}
