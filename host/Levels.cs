// Does Unity's part: builds each level's objects in code, as its scene would hold them, with blank placeholder sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Levels {
    /// <summary>
    /// Each name is one that LoadLevel can ask for. Engine runs the builder while loading and calls
    /// no Awake until the builder returns, so fields set right after AddComponent are in place
    /// before Awake.
    /// </summary>
    public static void Register() {
        Engine.Register("Intro", () => Obj("TapToStart").AddComponent<TapToStart>());
        Engine.Register("Instructions", Instructions);
        Engine.Register("MainLevel", MainLevel);
        Engine.Register("GameOver", () => {
            GameObject gui = Obj("GameOverGUI");
            Set(gui.AddComponent<GameOverGUI>(), "winnerText", Obj("WinnerText", gui.transform).AddComponent<Text>());
        });
    }

    /// <summary>
    /// With no parent the object is a root. The position is local, so a child's coordinates are
    /// offsets from its parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    // A serialized field, private or public, set as Unity's loader would.
    static void Set(object target, string field, object value) {
        // A name that matches no field makes GetField give null, so the call throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Instructions() {
        GameObject gui = Obj("RequirementsGUI");
        RequirementsGUI requirements = gui.AddComponent<RequirementsGUI>();
        // Only P1TouchPhase starts shown; the other three start inactive with alpha 0.
        foreach (string phase in new[] { "P1TouchPhase", "P2TouchPhase", "P1SearchPhase", "P2SearchPhase" }) {
            GameObject canvas = Obj(phase, gui.transform);
            Set(requirements, phase, canvas.AddComponent<Canvas>());
            CanvasGroup group = canvas.AddComponent<CanvasGroup>();
            if (phase != "P1TouchPhase") {
                group.alpha = 0;
                canvas.SetActive(false);
            }
            if (phase.Contains("Search")) {
                Obj("Background", canvas.transform).AddComponent<Image>();
                // phase[1] is the player digit, so P2SearchPhase gets the title "Player 2 brings
                // home".
                Obj("Title", canvas.transform).AddComponent<Text>().text = "Player " + phase[1] + " brings home";
                for (int i = 1; i <= 3; i++) {
                    GameObject requirement = Obj("Requirement" + i, canvas.transform);
                    requirement.AddComponent<Image>();
                    requirement.AddComponent<Text>();
                }
            }
        }
        // One blank sprite per resource type, named after that type, in the enum's order.
        Set(Obj("PlayersResourceManager").AddComponent<PlayersResourceManager>(), "availableSprites",
            Enum.GetNames(typeof(Resource.ResourceType)).Select(type => new Sprite { name = type }).ToList());
    }

    static void MainLevel() {
        GameObject manager = Obj("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<InputManager>();

        // The field: resources and minions spawn inside its box; no tap lands on it.
        GameObject field = Obj("Spawner");
        // The 20 by 8 box centred on the origin is disabled, so physics queries and trigger checks
        // pass it by.
        BoxCollider2D box = field.AddComponent<BoxCollider2D>();
        box.size = new Vector2(20, 8);
        box.enabled = false;
        List<GameObject> resources = new List<GameObject>();
        // One inactive template per resource type, each a child of the field, is handed to the
        // Spawner.
        foreach (Resource.ResourceType type in Enum.GetValues(typeof(Resource.ResourceType))) {
            GameObject resource = Obj(type.ToString(), field.transform);
            Set(resource.AddComponent<Resource>(), "type", type);
            resource.AddComponent<SpriteRenderer>();
            resource.AddComponent<BoxCollider2D>();
            resource.SetActive(false);
            resources.Add(resource);
        }
        GameObject minion = Obj("Minion", field.transform);
        minion.layer = LayerMask.NameToLayer("Minion");
        minion.AddComponent<Minion>();
        minion.AddComponent<Rigidbody2D>();
        // A trigger box, so the physics step reports its overlaps with any other enabled box
        // through OnTriggerEnter2D.
        minion.AddComponent<BoxCollider2D>().isTrigger = true;
        GameObject look = Obj("Sprite", minion.transform);
        look.AddComponent<SpriteRenderer>();
        look.AddComponent<Animator>();
        minion.SetActive(false);
        Spawner spawner = field.AddComponent<Spawner>();
        Set(spawner, "availableResources", resources);
        Set(spawner, "minions", new List<GameObject> { minion });
        Set(spawner, "resourceQuantity", 20);
        Set(spawner, "minionQuantity", 10);

        // Player 1 below, player 2 above, each seen by its own camera over its half of the screen.
        for (int p = 1; p <= 2; p++) {
            // side is -1 for player 1 and 1 for player 2. Player1 stands at (0, -5, -2) with its
            // collection centre at (-4, -7, 0), and Player2 at (0, 5, -2) with (4, 7, 0).
            float side = p == 1 ? -1 : 1;
            GameObject player = Obj("Player" + p, null, 0, 5 * side, -2);
            player.AddComponent<Animator>();
            player.AddComponent<SpriteRenderer>();
            player.AddComponent<BoxCollider2D>();
            player.AddComponent<Rigidbody2D>().drag = 15;
            // The camera is a child placed 10 units back, so it moves with the player.
            Camera view = Obj("Camera", player.transform, 0, 0, -10).AddComponent<Camera>();
            // Player 1 gets the bottom half of the screen and player 2 the top. On the 768-pixel
            // screen each half is 384 pixels high, so orthographicSize 5 shows 5 units over 192
            // pixels, and Player1's view spans world y from -10 to 0.
            view.rect = new Rect(0, p == 1 ? 0 : 0.5f, 1, 0.5f);
            view.orthographicSize = 5;
            GameObject menu = Obj("GUI", player.transform);
            menu.AddComponent<CanvasGroup>().alpha = 0;

            GameObject center = Obj("Player" + p + "Center", null, 4 * side, 7 * side, 0);
            // p - 1 gives enum value 0 for player 1 and 1 for player 2.
            center.AddComponent<CollectionCenter>().master = (PlayerType)(p - 1);
            center.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            center.AddComponent<SpriteRenderer>();
            GameObject ui = Obj("UI", center.transform);
            for (int i = 1; i <= 6; i++) {
                // Six counters, Resource1Text to Resource6Text, each starting at "0".
                Obj("Resource" + i + "Text", ui.transform).AddComponent<Text>().text = "0";
            }

            // It is added after the player's other parts and children exist, so its fields can
            // point at them.
            MainCharacter character = player.AddComponent<MainCharacter>();
            character.isPlayer1 = p == 1;
            character.GUI = menu.AddComponent<Canvas>();
            character.followers = Obj("Player" + p + "Followers").transform;
            character.collectionCenter = center.transform;

            GameObject hud = Obj("Player" + p + "HUD");
            hud.AddComponent<Hud>();
            hud.AddComponent<Canvas>().worldCamera = view;
            // Built without Obj and parented afterwards, with a CanvasRenderer so that Look lists
            // it by its local position.
            GameObject home = new GameObject("Home");
            home.AddComponent<RectTransform>();
            home.AddComponent<CanvasRenderer>();
            home.transform.parent = hud.transform;
        }
    }
}
