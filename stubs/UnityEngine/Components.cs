// Stands in for the Unity engine: cameras, canvases, renderers, sprites and animators, and the UI's Text and Image.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    // Orthographic: the middle of its rect on the screen shows its position, half that rect's height shows orthographicSize units.
    public class Camera : Component {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;

        Vector2 Middle { get { return new Vector2(rect.center.x * Screen.width, rect.center.y * Screen.height); } }
        float UnitsPerPixel { get { return orthographicSize / (rect.height * Screen.height / 2); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector3 world = transform.position + (position - (Vector3)Middle) * UnitsPerPixel;
            world.z = position.z;
            return world;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            // Gives the point's own z, unlike Unity, which gives its distance from the camera in
            // world units.
            Vector3 screen = (Vector3)Middle + (position - transform.position) / UnitsPerPixel;
            screen.z = position.z;
            return screen;
        }

        internal bool Sees(Vector3 position) {
            Vector3 s = WorldToScreenPoint(position);
            return s.x >= rect.xMin * Screen.width && s.x <= rect.xMax * Screen.width && s.y >= rect.yMin * Screen.height && s.y <= rect.yMax * Screen.height;
        }
    }

    public class Canvas : Component {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class CanvasRenderer : Component { }

    public class Renderer : Component {
        public bool enabled = true;

        /// <summary>
        /// True when any camera's rect holds the object's position, unlike Unity, which reports
        /// whether any camera, scene view included, drew the renderer.
        /// </summary>
        public bool isVisible {
            get { return enabled && gameObject.Active && Object.FindObjectsOfType(typeof(Camera)).Any(c => ((Camera)c).Sees(transform.position)); }
        }
    }

    public class SpriteRenderer : Renderer {
        public Color color = new Color(1, 1, 1);
    }

    public class Sprite : Object { }

    public class Animator : Component {
        string state = "";
        Dictionary<string, object> parameters;

        public void Play(string stateName) { state = stateName; }
        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true); }

        void Set(string name, object value) {
            parameters = parameters ?? new Dictionary<string, object>();
            parameters[name] = value;
        }

        // The state played and the parameters set, for a look at the screen.
        public override string ToString() {
            return (state + " " + string.Join(" ", (parameters ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value))).Trim();
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }

    public class Image : Component {
        public Sprite sprite;
    }
}
