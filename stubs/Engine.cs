// Stands in for Unity's player loop (UnityEngine): one Step is one frame, its messages and
// coroutines in Unity's order. The start and the tests drive it; Reset drops every object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        private static List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();
        private static int frame;

        public static void Reset()
        {
            GameObject.all.Clear();
            routines.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.axes.Clear();
            Input.EndFrame();
            Time.time = 0;
            Random.InitState(1);
            Application.quitting = false;
        }

        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            Graphics.drawn.Clear();
            foreach (MonoBehaviour m in GameObject.Active<MonoBehaviour>())
            {
                if (!m.started && m.enabled)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            Triggers();
            Camera cam = Camera.main;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity))
            {
                Send(hit.collider.gameObject, "OnMouseOver");
            }
            SendAll("Update");
            Resume(false);
            SendAll("LateUpdate");
            // Each collider inside the particles' trigger counts as hit every frame while they
            // play; Unity counts only colliders the particles actually reach, with collision
            // enabled.
            foreach ((Collider trigger, Collider other) in touching)
            {
                ParticleSystem particles = trigger.GetComponent<ParticleSystem>();
                if (particles != null && particles.isPlaying)
                {
                    Send(trigger.gameObject, "OnParticleCollision", other.gameObject);
                }
            }
            Gizmos.cubes.Clear();
            Gizmos.lines.Clear();
            SendAll("OnDrawGizmos");
            Resume(true);
            Input.EndFrame();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
        }

        private static void Advance(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
            }
        }

        // A routine stops when its object goes inactive. One waiting for the end of the frame goes on
        // in this frame's last phase; the others go on after Update, from the next frame on.
        private static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                object wait = r.body.Current;
                if (wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && r.frame < frame && (wait is WaitForSeconds s ? Time.time >= s.until : wait is WaitUntil u ? u.predicate() : true))
                {
                    Advance(r);
                }
            }
        }

        // Enter on the first frame two colliders' bounds overlap, Stay on each frame, Exit when they
        // part; sent to the trigger's object.
        private static void Triggers()
        {
            List<Collider> colliders = GameObject.Active<Collider>().FindAll(c => c.enabled);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders)
            {
                foreach (Collider other in colliders)
                {
                    // Only bounding boxes are compared, so a sphere counts as its box, and no
                    // Rigidbody is needed; Unity tests the real shapes and needs a Rigidbody on
                    // one of the two.
                    if (trigger.isTrigger && !other.isTrigger && trigger.gameObject != other.gameObject && Overlap(trigger, other))
                    {
                        now.Add((trigger, other));
                    }
                }
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                if (!now.Contains((trigger, other)))
                {
                    Send(trigger.gameObject, "OnTriggerExit", other);
                }
            }
            foreach ((Collider trigger, Collider other) in now)
            {
                if (!touching.Contains((trigger, other)))
                {
                    Send(trigger.gameObject, "OnTriggerEnter", other);
                }
                // Stay is sent once per frame here, before Update; Unity sends it in its
                // fixed-rate physics step.
                Send(trigger.gameObject, "OnTriggerStay", other);
            }
            touching = now;
        }

        private static bool Overlap(Collider a, Collider b)
        {
            a.Bounds(out Vector3 aMin, out Vector3 aMax);
            b.Bounds(out Vector3 bMin, out Vector3 bMax);
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour m in GameObject.Active<MonoBehaviour>())
            {
                if (m.started)
                {
                    Call(m, message);
                }
            }
        }

        private static void Send(GameObject target, string message, params object[] args)
        {
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    Call(m, message, args);
                }
            }
        }

        // Messages are found by name, private ones too. As in Unity, an exception is logged and the
        // frame goes on.
        private static void Call(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo method = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !m.enabled || !m.gameObject.activeInHierarchy)
            {
                return;
            }
            try
            {
                method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }
}
