// The start: does the engine's part for the game's scripts on the stand-ins in stubs/. It builds in
// code the scenes a Unity project would hold, runs frames and turns typed commands into input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SimplyBullets;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Registers the scenes, loads Main, and carries out one command a line from standard input.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// FRAME is the number of seconds each Engine.Step advances. The wait command divides by
        /// it, so "wait 1" runs Math.Round(1 / 0.02) = 50 frames.
        /// </summary>
        public const float FRAME = 0.02f;
        /// <summary>
        /// These layer numbers are given to objects through Circle. Start sets which layer pairs
        /// ignore each other, and Look reads DEAD to report a target as dead.
        /// </summary>
        public const int BULLET = 8;
        public const int SHELL = 9;
        public const int TARGET = 10;
        public const int CRATE = 11;
        public const int BOOM = 12;
        public const int DEAD = 13;

        public static void Main(string[] args)
        {
            Start(args);
            string line;
            // The loop body is empty because reading and the call to Do happen in the condition.
            // The && skips Do once ReadLine returns null at the end of input.
            while ((line = Console.ReadLine()) != null && Do(line))
            {
            }
        }

        /// <summary>
        /// Takes --screen WxH, --platform NAME and --prefs FILE, then loads Main.
        /// </summary>
        public static void Start(string[] args)
        {
            // Option finds the first argument equal to name and returns the one after it. If name
            // is absent or comes last, FirstOrDefault yields null and the default is used. For
            // example, "--screen 800x600" gives "800x600".
            string Option(string name, string otherwise) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? otherwise;
            // "1920x1080" split on 'x' gives width 1920 and height 1080. A value without 'x'
            // leaves size[1] out of range, and int.Parse throws on anything that isn't a number.
            string[] size = Option("--screen", "1920x1080").Split('x');
            Screen.width = int.Parse(size[0]);
            Screen.height = int.Parse(size[1]);
            // Enum.Parse matches case-sensitively and throws for a name that RuntimePlatform
            // doesn't have.
            Application.platform = Enum.Parse<RuntimePlatform>(Option("--platform", "Android"));
            PlayerPrefs.UseFile(Option("--prefs", "prefs.txt"));
            // The shell layer ignores all 32 layers except TARGET, including its own layer, so
            // shells only ever touch targets.
            for (int layer = 0; layer < 32; layer++)
            {
                Physics2D.IgnoreLayerCollision(SHELL, layer, layer != TARGET);
            }
            // Bullets pass through targets and dead bodies alike; contact with targets comes only
            // through the Shell child set up above.
            Physics2D.IgnoreLayerCollision(BULLET, TARGET, true);
            Physics2D.IgnoreLayerCollision(BULLET, DEAD, true);
            // Each scene name maps to a builder callback, and Level and LevelW share BuildLevel.
            Engine.AddScene("Main", BuildMain);
            Engine.AddScene("Select", BuildSelect);
            Engine.AddScene("Level", BuildLevel);
            Engine.AddScene("LevelW", BuildLevel);
            Engine.AddScene("Credits", () => Button(null, "Back", "toTheMain", "Cancel"));
            // The scene names "1" through "25" all build the same BuildContent layout.
            for (int level = 1; level <= 25; level++)
            {
                Engine.AddScene(level.ToString(), BuildContent);
            }
            // The five frames after loading give the freshly built Main scene its first updates
            // before any command is read.
            Application.LoadLevel("Main");
            Frames(5);
        }

        /// <summary>
        /// Carries out one command and runs a few frames; false once the game or the player quits.
        /// </summary>
        public static bool Do(string line)
        {
            // Splitting drops empty entries and then appends an empty string, so words[1] exists
            // even for a one-word command. For example, "click" alone gives words[1] == "". A
            // blank line leaves words[0] as "" and does nothing.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append(string.Empty).ToArray();
            // Parsing uses the invariant culture, so "1.5" works in any locale. A missing argument
            // is the appended "" and makes float.Parse throw.
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "":
                    return true;
                case "click":
                    // A tk2dUIItem matches by its object name or by the text of the first active
                    // text mesh inside it. The first match in FindObjectsOfType order wins.
                    tk2dUIItem item = Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.name == words[1] || Label(i.transform) == words[1]);
                    // Because && binds tighter than ||, an item with a disabled collider counts as
                    // locked and is not clicked, while an item with no collider can still be
                    // clicked.
                    if (item == null || item.collider != null && !item.collider.enabled)
                    {
                        Console.WriteLine("nothing to click: " + words[1]);
                        return true;
                    }
                    item.Click();
                    break;
                case "tap":
                    GameObject tapped = GameObject.Find(words[1]);
                    if (tapped == null)
                    {
                        Console.WriteLine("nothing to tap: " + words[1]);
                        return true;
                    }
                    tapped.SendMessage("OnMouseDown");
                    break;
                case "shoot":
                    Shoot(Number(1), Number(2));
                    break;
                case "key":
                    // The Back buttons built below carry the key name Cancel, which this command
                    // can add to Input.buttonsDown.
                    Input.buttonsDown.Add(words[1]);
                    break;
                case "wait":
                    // wait returns at once, without the five trailing frames or the quit check.
                    // For example, 0.5 seconds gives Math.Round(25) = 25 frames.
                    Frames((int)Math.Round(Number(1) / FRAME));
                    return true;
                case "look":
                    Look();
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: click NAME, tap NAME, shoot X Y, key NAME, wait SECONDS, look, quit");
                    return true;
            }
            // Every acting command is followed by five frames (0.1 seconds) so its effects play
            // out. The result turns false once the engine reports it is quitting.
            Frames(5);
            return !Engine.Quitting;
        }

        public static void Frames(int count)
        {
            // A count of zero or less runs no frames.
            for (int i = 0; i < count; i++)
            {
                Engine.Step(FRAME);
            }
        }

        /// <summary>
        /// Presses the pointer at the world point, holds it and lets go.
        /// </summary>
        private static void Shoot(float x, float y)
        {
            // Among the builders here, only BuildLevel makes the object named "Main Camera", so
            // shooting works only in level scenes.
            GameObject cam = GameObject.Find("Main Camera");
            if (cam == null)
            {
                Console.WriteLine("nothing to shoot at here");
                return;
            }
            // unit is world units per pixel. With orthographicSize 5 and a height of 1080, unit =
            // 10 / 1080 ≈ 0.00926.
            float unit = 2 * cam.GetComponent<Camera>().orthographicSize / Screen.height;
            Vector3 at = cam.transform.position;
            // This inverts Camera.ScreenToWorldPoint. With the camera at 0 on a 1920-wide screen,
            // world x = 0 gives pixel 960 and x = 1 gives 960 + 108 = 1068.
            Input.mousePosition = new Vector3((x - at.x) / unit + Screen.width / 2f, (y - at.y) / unit + Screen.height / 2f, 0);
            // The pointer stays held for three frames and is then released, so the game's scripts
            // see both a press and a release.
            Input.mouseHeld = true;
            Frames(3);
            Input.mouseHeld = false;
        }

        /// <summary>
        /// Prints the scene and what a player would see.
        /// </summary>
        private static void Look()
        {
            // The level number is shown only when the scene name starts with "Level". Sound counts
            // as on while the listener volume is above zero.
            Console.WriteLine("scene " + Engine.SceneName + (Engine.SceneName.StartsWith("Level") ? ", level " + Globals.lvToLoad : string.Empty)
                              + ", sound " + (AudioListener.volume > 0 ? "on" : "off"));
            // Objects inside a button are skipped, because the button's own line already reports
            // their label, stars and toggle state.
            foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => !InButton(t.parent)))
            {
                tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
                // Stars come from the object itself or from the first active descendant that has a
                // StarsController.
                StarsController stars = t.GetComponent<StarsController>() ?? Inside<StarsController>(t);
                tk2dUIToggleControl toggle = t.GetComponent<tk2dUIToggleControl>();
                string label = Label(t);
                // The first matching kind wins: button, text, stars screen, target, tappable ad or
                // walkthrough, then the Lose screen. Anything else prints nothing. A button shows
                // "locked" when its collider is off, and text shows its alpha only when it is
                // below 1.
                string line = t.GetComponent<tk2dUIItem>() != null ? "button " + t.name + (label != null ? " \"" + label + "\"" : string.Empty)
                                  + (stars != null ? " stars " + Shown(stars) : string.Empty) + (toggle != null ? (toggle.IsOn ? " on" : " off") : string.Empty)
                                  + (t.collider.enabled ? string.Empty : " locked")
                    : text != null ? "text " + t.name + " \"" + text.text + "\"" + (text.color.a < 1 ? " alpha " + text.color.a.ToString("0.00") : string.Empty)
                    : t.GetComponent<StarsController>() != null ? "screen " + t.parent.name + ", stars " + Shown(stars)
                    : t.GetComponent<Body>() != null ? "target at " + t.position.x.ToString("0.0") + " " + t.position.y.ToString("0.0") + (t.gameObject.layer == DEAD ? " dead" : " alive")
                    : t.GetComponent<InHouseAd>() != null || t.GetComponent<Walkthrough>() != null ? "tap " + t.name
                    : t.name == "Lose(Clone)" ? "screen " + t.name : null;
                if (line != null)
                {
                    Console.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// InButton walks up through the parents and is true as soon as one has a tk2dUIItem. The
        /// walk ends false at a null parent above the root.
        /// </summary>
        private static bool InButton(Transform t) => t != null && (t.GetComponent<tk2dUIItem>() != null || InButton(t.parent));

        /// <summary>
        /// Inside searches depth-first through the children in order, skipping inactive subtrees.
        /// It returns the first component of type T it finds, or null.
        /// </summary>
        private static T Inside<T>(Transform t) where T : Component
        {
            foreach (Transform child in t)
            {
                T found = child.gameObject.activeInHierarchy ? child.GetComponent<T>() ?? Inside<T>(child) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Label is null when the button holds no active text mesh.
        /// </summary>
        private static string Label(Transform button) => Inside<tk2dTextMesh>(button)?.text;

        /// <summary>
        /// Shown counts the direct children that are themselves active. Stars gives each controller
        /// three children, so the count runs from 0 to 3.
        /// </summary>
        private static int Shown(StarsController stars) => stars.transform.Cast<Transform>().Count(star => star.gameObject.activeSelf);

        /// <summary>
        /// A null parent leaves the object at the root. Components are added in the order given.
        /// </summary>
        private static GameObject Make(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            Array.ForEach(components, component => go.AddComponent(component));
            return go;
        }

        /// <summary>
        /// x and y are local to parent. The object also gets the layer and a CircleCollider2D of
        /// the given radius.
        /// </summary>
        private static GameObject Circle(string name, Transform parent, float x, float y, float radius, int layer, params Type[] components)
        {
            GameObject go = Make(name, parent, components);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.layer = layer;
            go.AddComponent<CircleCollider2D>().radius = radius;
            return go;
        }

        /// <summary>
        /// The tk2dUIItem lets click and Look find the button, and the Collider is what Look and
        /// click check for locked. keyAction defaults to the empty string.
        /// </summary>
        private static GameObject Button(Transform parent, string name, string function, string key = "")
        {
            GUIButton button = Make(name, parent, typeof(GUIButton), typeof(tk2dUIItem), typeof(Collider)).GetComponent<GUIButton>();
            button.functionToCall = function;
            button.keyAction = key;
            return button.gameObject;
        }

        private static tk2dTextMesh Text(string name, Transform parent, string text = "")
        {
            tk2dTextMesh mesh = Make(name, parent, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            mesh.text = text;
            return mesh;
        }

        /// <summary>
        /// Sets a serialized field as a scene would, private or not.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            // The flags find public and non-public instance fields on the runtime type. A name
            // that matches no field makes GetField return null, so the call throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static Transform Stars(Transform parent)
        {
            // The star children are named "1", "2" and "3". The parent is returned so the call can
            // be chained.
            Array.ForEach(new[] { "1", "2", "3" }, star => Make(star, parent));
            return parent;
        }

        private static void BuildMain()
        {
            Make("Globals", null, typeof(Globals));
            AudioManager audio = Make("AudioManager", null, typeof(AudioManager)).GetComponent<AudioManager>();
            foreach (string source in new[] { "boom", "loop", "move", "yeah", "charge", "bonus", "explo", "fail", "winMusic" })
            {
                // Each sound gets its own child object holding an AudioSource, which is stored in
                // the AudioManager field of the same name.
                Set(audio, source, Make(source, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
            }
            Make("AdmobAdListener", null, typeof(AdmobAdListener), typeof(Persitent));
            PhoneTabletSwitch menus = Make("PhoneTabletSwitch", null, typeof(PhoneTabletSwitch)).GetComponent<PhoneTabletSwitch>();
            foreach (string menu in new[] { "phoneMenu", "tabletMenu" })
            {
                // The phone and tablet menus are built inactive with identical contents. They are
                // stored in PhoneTabletSwitch through its m_phoneMenu and m_tabletMenu fields.
                GameObject root = Make(menu, null);
                root.SetActive(false);
                Button(root.transform, "Play", "toTheMap");
                Button(root.transform, "Credits", "toCredits");
                Button(root.transform, "Quit", "toEndGame");
                Make("Sound", root.transform, typeof(GUICheckbox), typeof(tk2dUIItem), typeof(tk2dUIToggleControl), typeof(Collider))
                    .GetComponent<GUICheckbox>().functionToCall = "soundToggleClicked";
                Make("InHouseAd", root.transform, typeof(InHouseAd), typeof(SpriteRenderer), typeof(Collider));
                Set(menus, "m_" + menu, root);
            }
        }

        /// <summary>
        /// The grid template as LevelSelector reads it: frame, number, stars and a lock.
        /// </summary>
        private static void BuildSelect()
        {
            Transform grid = Make("Grid", null).transform;
            LevelSelector selector = Make("LevelSelector", grid, typeof(LevelSelector)).GetComponent<LevelSelector>();
            selector.xGap = 2;
            selector.yGap = 1.5f;
            selector.m_lockedLevelColor = new Color(0.5f, 0.5f, 0.5f, 1);
            // The template button lives in the scene and is handed to LevelSelector as butPref,
            // with gaps of 2 by 1.5.
            selector.butPref = Button(grid, "Level", "LoadLevel").transform;
            Transform frame = Make("Frame", selector.butPref, typeof(tk2dSlicedSprite)).transform;
            // The hierarchy runs from the Level button to Frame, to the Number text, to Stars with
            // three children. This way Label finds the number and Inside finds the stars.
            Stars(Make("Stars", Text("Number", frame).transform, typeof(StarsController)).transform);
            Make("Lock", selector.butPref, typeof(SpriteRenderer));
            Button(null, "Back", "toTheMain", "Cancel");
        }

        private static void BuildLevel()
        {
            // The camera sits at the origin at z = -10, so Shoot measures world points relative to
            // (0, 0).
            Make("Main Camera", null, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -10);
            UIBaseManager ui = Make("UI", null, typeof(UIBaseManager)).GetComponent<UIBaseManager>();
            Set(ui, "m_addPrefix", true);
            Set(ui, "m_level", Text("Level", ui.transform));
            Set(ui, "m_bullets", Text("Bullets", ui.transform));
            foreach (string screen in new[] { "Win", "Lose" })
            {
                GameObject root = Make(screen, null);
                root.SetActive(false);
                if (screen == "Win")
                {
                    Stars(Make("STARS", root.transform, typeof(StarsController)).transform);
                    Button(root.transform, "Next", "NextLevel");
                }
                Button(root.transform, "Retry", "ResetLevel");
                Button(root.transform, "Map", "toTheMap");
                // The field name comes from the screen name: "Win" gives m_winPrefab and "Lose"
                // gives m_losePrefab.
                Set(ui, "m_" + screen.ToLower() + "Prefab", root.transform);
            }
            GameObject bullet = Circle("Bullet", null, 0, 0, 0.15f, BULLET, typeof(Rigidbody2D), typeof(Bullet));
            bullet.tag = "Bullet";
            // With the stub Rigidbody2D, AddForce changes the velocity by force × 0.02 / 120, so a
            // heavy bullet needs a large force.
            bullet.rigidbody2D.mass = 120;
            // Shell is a larger trigger child on the SHELL layer, so under the rules set in Start
            // it overlaps only targets.
            Circle("Shell", bullet.transform, 0, 0, 0.3f, SHELL, typeof(BulletTrigger)).GetComponent<CircleCollider2D>().isTrigger = true;
            // The bullet template stays inactive and is only handed to BulletsManager. The Boom
            // template below is kept inactive in the same way for BodyManager.
            bullet.SetActive(false);
            Set(Make("BulletsManager", null, typeof(BulletsManager)).GetComponent<BulletsManager>(), "m_bulletPrefab", bullet.transform);
            GameObject boom = Circle("Boom", null, 0, 0, 0.5f, BOOM, typeof(Boom));
            boom.SetActive(false);
            BodyManager bodies = Make("BodyManager", null, typeof(BodyManager)).GetComponent<BodyManager>();
            Set(bodies, "m_deadBody", new Sprite());
            Set(bodies, "m_boomPrefab", boom.transform);
            TutorialManager tutorial = Make("Tutorial", null, typeof(TutorialManager)).GetComponent<TutorialManager>();
            Set(tutorial, "m_textMesh", Text("Instruction", tutorial.transform));
            GameObject tap = Text("TapHere", tutorial.transform, "Tap here").gameObject;
            // The "Tap here" text starts hidden and is handed to the tutorial as m_tapHere.
            tap.SetActive(false);
            Set(tutorial, "m_tapHere", tap);
            Make("Walkthrough", null, typeof(Walkthrough), typeof(Collider));
        }

        /// <summary>
        /// One layout for every level number: the player, three targets, a crate that eats bullets,
        /// an exploding crate beside two targets, and walls as large circles round the field.
        /// </summary>
        private static void BuildContent()
        {
            Transform field = Make("Field", null).transform;
            PlayerController player = Make("Player", field, typeof(PlayerController)).GetComponent<PlayerController>();
            // The player stands at (-7, -3) with 5 bullets, and its best score is reached at 2.
            player.transform.localPosition = new Vector3(-7, -3, 0);
            Set(player, "m_numberOfBullets", 5);
            Set(player, "m_bestBullets", 2);
            Transform arm = Make("Arm", player.transform).transform;
            arm.localPosition = new Vector3(0, 0.8f, 0);
            Set(player, "m_arm", arm);
            Set(player, "m_body", Circle("Body", player.transform, 0, 0, 0.5f, 0, typeof(Rigidbody2D)).rigidbody2D);
            Set(player, "m_head", Make("Head", player.transform, typeof(Rigidbody2D)).rigidbody2D);
            foreach (Vector2 at in new[] { new Vector2(1, 0.8f), new Vector2(6.5f, 3), new Vector2(5, 1.5f) })
            {
                // Each target is on the TARGET layer and tagged Body, with children Head, Blood,
                // Arm_0 and Arm_1.
                GameObject target = Circle("Obj", field, at.x, at.y, 0.5f, TARGET, typeof(Rigidbody2D), typeof(Body), typeof(AudioSource), typeof(SpriteRenderer));
                target.tag = "Body";
                Make("Head", target.transform, typeof(Rigidbody2D));
                Array.ForEach(new[] { "Blood", "Arm_0", "Arm_1" }, part => Make(part, target.transform));
            }
            foreach (string crate in new[] { "Crate", "Barrel" })
            {
                // The Crate stands at (0, 4) and the Barrel at (5, 3), beside the targets at (5,
                // 1.5) and (6.5, 3). Both destroy bullets, but only the Barrel is destroyed when
                // shot and has boom power.
                DynamicObject dynamic = Circle(crate, field, crate == "Crate" ? 0 : 5, crate == "Crate" ? 4 : 3, 0.5f, CRATE, typeof(Rigidbody2D),
                                               typeof(DynamicObject), typeof(AudioSource)).GetComponent<DynamicObject>();
                dynamic.gameObject.tag = "Dynamic";
                Set(dynamic, "m_destroyBullet", true);
                Set(dynamic, "m_destroyOnShot", crate == "Barrel");
                Set(dynamic, "m_boomPower", crate == "Barrel");
            }
            // The walls are circles of radius 100 centred 109 or 105 units out. Their inner edges
            // therefore sit 9 units left and right of the origin and 5 units above and below it.
            foreach (Vector2 at in new[] { new Vector2(-109, 0), new Vector2(109, 0), new Vector2(0, -105), new Vector2(0, 105) })
            {
                Circle("Wall", field, at.x, at.y, 100, 0);
            }
        }
    }
}
