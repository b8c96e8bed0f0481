// Stands in for the Unity engine: plain 2D physics, with no collision response, only moving bodies, triggers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float drag;
    }

    public class Collider2D : Component {
        public bool enabled = true;

        /// <summary>
        /// Centred on the object's position with the box's size, ignoring the offset, scale and
        /// rotation that Unity's bounds take in.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, ((BoxCollider2D)this).size); } }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public struct Bounds {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) {
            this.center = center;
            this.size = size;
        }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
    }

    public struct LayerMask {
        static string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Minion", null, "Player1", "Player2" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics2D {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<BoxCollider2D> Colliders(int layerMask) {
            return Object.FindObjectsOfType(typeof(BoxCollider2D)).Cast<BoxCollider2D>().Where(c => c.enabled && (layerMask >> c.gameObject.layer & 1) == 1);
        }

        // How far a point lies outside a collider's box.
        static float Gap(Collider2D c, Vector2 point) {
            Bounds b = c.bounds;
            Vector2 gap = new Vector2(Math.Max(Math.Abs(point.x - b.center.x) - b.size.x / 2, 0), Math.Max(Math.Abs(point.y - b.center.y) - b.size.y / 2, 0));
            return gap.magnitude;
        }

        // Only a point query: the direction is zero where the scripts call it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            // The distance is ignored too, unlike Unity; of the boxes holding the point, the one
            // with the lowest z is returned.
            return new RaycastHit2D { collider = Colliders(layerMask).Where(c => Gap(c, origin) == 0).OrderBy(c => c.transform.position.z).FirstOrDefault() };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
            return Colliders(layerMask).Where(c => Gap(c, point) <= radius).ToArray();
        }

        // Moves the bodies, damps them by their drag, and tells the objects whose boxes have just begun to overlap a trigger.
        internal static void Step() {
            foreach (Rigidbody2D body in Object.FindObjectsOfType(typeof(Rigidbody2D))) {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                body.velocity = body.velocity / (1 + Time.deltaTime * body.drag);
            }
            BoxCollider2D[] all = Colliders(~0).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++) {
                for (int j = i + 1; j < all.Length; j++) {
                    BoxCollider2D a = all[i], b = all[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Pairs are checked with no Rigidbody2D needed, unlike Unity, which sends
                    // trigger messages only when one of the two has one. Only the start of an
                    // overlap is reported, with no OnTriggerStay2D or OnTriggerExit2D.
                    if ((a.isTrigger || b.isTrigger) && Math.Abs(d.x) < (a.size.x + b.size.x) / 2 && Math.Abs(d.y) < (a.size.y + b.size.y) / 2) {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) {
                            a.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                            b.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
            touching = now;
        }
    }
}
