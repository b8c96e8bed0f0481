// Stands in for the Unity engine: the frame loop and level loading. Engine holds the few calls that are not Unity's,
// made by the program that does Unity's part: register a level's builder, set the next frame's touches, run a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        internal class Invocation {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroying = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static double time;
        internal static string nextLevel;
        static bool building;
        static Dictionary<string, Action> levels = new Dictionary<string, Action>();

        public static string level { get; private set; }

        // What Input.touches holds in the frames to come.
        public static Touch[] touches = new Touch[0];

        public static void Register(string name, Action build) { levels[name] = build; }

        // Forgets every object, kept ones too, as a new start of the program would.
        public static void Reset() {
            foreach (GameObject g in objects) {
                g.destroyed = true;
            }
            objects.Clear();
            destroying.Clear();
            invokes.Clear();
            nextLevel = null;
        }

        public static void Frame() {
            time += Time.deltaTime;
            StartAll();
            Send("FixedUpdate");
            Physics2D.Step();
            Send("Update");
            foreach (Invocation i in invokes.Where(i => i.due <= time + 1e-6).ToList()) {
                if (!invokes.Contains(i)) {
                    continue;
                }
                if (i.repeat > 0) {
                    i.due += i.repeat;
                }
                else {
                    invokes.Remove(i);
                }
                if (i.target) {
                    i.target.Call(i.method);
                }
            }
            foreach (Object o in destroying.ToList()) {
                Kill(o);
            }
            destroying.Clear();
            if (nextLevel != null) {
                Load();
            }
        }

        static List<MonoBehaviour> Live() {
            return objects.Where(g => g.Active).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Send(string method) {
            foreach (MonoBehaviour b in Live()) {
                if (b.started && b.gameObject.Active) {
                    b.Call(method);
                }
            }
        }

        static void StartAll() {
            foreach (MonoBehaviour b in Live().Where(b => !b.started)) {
                b.started = true;
                b.Call("Start");
            }
        }

        // Awake for the behaviours of an active object and its children, once each; not while a level is being built.
        internal static void Wake(GameObject g) {
            if (building || !g.Active) {
                return;
            }
            foreach (MonoBehaviour b in g.transform.Tree().Where(t => t.gameObject.Active).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList()) {
                if (!b.awoken) {
                    b.awoken = true;
                    b.Call("Awake");
                }
            }
        }

        static void Kill(Object o) {
            if (o is GameObject g) {
                g.transform.parent = null;
                foreach (Transform child in g.transform) {
                    Kill(child.gameObject);
                }
                objects.Remove(g);
            }
            else {
                ((Component)o).gameObject.components.Remove((Component)o);
            }
            o.destroyed = true;
        }

        // Every root object that is not kept goes, and the level's builder runs; the level has started when this returns.
        static void Load() {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) {
                Kill(g);
            }
            level = nextLevel;
            nextLevel = null;
            building = true;
            levels[level]();
            building = false;
            foreach (GameObject g in objects.ToList()) {
                Wake(g);
            }
            StartAll();
        }
    }
}
