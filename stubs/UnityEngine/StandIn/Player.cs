// Part of the Unity engine stand-in (no Unity API): the player's controls. Open a scene built by a
// registered callback, run frames, click, press or release on an object's path, press a key, list what
// is on screen, send the app to the background, quit, and reset the world between tests.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        /// <summary>Exceptions the game's code raised in messages, coroutines, events and clicks.</summary>
        public static IList<Exception> Errors
        {
            get { return World.errors; }
        }

        public static bool HasQuit
        {
            get { return World.quit; }
        }

        /// <summary>A scene is what its builder creates when it loads; an unregistered scene is empty.</summary>
        public static void RegisterScene(string name, Action build)
        {
            World.builders[name] = build;
        }

        public static void Open(string scene)
        {
            World.LoadScene(scene);
        }

        public static void Frame()
        {
            World.Frame();
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.step); i > 0 && !World.quit; i--)
            {
                World.Frame();
            }
        }

        public static void Key(KeyCode key)
        {
            World.pendingKeys.Add(key);
        }

        /// <summary>The app goes to the background (true) or comes back (false), as a phone sends it.</summary>
        public static void Pause(bool paused)
        {
            World.Broadcast("OnApplicationFocus", !paused);
            World.Broadcast("OnApplicationPause", paused);
        }

        public static void Quit()
        {
            World.Quit();
        }

        public static void Reset()
        {
            World.Reset();
        }

        static IEnumerable<GameObject> Shown(IEnumerable<Transform> siblings)
        {
            foreach (Transform t in siblings)
            {
                if (t.gameObject.activeSelf && !t.destroyed)
                {
                    yield return t.gameObject;
                }
            }
        }

        static IEnumerable<Transform> Roots()
        {
            foreach (GameObject root in World.roots.ToArray())
            {
                yield return root.transform;
            }
        }

        /// <summary>The active object at a path from its root; "name[n]" is the n-th active sibling of that name.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> siblings = Roots();
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                string name = part;
                int index = 0;
                int open = part.LastIndexOf('[');
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                {
                    name = part.Substring(0, open);
                }
                found = null;
                foreach (GameObject go in Shown(siblings))
                {
                    if (go.name == name && index-- == 0)
                    {
                        found = go;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                siblings = found.transform.children.ToArray();
            }
            return found;
        }

        static GameObject Target(string path)
        {
            World.RunStarts();
            GameObject go = Find(path);
            if (go == null || !Visible(go))
            {
                throw new ArgumentException("Nothing on screen at " + path);
            }
            return go;
        }

        static bool Visible(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if ((canvas != null && !canvas.enabled) || (group != null && group.alpha <= 0))
                {
                    return false;
                }
            }
            return true;
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    T handler = c as T;
                    Behaviour b = c as Behaviour;
                    if (handler != null && (b == null || b.enabled))
                    {
                        handled = true;
                        try
                        {
                            call(handler);
                        }
                        catch (Exception e)
                        {
                            World.Report(e);
                        }
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }

        public static void Click(string path)
        {
            GameObject go = Target(path);
            Selectable selectable = null;
            for (Transform t = go.transform; t != null && selectable == null; t = t.parent)
            {
                selectable = t.GetComponent<Selectable>();
            }
            if (EventSystem.current != null)
            {
                EventSystem.current.currentSelectedGameObject = selectable != null ? selectable.gameObject : go;
            }
            PointerEventData data = new PointerEventData();
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        public static void Down(string path)
        {
            Send<IPointerDownHandler>(Target(path), h => h.OnPointerDown(new PointerEventData()));
        }

        public static void Up(string path)
        {
            Send<IPointerUpHandler>(Target(path), h => h.OnPointerUp(new PointerEventData()));
        }

        /// <summary>Every active object that shows text, every clickable one, and the music playing.</summary>
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            ListAll(new List<GameObject>(Shown(Roots())), string.Empty, screen);
            foreach (Component c in World.components.ToArray())
            {
                AudioSource source = c as AudioSource;
                if (source != null && !source.destroyed && source.isPlaying && source.clip != null)
                {
                    screen.AppendLine("music: " + source.clip.name + " at " + source.time.ToString("F1") + "s");
                }
            }
            return screen.ToString();
        }

        static void List(GameObject go, string path, StringBuilder screen)
        {
            if (!Visible(go))
            {
                return;
            }
            StringBuilder line = new StringBuilder();
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            string shown = text != null && text.enabled ? text.text : mesh != null ? mesh.text : string.Empty;
            if (shown.Length > 0)
            {
                line.Append(" \"" + shown.Replace("\n", "\\n") + "\"");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.Usable)
            {
                line.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
            }
            else if (go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null)
            {
                Selectable selectable = go.GetComponent<Selectable>();
                line.Append(selectable == null || selectable.Usable ? " [click]" : " [disabled]");
            }
            if (line.Length > 0)
            {
                screen.AppendLine(path + line);
            }
            ListAll(new List<GameObject>(Shown(go.transform.children.ToArray())), path + "/", screen);
        }

        static void ListAll(List<GameObject> siblings, string prefix, StringBuilder screen)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (GameObject go in siblings)
            {
                int count;
                seen.TryGetValue(go.name, out count);
                seen[go.name] = count + 1;
                bool shared = siblings.FindAll(s => s.name == go.name).Count > 1;
                List(go, prefix + go.name + (shared ? "[" + count + "]" : string.Empty), screen);
            }
        }
    }
}
