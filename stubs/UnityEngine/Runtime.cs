// Stand-in for the Unity engine's player loop: object lifetimes, messages in Unity's order,
// coroutines, Invoke and delayed Destroy. Written for this project; the host drives it through
// EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs simulated frames. Step sends Start to behaviours that have not started yet, then runs
    /// fixed steps with physics, then Update, invokes, LateUpdate and coroutine resumes by phase,
    /// and finally due destroys, the input frame end and pending scene loads. ApplyActivation takes
    /// activation states recorded before a Transform.SetParent and sends Awake, OnEnable or
    /// OnDisable for each change. DestroyNow disables behaviours, sends OnDestroy to those that
    /// have awoken, then unlinks the hierarchy and drops their coroutines and invokes. Each
    /// coroutine keeps a stack of nested enumerators and a Waiting value, which ResumeCoroutines
    /// matches against the current phase.
    /// </summary>
    internal sealed class InvokeEntry
    {
        public MonoBehaviour Target;
        public string MethodName;
        public float Time;
        public float Repeat;
    }

    internal static class Runtime
    {
        public static readonly List<GameObject> SceneObjects = new List<GameObject>();
        public static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        public static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<Object> DestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> DelayedDestroys = new List<KeyValuePair<Object, float>>();
        private static float _fixedAccumulator;
        private enum Phase { Update, Fixed, EndOfFrame }

        public static List<GameObject> CollectHierarchy(GameObject root)
        {
            var result = new List<GameObject>();
            void Walk(Transform t)
            {
                result.Add(t.gameObject);
                foreach (var child in t.Children.ToList()) Walk(child);
            }
            Walk(root.transform);
            return result;
        }

        public static void ApplyActivation(Dictionary<GameObject, bool> before)
        {
            foreach (var pair in before)
            {
                var now = pair.Key.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (var component in pair.Key.Components.ToList())
                {
                    if (now) Activate(component);
                    else Deactivate(component);
                }
            }
        }

        /// <summary>Awake once, then OnEnable when enabled: as Unity does when an object becomes active.</summary>
        public static void Activate(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.Destroyed) return;
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Messages.Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.OnEnableCalled && !behaviour.Destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.OnEnableCalled = true;
                Messages.Send(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(Component component)
        {
            if (!(component is MonoBehaviour behaviour)) return;
            StopCoroutines(behaviour, c => true);
            Disable(behaviour);
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour.OnEnableCalled) return;
            behaviour.OnEnableCalled = false;
            Messages.Send(behaviour, "OnDisable");
        }

        public static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mono)) return;
            if (behaviour.enabled) Activate(mono);
            else Disable(mono);
        }

        public static void QueueDestroy(Object obj, float delay)
        {
            if (delay <= 0f) DestroyQueue.Add(obj);
            else DelayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = CollectHierarchy(go);
                    foreach (var behaviour in all.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList()) Disable(behaviour);
                    foreach (var behaviour in all.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToList())
                    {
                        if (behaviour.Awoken) Messages.Send(behaviour, "OnDestroy");
                    }
                    go.transform.DetachFromParent();
                    foreach (var g in all)
                    {
                        foreach (var component in g.Components) Forget(component);
                        g.Destroyed = true;
                        SceneObjects.Remove(g);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    if (component is MonoBehaviour mono)
                    {
                        Disable(mono);
                        if (mono.Awoken) Messages.Send(mono, "OnDestroy");
                    }
                    component.gameObject.Components.Remove(component);
                    Forget(component);
                    break;
                default:
                    obj.Destroyed = true;
                    break;
            }
        }

        private static void Forget(Component component)
        {
            component.Destroyed = true;
            if (!(component is MonoBehaviour behaviour)) return;
            StopCoroutines(behaviour, c => true);
            Invokes.RemoveAll(i => i.Target == behaviour);
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            if (routine == null) { coroutine.Done = true; return coroutine; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.Done = true;
                return coroutine;
            }
            coroutine.Stack.Push(routine);
            Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var coroutine in Coroutines.Where(c => c.Owner == owner && which(c)).ToList()) Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.Done = true;
            Coroutines.Remove(coroutine);
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.SteppedFrame = Time.frameCount;
            while (!coroutine.Done)
            {
                var top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.Done) return;
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    if (coroutine.Stack.Count == 0) Finish(coroutine);
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    if (nested is CustomYieldInstruction)
                    {
                        coroutine.Waiting = null;
                        return;
                    }
                    continue;
                }
                coroutine.Waiting = current;
                if (current is WaitForSeconds wait) coroutine.ResumeAt = Time.time + wait.Seconds;
                return;
            }
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (var coroutine in Coroutines.ToList())
            {
                if (coroutine.Done) continue;
                if (coroutine.Owner.Destroyed || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                bool ready;
                switch (coroutine.Waiting)
                {
                    case WaitForFixedUpdate _:
                        ready = phase == Phase.Fixed;
                        break;
                    case WaitForEndOfFrame _:
                        ready = phase == Phase.EndOfFrame;
                        break;
                    case WaitForSeconds _:
                        ready = phase == Phase.Update && Time.time >= coroutine.ResumeAt && coroutine.SteppedFrame < Time.frameCount;
                        break;
                    case Coroutine other:
                        ready = phase == Phase.Update && other.Done;
                        break;
                    case AsyncOperation operation:
                        ready = phase == Phase.Update && operation.isDone;
                        break;
                    default:
                        ready = phase == Phase.Update && coroutine.SteppedFrame < Time.frameCount;
                        break;
                }
                if (ready) Advance(coroutine);
            }
        }

        public static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeat)
        {
            Invokes.Add(new InvokeEntry { Target = target, MethodName = methodName, Time = Time.time + time, Repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (var entry in Invokes.Where(i => i.Time <= Time.time).OrderBy(i => i.Time).ToList())
            {
                if (!Invokes.Contains(entry)) continue;
                if (entry.Repeat > 0f) entry.Time += entry.Repeat;
                else Invokes.Remove(entry);
                if (!entry.Target.Destroyed) Messages.Send(entry.Target, entry.MethodName);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return SceneObjects.ToList().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.Destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void Call(string message)
        {
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour.Started && Runs(behaviour)) Messages.Send(behaviour, message);
            }
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour.Started || !Runs(behaviour)) continue;
                behaviour.Started = true;
                Messages.Send(behaviour, "Start");
            }

            _fixedAccumulator += Time.deltaTime;
            var frameDelta = Time.deltaTime;
            // Fixed steps repeat for as long as the accumulated time allows, with no cap per
            // frame, unlike Unity, which limits them through Time.maximumDeltaTime. For example, a
            // 0.1 s frame with fixedDeltaTime 0.02 gives five steps.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1E-06f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step();
                ResumeCoroutines(Phase.Fixed);
            }
            Time.deltaTime = frameDelta;

            Call("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            Call("LateUpdate");
            // End-of-frame coroutines resume right after LateUpdate and before the destroys. There
            // is no rendering here, whereas Unity resumes them after the frame has been rendered.
            ResumeCoroutines(Phase.EndOfFrame);

            foreach (var pair in DelayedDestroys.Where(p => p.Value <= Time.time).ToList())
            {
                DelayedDestroys.Remove(pair);
                DestroyQueue.Add(pair.Key);
            }
            while (DestroyQueue.Count > 0)
            {
                var obj = DestroyQueue[0];
                DestroyQueue.RemoveAt(0);
                if (obj) DestroyNow(obj);
            }
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Destroys every scene object and clears all timers, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in SceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            SceneObjects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            DestroyQueue.Clear();
            DelayedDestroys.Clear();
            _fixedAccumulator = 0f;
        }
    }
}
