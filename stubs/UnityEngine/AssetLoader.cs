// Stand-in for Unity's asset deserializer: prefab and scene files are JSON that maps onto objects,
// components and their public (or [SerializeField]) fields by reflection.
//   object:     { "name", "active", "layer" (number or name), "tag", "position", "rotation" (euler),
//                 "scale", "components": [ { "type": "TypeName", "field": value, ... } ], "children": [ ... ] }
//   references: "Child/Grandchild" (a path from the file's root; "." is the root; scenes start at a
//               root's name), optionally ":TypeName" to pick a component; "res:Path" loads a resource.
//   values:     numbers, strings, bools, enums by name, vectors and colours as arrays, lists as arrays,
//               [Serializable] classes as objects; a Sprite inline as { "name": "...", "size": [w, h] }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>A script or engine type by its name (or full name), from every loaded assembly.</summary>
        public static Type FindType(string name)
        {
            Type found;
            if (_types.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
                    ?? types.FirstOrDefault(t => t.Name == name);
                if (found != null) break;
            }
            _types[name] = found;
            return found;
        }

        private class Pending
        {
            public object target;
            public JsonElement json;
        }

        private class Context
        {
            public readonly List<GameObject> roots = new List<GameObject>();
            public readonly List<Pending> fields = new List<Pending>();
            public bool scene;
            public string file;
        }

        public static GameObject LoadPrefab(string file, string name)
        {
            Context ctx = new Context { file = file };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                GameObject root = Build(doc.RootElement, null, ctx, true);
                root.name = name;
                ctx.roots.Add(root);
                AssignFields(ctx);
                return root;
            }
        }

        public static void LoadScene(string file)
        {
            Context ctx = new Context { scene = true, file = file };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                // Built as templates first, so that nothing wakes before every field is set.
                foreach (JsonElement o in doc.RootElement.GetProperty("objects").EnumerateArray()) ctx.roots.Add(Build(o, null, ctx, true));
                AssignFields(ctx);
            }
            foreach (GameObject root in ctx.roots)
            {
                foreach (GameObject g in GameObject.Descendants(root, true))
                {
                    g._isTemplate = false;
                    Engine.Register(g);
                }
            }
            foreach (GameObject root in ctx.roots)
            {
                if (root.activeInHierarchy) Engine.Activate(root);
            }
        }

        private static GameObject Build(JsonElement json, Transform parent, Context ctx, bool template)
        {
            GameObject go = new GameObject(Str(json, "name") ?? "GameObject", template);
            if (parent != null)
            {
                go.transform._parent = parent;
                parent._children.Add(go.transform);
            }
            JsonElement v;
            if (json.TryGetProperty("active", out v)) go._activeSelf = v.GetBoolean();
            if (json.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (json.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
            if (json.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), ctx);
            if (json.TryGetProperty("rotation", out v)) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), ctx));
            if (json.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), ctx);
            if (json.TryGetProperty("components", out v))
            {
                List<Component> listed = new List<Component>();
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = Str(c, "type");
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError(ctx.file + ": unknown component type " + typeName);
                        continue;
                    }
                    // An existing one (the Transform, a required component) unless an earlier entry took it: two entries of a type are two components.
                    Component comp = go.GetComponents<Component>().FirstOrDefault(k => k.GetType() == type && !listed.Contains(k)) ?? go.AddComponent(type);
                    listed.Add(comp);
                    ctx.fields.Add(new Pending { target = comp, json = c });
                }
            }
            if (json.TryGetProperty("children", out v))
            {
                foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform, ctx, template);
            }
            return go;
        }

        private static string Str(JsonElement json, string name)
        {
            JsonElement v;
            return json.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        private static void AssignFields(Context ctx)
        {
            foreach (Pending p in ctx.fields) SetMembers(p.target, p.json, ctx);
        }

        private static void SetMembers(object target, JsonElement json, Context ctx)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            foreach (JsonProperty prop in json.EnumerateObject())
            {
                if (prop.Name == "type" && target is Component) continue;
                // Matches any field of that name, private and unmarked ones included, while Unity
                // fills only public or [SerializeField] fields.
                FieldInfo f = null;
                for (Type t = target.GetType(); t != null && f == null; t = t.BaseType)
                {
                    f = t.GetField(prop.Name, flags | BindingFlags.DeclaredOnly);
                }
                try
                {
                    if (f != null)
                    {
                        f.SetValue(target, Convert(prop.Value, f.FieldType, ctx));
                        continue;
                    }
                    // Unity never deserializes properties, but here a writable property is set
                    // when no field matches.
                    PropertyInfo p = target.GetType().GetProperty(prop.Name, flags);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(target, Convert(prop.Value, p.PropertyType, ctx));
                        continue;
                    }
                    Debug.LogError(ctx.file + ": " + target.GetType().Name + " has no field " + prop.Name);
                }
                catch (Exception e)
                {
                    Debug.LogError(ctx.file + ": " + target.GetType().Name + "." + prop.Name + ": " + e.Message);
                }
            }
        }

        private static float F(JsonElement e, int i) { return e.GetArrayLength() > i ? e[i].GetSingle() : 0f; }

        private static object Convert(JsonElement v, Type type, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(long)) return v.GetInt64();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(double)) return v.GetDouble();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (type == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Vector4)) return new Vector4(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (type == typeof(Quaternion)) return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
            if (type == typeof(Sprite) && v.ValueKind == JsonValueKind.Object)
            {
                Sprite s = new Sprite { name = Str(v, "name") ?? "" };
                JsonElement size;
                if (v.TryGetProperty("size", out size)) s.size = new Vector2(F(size, 0), F(size, 1));
                return s;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v.GetString(), type, ctx);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], element, ctx), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], ctx));
                return list;
            }
            object instance = Activator.CreateInstance(type, true);
            Serialization.FillEmptyFields(instance);
            SetMembers(instance, v, ctx);
            return instance;
        }

        private static Object Reference(string path, Type type, Context ctx)
        {
            if (path.StartsWith("res:")) return Resources.Load(path.Substring(4), type == typeof(Object) ? typeof(Object) : type);
            string typeName = null;
            int colon = path.IndexOf(':');
            if (colon >= 0)
            {
                typeName = path.Substring(colon + 1);
                path = path.Substring(0, colon);
            }
            GameObject go = Resolve(path, ctx);
            if (go == null)
            {
                Debug.LogError(ctx.file + ": no object at " + path);
                return null;
            }
            if (typeName != null) return go.GetComponent(FindType(typeName));
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type);
        }

        private static GameObject Resolve(string path, Context ctx)
        {
            if (!ctx.scene)
            {
                GameObject root = ctx.roots.Count > 0 ? ctx.roots[0] : null;
                if (path == "." || path == "") return root;
                return root?.transform.Find(path)?.gameObject;
            }
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in ctx.roots.Where(r => r.name == parts[0]))
            {
                if (parts.Length == 1) return root;
                Transform t = root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }
}
