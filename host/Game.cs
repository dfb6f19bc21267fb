using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    // Unity's part while the game runs: 60 frames a game second, and the player's typed commands turned
    // into touches, keys, button presses, physics contacts and app pauses. README lists the commands.
    public class Game
    {
        public const float FrameTime = 1f / 60f;
        private static readonly Vector2 ScreenCenter = new Vector2(540, 960);
        private readonly List<Collider2D> contacts = new List<Collider2D>();
        private bool paused;

        // The game's static fields as they are before it runs: their first values, and no objects yet.
        private static readonly Dictionary<FieldInfo, object> firstStatics = typeof(GameManager).Assembly.GetTypes()
            .Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.FieldType.IsValueType || f.FieldType == typeof(string) ? f.GetValue(null) : null);

        public Game()
        {
            Scenes.Register();
        }

        // A fresh start, as a new process: the game's static fields back to their first values (as Unity's
        // domain reload does), then the splash scene.
        public void Start()
        {
            Runtime.Reset();
            foreach (KeyValuePair<FieldInfo, object> first in firstStatics) first.Key.SetValue(null, first.Value);
            paused = false;
            contacts.Clear();
            Runtime.LoadScene("Splash");
        }

        public bool Run(string line)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            Runtime.Out.WriteLine("> " + string.Join(" ", w));
            try
            {
                switch (w[0])
                {
                    case "wait": Wait(Number(w[1])); break;
                    case "tap": Touch(TouchPhase.Began, ScreenCenter, 1); Touch(TouchPhase.Ended, ScreenCenter, 1); break;
                    case "hold": Touch(TouchPhase.Began, ScreenCenter, 1); Touch(TouchPhase.Stationary, ScreenCenter, (int)(Number(w[1]) / FrameTime)); Touch(TouchPhase.Ended, ScreenCenter, 1); break;
                    case "swipe": Swipe(w[1] == "left" ? -1 : 1); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Frames(1); break;
                    case "click": if (w.Length > 2) Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); else Press(Find(w[1])); Frames(1); break;
                    case "hit": Hit(w[1]); break;
                    case "collide": Collider2D first = Tagged(w[1]); Contact("OnCollisionEnter2D", first, Tagged(w[2], first.transform.position)); Frames(1); break;
                    case "enter": Enter(Tagged(w[1])); break;
                    case "stay": Contact("OnTriggerStay2D", Ball(), Tagged(w[1])); Frames(1); break;
                    case "exit": Exit(w[1]); break;
                    case "pass": Pass(w.Length > 1 && w[1] == "rim"); break;
                    case "drag": Drag(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4]))); break;
                    case "pause": paused = true; Runtime.Pause(true); break;
                    case "resume": paused = false; Runtime.Pause(false); break;
                    case "show": Runtime.Out.Write(Screen()); break;
                    case "scene": Runtime.LoadScene(w[1]); break;
                    case "inspect": Runtime.Out.Write(Inspect(w[1])); break;
                    case "set": SetField(w[1], w[2], string.Join(" ", w.Skip(3))); break;
                    case "quit": return false;
                    default: throw new ArgumentException("unknown command '" + w[0] + "'");
                }
            }
            catch (Exception e)
            {
                Runtime.Print("host", e.Message);
            }
            return true;
        }

        private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !paused; i++)
            {
                GameObject ball = GameObject.FindWithTag("ball");
                contacts.RemoveAll(c => !c || !c.gameObject.activeInHierarchy || !ball);
                foreach (Collider2D c in contacts.ToList()) Contact("OnTriggerStay2D", Ball(), c);
                Runtime.Frame(FrameTime);
            }
        }

        // In the background no frame runs, but the world's clock goes on.
        private void Wait(float seconds)
        {
            if (paused)
            {
                Thread.Sleep((int)(seconds * 1000));
                Runtime.PassInBackground(seconds);
            }
            else
            {
                Frames((int)Math.Round(seconds / FrameTime));
            }
        }

        private void Touch(TouchPhase phase, Vector2 position, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Input.SetTouch(i == 0 ? phase : TouchPhase.Stationary, position);
                Frames(1);
            }
        }

        private void Swipe(int direction)
        {
            Touch(TouchPhase.Began, ScreenCenter, 1);
            Touch(TouchPhase.Moved, ScreenCenter + new Vector2(200 * direction, 0), 1);
            Touch(TouchPhase.Ended, ScreenCenter + new Vector2(400 * direction, 0), 1);
        }

        // What no button a player sees calls: the store's and the phone's messages, cheats, and the debug panel (MainPage's)
        // unless the build ticks it; a locked level button has no play button.
        private static readonly string[] NotButtons = { "buysuccess", "viewsuccess", "UnlockAll", "UnlockAllChars", "DebugAddCoins" };
        private static readonly string[] DebugPanel = { "OnDebugButton", "OnFieldChanged", "OnDebugUnlockAllLevels" };

        // A button press: the public method of a UI script on the object at path (or on the object that holds it),
        // with the button's argument; in the level-test scene, a design tool's method, as the editor calls it.
        // Only what is on screen can be pressed.
        private void Click(string path, string method, string arg)
        {
            GameObject go = Find(path);
            bool designTool = Runtime.ActiveScene.name == "LevelTest";
            if (NotButtons.Contains(method) || (go.transform.root.name != "UIManager" && !designTool)) throw new ArgumentException("no button calls " + method + " on " + path);
            foreach (MonoBehaviour mb in go.GetComponentsInParent<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) continue;
                if (!OnScreen(mb)) throw new ArgumentException(mb.name + " is not on screen");
                if (DebugPanel.Contains(method) && !(bool)Build.Get(mb, "activateDebug")) throw new ArgumentException("the debug panel is not in this build");
                if (mb is LevelSelectorBase level && level.locked && method == "OnPlay") throw new ArgumentException(mb.name + " is locked");
                object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
                try
                {
                    m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
            throw new ArgumentException("no button method " + method + (arg == null ? "()" : "(arg)") + " on " + path);
        }

        // A finger on a button (its listeners are called) or on a toggle (it switches on).
        private static void Press(GameObject go)
        {
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            if ((button == null || !button.interactable) && (toggle == null || !toggle.interactable)) throw new ArgumentException(go.name + " can't be pressed");
            try
            {
                if (button != null) button.onClick.Invoke();
                else toggle.isOn = true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // A page's own buttons are on screen while it shows, a popup's while it is open.
        private static bool OnScreen(MonoBehaviour script)
        {
            string part = script is AbstractMenuPage ? "container" : script is MenuPopup ? "background" : null;
            return part == null || ((GameObject)Build.Get(script, part)).activeInHierarchy;
        }

        private static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(List<string>)) return value.Split(',').Select(s => s.Trim()).ToList();
            if (type == typeof(List<int>)) return value.Split(',').Select(s => int.Parse(s.Trim())).ToList();
            if (type.IsPrimitive) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (type == typeof(LayerStruct)) return new LayerStruct { layers = (List<int>)Convert(value, typeof(List<int>)) };
            throw new ArgumentException("can't give a " + type.Name + " from the host");
        }

        private static Collider2D Ball()
        {
            return GameObject.FindGameObjectsWithTag("ball").Select(b => b.GetComponent<Collider2D>()).FirstOrDefault(c => c != null)
                ?? throw new ArgumentException("no ball in play");
        }

        // The collider with that tag nearest to the ball, or to a point; among the preferred ones first, if any.
        private static Collider2D Tagged(string tag)
        {
            return Tagged(tag, GameObject.FindWithTag("ball") != null ? Ball().transform.position : Vector3.zero);
        }

        private static Collider2D Tagged(string tag, Vector3 from, Func<Collider2D, bool> preferred = null)
        {
            return GameObject.FindGameObjectsWithTag(tag).Select(o => o.GetComponent<Collider2D>()).Where(c => c != null)
                .OrderBy(c => preferred != null && preferred(c) ? 0 : 1).ThenBy(c => (c.transform.position - from).sqrMagnitude).FirstOrDefault()
                ?? throw new ArgumentException("nothing tagged " + tag);
        }

        // The ball meets the nearest solid object with that tag that it moves towards: it bounces off it, as the
        // physics engine would resolve the contact, and both are told.
        private void Hit(string tag)
        {
            Collider2D ball = Ball();
            Rigidbody2D rb = ball.attachedRigidbody;
            Collider2D other = Tagged(tag, ball.transform.position, c => Towards(rb, c));
            if (Towards(rb, other))
            {
                rb.velocity = Upright(other) ? new Vector2(-rb.velocity.x, rb.velocity.y) : new Vector2(rb.velocity.x, -rb.velocity.y);
            }
            rb.position += rb.velocity * Time.fixedDeltaTime;
            Contact("OnCollisionEnter2D", ball, other);
            Frames(1);
        }

        // A tall collider (a wall) is met sideways, any other from above or below.
        private static bool Upright(Collider2D c)
        {
            BoxCollider2D box = c as BoxCollider2D;
            return box != null && box.size.y > box.size.x;
        }

        private static bool Towards(Rigidbody2D rb, Collider2D c)
        {
            Vector2 to = (Vector2)c.transform.position - rb.position;
            return Upright(c) ? rb.velocity.x * to.x > 0 : rb.velocity.y * to.y > 0;
        }

        // What the physics engine sends both bodies when they touch.
        private static void Contact(string message, Collider2D a, Collider2D b)
        {
            bool collision = message.StartsWith("OnCollision");
            a.gameObject.SendMessage(message, collision ? (object)new Collision2D(b) : b);
            if (b) b.gameObject.SendMessage(message, collision ? (object)new Collision2D(a) : a);
        }

        // The ball enters a trigger and stays inside it, frame after frame, until it exits.
        private void Enter(Collider2D trigger)
        {
            Contact("OnTriggerEnter2D", Ball(), trigger);
            contacts.Add(trigger);
            Frames(1);
        }

        private void Exit(string tag)
        {
            Collider2D trigger = contacts.FirstOrDefault(c => c.tag == tag) ?? Tagged(tag);
            contacts.Remove(trigger);
            Contact("OnTriggerExit2D", Ball(), trigger);
            Frames(1);
        }

        // The ball drops through the next basket on its way (first touching the rim when asked).
        private void Pass(bool rim)
        {
            Collider2D ball = Ball();
            float down = ball.GetComponent<Rigidbody2D>().gravityScale < 0 ? 1 : -1;
            BasketScript basket = UnityEngine.Object.FindObjectsOfType<BasketScript>()
                .Where(b => (b.transform.position.y - ball.transform.position.y) * down > 0)
                .OrderBy(b => Math.Abs(b.transform.position.y - ball.transform.position.y)).FirstOrDefault()
                ?? throw new ArgumentException("no basket on the ball's way");
            if (rim)
            {
                Contact("OnCollisionEnter2D", ball, basket.GetComponentInChildren<RimScript>().GetComponent<Collider2D>());
                Frames(1);
            }
            ball.transform.position = basket.transform.position;
            Contact("OnTriggerEnter2D", ball, basket.GetComponent<Collider2D>());
            Frames(1);
            ball.transform.position = basket.transform.position + Vector3.up * down * 0.5f;
            Contact("OnTriggerExit2D", ball, basket.GetComponent<Collider2D>());
            Frames(1);
        }

        // The mouse dragged with its button held from one world point to another.
        private void Drag(Vector2 from, Vector2 to)
        {
            Camera cam = Camera.main;
            for (int i = 0; i <= 10; i++)
            {
                Input.SetMouse(cam.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f)), true);
                Frames(1);
            }
            Input.SetMouse(cam.WorldToScreenPoint(to), false);
            Frames(1);
        }

        private static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

        // The screen: scene, page, open popups, the ball, the camera, every text and icon shown.
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene: " + Runtime.ActiveScene.name);
            if (UIManager.Instance)
            {
                sb.AppendLine("page: " + UIManager.Instance.currentPageIndex + " " + (UIManager.Instance.currentPage ? UIManager.Instance.currentPage.name : "-"));
                IEnumerable<string> popups = UnityEngine.Object.FindObjectsOfType<MenuPopup>().Where(p => ((GameObject)Build.Get(p, "background")).activeSelf).Select(p => p.name);
                sb.AppendLine("popups: " + string.Join(", ", popups));
            }
            GameObject ball = GameObject.FindWithTag("ball");
            if (ball) sb.AppendLine("ball: " + ball.name + " at " + ball.transform.position + (PlayerManager.isPlayerDead ? " dead" : " alive"));
            Camera cam = Camera.main;
            CameraFollow2D follow = cam ? cam.GetComponent<CameraFollow2D>() : null;
            if (follow) sb.AppendLine("camera: at " + cam.transform.position + (((GameObject)Build.Get(follow, "blur")).activeSelf ? " blurred" : ""));
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty))
            {
                sb.AppendLine("text " + Path(text.transform) + ": " + text.text);
            }
            GameObject ui = GameObject.Find("UIManager");
            if (ui)
            {
                IEnumerable<string> icons = ui.GetComponentsInChildren<Transform>().Where(t => t.childCount == 0 && !t.GetComponent<Text>()).Select(Path);
                sb.AppendLine("icons: " + string.Join(", ", icons));
            }
            return sb.ToString();
        }

        // The inspector: every field of the scripts on the object at path.
        private static string Inspect(string path)
        {
            GameObject go = Find(path);
            StringBuilder sb = new StringBuilder();
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) sb.AppendLine(mb.GetType().Name + "." + f.Name + " = " + Format(f.GetValue(mb)));
                    }
                }
            }
            return sb.ToString();
        }

        private static string Format(object value)
        {
            if (value == null) return "null";
            if (value is UnityEngine.Object uo) return uo ? uo.name : "null";
            if (value is string s) return "\"" + s + "\"";
            if (value is IEnumerable items) return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return "{" + string.Join(", ", t.GetFields().Select(f => f.Name + " = " + Format(f.GetValue(value)))) + "}";
        }

        // An inspector edit: the field of a script on the object at path.
        private static void SetField(string path, string field, string value)
        {
            foreach (MonoBehaviour mb in Find(path).GetComponents<MonoBehaviour>())
            {
                FieldInfo f = Build.FindField(mb.GetType(), field);
                if (f == null) continue;
                f.SetValue(mb, f.FieldType.IsArray ? ToArray(value, f.FieldType.GetElementType()) : Convert(value, f.FieldType));
                return;
            }
            throw new ArgumentException("no field " + field + " on " + path);
        }

        private static Array ToArray(string value, Type element)
        {
            string[] parts = value.Split(element == typeof(LayerStruct) ? ';' : ',', StringSplitOptions.RemoveEmptyEntries);
            Array array = Array.CreateInstance(element, parts.Length);
            for (int i = 0; i < parts.Length; i++) array.SetValue(Convert(parts[i].Trim(), element), i);
            return array;
        }

        // The active object at a path of names from a root; "#N" stands for the N-th child, as in a list.
        private static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            Transform t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(r => r.parent == null && r.name == parts[0]);
            foreach (string part in parts.Skip(1))
            {
                if (t == null) break;
                t = part.StartsWith("#") ? (int.Parse(part.Substring(1)) <= t.childCount ? t.GetChild(int.Parse(part.Substring(1)) - 1) : null)
                    : t.Find(part);
            }
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : throw new ArgumentException("nothing on screen at " + path);
        }
    }
}
