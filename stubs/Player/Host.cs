// The host: plays the Unity player's part (Unity is not available here). It boots the stand-in engine,
// loads scene "game", steps frames and turns commands (wait, click, type, touch, release, open, scroll, ui, world)
// into input and text dumps of the screen and the 3D view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using BlackHole;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace BlackHole.Host
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        public static void Boot()
        {
            Engine.Reset();
            // Random is seeded with a fixed 1 here, so every boot replays the same sequence,
            // unlike the Unity player, which seeds it differently on each launch.
            UnityEngine.Random.InitState(1);
            Engine.SceneBuilder = SceneBuilder.Build;
            UnityEngine.SceneManagement.SceneManager.LoadScene("game");
            Engine.Step(FrameTime);
        }

        // positions before the last frame of the last wait: what moved in it
        private static Dictionary<Transform, Vector3> _lastFrame = new Dictionary<Transform, Vector3>();

        public static void Wait(float seconds)
        {
            // Frames advance in fixed 1/30 s steps with no real time passing, unlike a Unity
            // player's variable frame time. Seconds round to whole frames, so 0.1 s runs 3 frames
            // and 0.01 s runs none.
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
            {
                if (i == 1) _lastFrame = Engine.Objects().ToDictionary(go => go.transform, go => go.transform.position);
                Engine.Step(FrameTime);
            }
        }

        public static string Run(string line)
        {
            string[] args = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#")) return "";
            switch (args[0])
            {
                case "wait":
                    Wait(float.Parse(args[1], CultureInfo.InvariantCulture));
                    return "waited " + args[1] + " s";
                case "click": return Click(args[1], args.Length > 2 ? int.Parse(args[2]) : -1);
                case "type": return Type(args[1], args.Length > 2 ? args[2] : "");
                case "touch":
                    InputState.Press(new Vector2(Screen.width / 2f + float.Parse(args[1], CultureInfo.InvariantCulture),
                        Screen.height / 2f + float.Parse(args[2], CultureInfo.InvariantCulture)));
                    return "touching " + args[1] + " " + args[2];
                case "release":
                    InputState.Release();
                    return "released";
                case "open": return Open(args[1], args[2]);
                case "scroll": return Scroll(args[1], float.Parse(args[2], CultureInfo.InvariantCulture));
                case "ui": return Ui();
                case "world": return World();
                default: return "unknown command: " + args[0];
            }
        }

        /// <summary>The exceptions the game threw since the last call, one line each.</summary>
        public static string Errors()
        {
            var sb = new StringBuilder();
            foreach (Exception e in Engine.Errors)
            {
                sb.AppendLine("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
            }
            Engine.Errors.Clear();
            return sb.ToString();
        }

        /// <summary>The topmost active, interactable button named NAME (or PARENT/NAME) is clicked, or the N-th of them in screen order.</summary>
        public static string Click(string path, int index = -1)
        {
            string[] parts = path.Split('/');
            string name = parts[parts.Length - 1];
            Button[] buttons = Engine.Objects()
                .Where(go => go.name == name && go.activeInHierarchy && (parts.Length == 1 || HasAncestor(go.transform, parts[0])))
                .Select(go => go.GetComponent<Button>())
                .Where(b => b != null && b.enabled && b.interactable).ToArray();
            // The listener is invoked directly rather than through the event system's pointer
            // raycast, as in Unity, so a button covered by another graphic is still clicked here.
            Button button = index < 0 ? buttons.LastOrDefault() : buttons.ElementAtOrDefault(index);
            if (button == null) return "no button " + path;
            try { button.onClick.Invoke(); } catch (Exception e) { Engine.Errors.Add(e); } // Unity's event system logs a listener's exception
            return "clicked " + path;
        }

        public static string Type(string name, string text)
        {
            InputField field = Engine.Objects().Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
            if (field == null) return "no input field " + name;
            field.text = text;
            return "typed " + text + " in " + name;
        }

        /// <summary>Opens the view at PATH as its caller would: a panel is shown, a plain view is placed under the window layer;
        /// then METHOD, if given, is called with the text arguments in its parameters' types.</summary>
        public static string Open(string typeName, string pathAndCall)
        {
            string[] words = pathAndCall.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Type type = typeof(UiMenuPanel).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(MonoBehaviour).IsAssignableFrom(t));
            if (type == null) return "no view type " + typeName;
            Component view;
            if (typeof(UiPanel).IsAssignableFrom(type))
            {
                var panel = (UiPanel)typeof(UiPanel).GetMethod("NewChildPanel").MakeGenericMethod(type)
                    .Invoke(PanelRoot.WinPanel, new object[] { words[0], SoulEngine.LoadType.Resources });
                panel.Show();
                view = panel;
            }
            else view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(words[0]), PanelRoot.WinPanel.transform).GetComponent(type);
            if (words.Length == 1) return "opened " + typeName;
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length >= words.Length - 2
                && m.GetParameters().Skip(words.Length - 2).All(p => p.IsOptional));
            if (method == null) return "no method " + words[1] + " taking " + (words.Length - 2) + " arguments";
            object[] values = method.GetParameters()
                .Select((p, i) => i + 2 < words.Length ? Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
            try { method.Invoke(view, values); } catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException); }
            return "opened " + typeName + " and called " + words[1];
        }

        /// <summary>The player swipes the scroll view NAME to POSITION (0 bottom .. 1 top).</summary>
        public static string Scroll(string name, float position)
        {
            ScrollRect scroll = Engine.Objects().Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<ScrollRect>()).FirstOrDefault(s => s != null);
            if (scroll == null) return "no scroll view " + name;
            var pointer = new UnityEngine.EventSystems.PointerEventData();
            foreach (var drag in scroll.GetComponents<UnityEngine.EventSystems.IDragHandler>()) drag.OnDrag(pointer);
            Wait(FrameTime);
            scroll.verticalNormalizedPosition = position;
            Wait(FrameTime);
            foreach (var up in scroll.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) up.OnPointerUp(pointer);
            return "scrolled " + name + " to " + position.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The screen as text: active panels, their labels, buttons and part-filled bars, indented by hierarchy.</summary>
        public static string Ui()
        {
            var sb = new StringBuilder();
            foreach (Transform layer in SoulEngine.UiRoot.uiRoot.UiCanvas.transform)
            {
                DumpUi(layer, 0, sb);
            }
            return sb.ToString().TrimEnd();
        }

        private static void DumpUi(Transform tr, int depth, StringBuilder sb)
        {
            if (!tr.gameObject.activeInHierarchy) return;
            string line = null;
            Text text = tr.GetComponent<Text>();
            Button button = tr.GetComponent<Button>();
            if (tr.GetComponent<UiPanel>() != null) line = "<" + tr.name + ">";
            else if (button != null) line = "[" + tr.name + "]" + (button.interactable ? "" : " (disabled)");
            else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) line = tr.name + ": " + text.text.Replace("\n", " | ");
            else if (tr.GetComponent<Image>() is Image bar && bar.fillAmount < 1) line = string.Format(CultureInfo.InvariantCulture, "{0}: {1:0.#}% filled", tr.name, bar.fillAmount * 100);
            if (line != null)
            {
                sb.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            foreach (Transform child in tr)
            {
                DumpUi(child, depth, sb);
            }
        }

        /// <summary>The 3D view as text: the scene, each hole, the buildings left and what moves.</summary>
        public static string World()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (BasePlayer hole in PlayerPool.GetPlayers())
            {
                Vector3 p = hole.transform.position;
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "hole {0} \"{1}\" level {2} radius {3} score {4} speed {8:0.#} at {5:0.0},{6:0.0} skin {9}{7}",
                    hole.name, hole.PlayerName, hole.HoleLevel, hole.HoleRadius, hole.Score, p.x, p.z, hole.IsDead ? " dead" : "", hole.MoveSpeed, hole.Skin.SkinId));
            }
            foreach (HoleSkin shown in Engine.Objects().Select(go => go.GetComponent<HoleSkin>()).Where(h => h != null && h.gameObject.activeInHierarchy && h.GetComponent<BasePlayer>() == null))
            {
                sb.AppendLine("display hole skin " + shown.SkinId);
            }
            var buildings = Engine.Objects().Select(go => go.GetComponent<BaseBuilding>()).Where(b => b != null).ToList();
            sb.AppendLine("buildings " + buildings.Count(b => b.gameObject.activeInHierarchy) + " of " + buildings.Count + " left, score sum " + BuildingPool.Sum);
            foreach (GameObject go in Engine.Objects())
            {
                string kind = go.GetComponent<CarActor>() ? "car" : go.GetComponent<PersonActor>() ? "person" : go.GetComponent<DinosaurTrigger>() ? "dinosaur" : go.GetComponent<ShipTrigger>() ? "ship" : null;
                if (kind == null) continue;
                Vector3 p = go.transform.position;
                string state = !go.activeInHierarchy ? "gone" : _lastFrame.TryGetValue(go.transform, out Vector3 last) && last != p ? "moving" : "stopped";
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0.0},{3:0.0} {4}", kind, go.name, p.x, p.z, state));
            }
            FollowCamera camera = SceneMgr.Instance.FollowCamera;
            Vector3 c = camera.transform.position;
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "camera at {0:0.0},{1:0.0},{2:0.0}{3}, trail dots {4}, arrows {5}", c.x, c.y, c.z, camera.IsGrey ? " grey" : "",
                Engine.Objects().Count(go => go.activeInHierarchy && go.GetComponentInParent<AnimTrailPlayer>() != null && go.GetComponent<Image>() != null),
                Engine.Objects().Count(go => go.activeInHierarchy && go.name == "Arrow(Clone)")));
            return sb.ToString().TrimEnd();
        }

        private static bool HasAncestor(Transform tr, string name)
        {
            for (Transform p = tr.parent; p != null; p = p.parent)
            {
                if (p.name == name) return true;
            }
            return false;
        }
    }
}
