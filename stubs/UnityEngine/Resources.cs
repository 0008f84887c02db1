// Stand-in for UnityEngine's Resources, its assets (TextAsset, placeholder art) and prefabs, read from plain view files (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// Unity returns null when no asset is found at the path. Here a prefab view file or a
        /// .txt, .csv, .json or .bytes file is read from Engine.ResourcesRoot. Any other type
        /// (textures, sprites, clips, atlases) always comes back as a cached blank placeholder
        /// named after the last part of the path, so loading art never gives null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            string file = Path.Combine(Engine.ResourcesRoot, path);
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = (GameObject)Cached(path, typeof(GameObject), () => File.Exists(file + ".prefab") ? View.Load(file + ".prefab") : null);
                if (go != null || t != typeof(Object)) return go != null && typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : go;
            }
            if (t == typeof(Object) || t == typeof(TextAsset))
                return Cached(path, typeof(TextAsset), () =>
                {
                    string found = new[] { ".txt", ".csv", ".json", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
                    return found == null ? null : new TextAsset(File.ReadAllBytes(found)) { name = Path.GetFileName(path) };
                });
            Type art = t == typeof(Texture) ? typeof(Texture2D) : t;
            return Cached(path, art, () => Placeholder(art, Path.GetFileName(path)));
        }

        internal static Object Cached(string path, Type kind, Func<Object> make)
        {
            if (!cache.TryGetValue((path, kind), out Object o) || o is object && !o) cache[(path, kind)] = o = make();
            return o;
        }

        internal static Object Placeholder(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes => m_Bytes;
        public string text => m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF
            ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3) : Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        /// <summary>
        /// Unity reports a texture's real size. Every texture here, placeholders included, reports
        /// 100 by 100.
        /// </summary>
        public virtual int width => 100;
        public virtual int height => 100;
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        /// <summary>
        /// In Unity a sprite's texture and rect come from its source art. Here each sprite owns a
        /// new blank Texture2D, so rect is always 0, 0, 100, 100.
        /// </summary>
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public Texture2D texture { get; } = new Texture2D();
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity's Shader.Find returns null for a name it cannot find. Here any name yields a
        /// cached placeholder shader, so the lookup never fails.
        /// </summary>
        public static Shader Find(string name) => (Shader)Resources.Cached(name, typeof(Shader), () => Resources.Placeholder(typeof(Shader), name));
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [field: SerializeField] public Color color { get; set; } = Color.white;
        Material() { }
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            Engine.CopyFields(source, this, o => o);
            name = source.name;
        }
        public Shader shader { get => m_Shader ?? (m_Shader = Shader.Find("Standard")); set => m_Shader = value; }
    }

    // Views: one GameObject a line, two spaces of indent a level; see DESIGN.md "Views"
    internal static class View
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            Engine.loadingAsset++;
            try
            {
                return Parse(File.ReadAllLines(file), file);
            }
            finally
            {
                Engine.loadingAsset--;
            }
        }

        static GameObject Parse(string[] lines, string file)
        {
            var stack = new List<GameObject>();
            var settings = new List<(Component c, string member, string value, int line)>();
            GameObject root = null;
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd(), body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int depth = (line.Length - body.Length) / 2;
                if (depth > stack.Count || depth == 0 && root != null) throw Error(file, n, "bad indent");
                List<string> tokens = Split(body, ' ');
                var go = new GameObject(Unquote(tokens[0]));
                if (depth == 0) root = go;
                else go.transform.SetParent(stack[depth - 1].transform, false);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (string token in tokens.Skip(1))
                {
                    int colon = token.IndexOf(':'), eq = token.IndexOf('=');
                    if (colon > 0 && (eq < 0 || colon < eq))
                    {
                        Type t = TypeOf(token.Substring(0, colon), file, n);
                        Component c = go.GetComponent(t) ?? go.AddComponent(t);
                        foreach (string pair in Split(token.Substring(colon + 1), ','))
                        {
                            int e = pair.IndexOf('=');
                            if (e <= 0) throw Error(file, n, "bad setting " + pair);
                            settings.Add((c, pair.Substring(0, e), pair.Substring(e + 1), n));
                        }
                    }
                    else if (eq > 0)
                    {
                        string key = token.Substring(0, eq), value = Unquote(token.Substring(eq + 1));
                        if (key == "active") go.SetActive(bool.Parse(value));
                        else if (key == "layer") go.layer = int.TryParse(value, out int l) ? l : LayerMask.NameToLayer(value);
                        else if (key == "tag") go.tag = value;
                        else throw Error(file, n, "unknown property " + key);
                    }
                    else go.AddComponent(TypeOf(token, file, n));
                }
            }
            if (root == null) throw Error(file, 0, "empty view");
            foreach ((Component c, string member, string value, int line) in settings)
            {
                try
                {
                    Assign(c, member, value, root);
                }
                catch (Exception e)
                {
                    throw Error(file, line, $"{c.GetType().Name}:{member}={value}: {e.Message}");
                }
            }
            return root;
        }

        static Exception Error(string file, int line, string message) => new InvalidDataException($"{file}:{line + 1}: {message}");

        static Type TypeOf(string name, string file, int line)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                .OrderBy(a => a == typeof(Object).Assembly ? 0 : a.GetName().Name == "SoulEngine" ? 1 : 2))
            {
                t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
                if (t != null) return types[name] = t;
            }
            throw Error(file, line, "unknown component type " + name);
        }

        static void Assign(Component c, string member, string raw, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                if (t.GetProperty(member, flags) is PropertyInfo p && p.CanWrite)
                {
                    p.SetValue(c, Value(raw, p.PropertyType, root));
                    return;
                }
                if (t.GetField(member, flags) is FieldInfo f)
                {
                    f.SetValue(c, Value(raw, f.FieldType, root));
                    return;
                }
            }
            throw new MissingMemberException(c.GetType().Name, member);
        }

        static object Value(string raw, Type t, GameObject root)
        {
            string s = Unquote(raw);
            if (t == typeof(string)) return s;
            bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || list)
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                object[] items = raw.Length == 0 ? new object[0] : Split(raw, ';').Select(x => Value(x, e, root)).ToArray();
                Array a = Array.CreateInstance(e, items.Length);
                Array.Copy(items, a, items.Length);
                return list ? Activator.CreateInstance(t, a) : a;
            }
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t) && !s.StartsWith("@")) return Resources.Load(s, t); // art: a blank placeholder named after its path
            float[] v = s.StartsWith("@") || s.StartsWith("#") ? null : s.Split('|').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (t == typeof(Vector4)) return new Vector4(v[0], v[1], v[2], v[3]);
            if (t == typeof(Quaternion)) return v.Length == 3 ? Quaternion.Euler(v[0], v[1], v[2]) : new Quaternion(v[0], v[1], v[2], v[3]);
            if (t == typeof(Color) || t == typeof(Color32))
            {
                Color c = v != null ? new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f)
                    : new Color(Hex(s, 1), Hex(s, 3), Hex(s, 5), s.Length > 7 ? Hex(s, 7) : 1f);
                return t == typeof(Color) ? c : (Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(t) && s.StartsWith("@"))
            {
                string path = s.Substring(1);
                GameObject go = (path.Contains('/') ? root.transform.Find(path)?.gameObject : root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == path)?.gameObject)
                    ?? throw new KeyNotFoundException("no object " + path);
                return t == typeof(GameObject) || t == typeof(Object) ? go : go.GetComponent(t) ?? throw new KeyNotFoundException($"no {t.Name} on {path}");
            }
            throw new FormatException("cannot read a " + t.Name);
        }

        static float Hex(string s, int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;

        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        static List<string> Split(string s, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in s)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == separator && !quoted)
                {
                    if (current.Length > 0 || separator != ' ') parts.Add(current.ToString());
                    current.Clear();
                }
                else current.Append(ch);
            }
            if (current.Length > 0 || separator != ' ') parts.Add(current.ToString());
            return parts;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}
