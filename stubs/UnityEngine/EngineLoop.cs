// Stand-in for the Unity engine's player loop: the host steps it one frame of 0.02 s at a time
// (FixedUpdate, Update, coroutines, rendering's visibility messages, end of frame, then the
// Destroy calls of the frame), and messages are found by name at any access level, base classes
// included.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();

        internal static GameObject[] Roots() => roots.Where(r => r.activeInHierarchy).ToArray();

        static Behaviour[] LiveBehaviours() => Object.FindObjectsOfType<Behaviour>().Where(b => b.Live).ToArray();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.time += FrameTime * Time.timeScale;
            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (var phase in new[] { "FixedUpdate", "Update" })
                foreach (var b in LiveBehaviours())
                {
                    if (!b.Live) continue;
                    if (!b.started)
                    {
                        b.started = true;
                        Messages.Send(b, "Start");
                    }
                    Messages.Send(b, phase);
                }
            RunCoroutines(false);
            Render();
            RunCoroutines(true);
            EndOfFrame();
        }

        /// <summary>
        /// Where the engine renders: a renderer seen by a camera that draws the world is visible,
        /// and its object is told when that changes, as it is when the renderer is disabled,
        /// deactivated or destroyed.
        /// </summary>
        static void Render()
        {
            var cameras = Object.FindObjectsOfType<Camera>().Where(c => c.Live && c.DrawsWorld).ToArray();
            var seen = Object.FindObjectsOfType<Renderer>().Where(r => r && r.enabled && cameras.Any(c => c.Sees(r.bounds))).ToList();
            foreach (var r in visible.Except(seen).ToArray())
            {
                visible.Remove(r);
                r.gameObject.SendMessage("OnBecameInvisible");
            }
            foreach (var r in seen)
                if (visible.Add(r)) r.gameObject.SendMessage("OnBecameVisible");
        }

        static void RunCoroutines(bool atEndOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.owner.Live) { coroutines.Remove(co); continue; }
                if (!co.Ready(atEndOfFrame)) continue;
                co.Step();
                if (co.done) coroutines.Remove(co);
            }
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch)
                {
                    if (obj.destroyed || obj is Transform) continue;
                    if (obj is GameObject g)
                    {
                        if (g.activeInHierarchy) g.Deactivate();
                        g.transform.Detach();
                        g.MarkDestroyed();
                    }
                    else obj.MarkDestroyed();
                }
            }
        }

        /// <summary>Sends OnApplicationPause(true), then (false), to every live behaviour.</summary>
        public static void Pause()
        {
            foreach (var paused in new[] { true, false })
                foreach (var b in LiveBehaviours()) Messages.Send(b, "OnApplicationPause", paused);
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return cache[(type, name)] = m;
        }

        internal static void Send(Component target, string name, object value = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
