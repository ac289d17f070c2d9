// Stand-in for Unity's Resources, prefabs and Instantiate: views are JSON trees in the Resources folder beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>A view (path.json) gives a GameObject, a text file (path.txt) a TextAsset, anything else a blank placeholder.</summary>
        public static Object Load(string path, Type type)
        {
            bool any = type == typeof(Object);
            string file = Path.Combine(Folder, path);
            string key = any || type == typeof(GameObject) || type == typeof(TextAsset) ? path : type.Name + ":" + path;
            if (cache.TryGetValue(key, out var asset) && (any || type.IsInstanceOfType(asset)))
                return asset;
            // A .json file is read as a view and gives a GameObject, whereas Unity would load it
            // as a TextAsset. Text also comes only from .txt files here, while Unity reads other
            // text formats such as .bytes, .csv and .xml.
            if ((any || type == typeof(GameObject)) && File.Exists(file + ".json"))
                asset = ViewLoader.Load(file + ".json");
            else if ((any || type == typeof(TextAsset)) && File.Exists(file + ".txt"))
                asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
            else if (!any && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type))
                asset = (Object)Activator.CreateInstance(type, true);
            else
                return null;
            asset.name = Path.GetFileName(path);
            return cache[key] = asset;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // The asset loads at once and the request is done on return, whereas Unity's LoadAsync
            // finishes over later frames.
            return new ResourceRequest { asset = Load(path), isDone = true };
        }
    }

    /// <summary>Copies objects the way Instantiate does: serialized fields, with references inside the copied tree remapped.</summary>
    static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(root, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = root.name + "(Clone)";
            copy.transform.SetParentQuiet(parent);
            if (copy.activeInHierarchy)
                Engine.Propagate(copy, true, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Transform)Activator.CreateInstance(source.transform.GetType()), false)
            {
                active = source.active,
                tag = source.tag
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParentQuiet(copy.transform);
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && ((f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f))
                        yield return f;
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (Copy(f.GetValue(source), f.FieldType, map, out var value))
                    f.SetValue(target, value);
            }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value is Object o)
                result = map.TryGetValue(o, out var mapped) ? mapped : o;
            else if (value == null || value is string || type.IsValueType)
                return true;
            else if (value is IList list && (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var copies = new List<object>();
                foreach (var item in list)
                    copies.Add(Copy(item, element, map, out var c) ? c : item);
                result = NewList(type, element, copies);
            }
            else if (value.GetType().IsDefined(typeof(SerializableAttribute), false) || value is UnityEventBase)
            {
                result = New(value.GetType());
                CopyFields(value, result, map);
            }
            else
                return false;
            return true;
        }

        /// <summary>An array or a List&lt;T&gt; of the given type holding the items.</summary>
        internal static IList NewList(Type type, Type element, List<object> items)
        {
            var list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                if (type.IsArray)
                    list[i] = items[i];
                else
                    list.Add(items[i]);
            }
            return list;
        }

        internal static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    /// <summary>Builds a prefab from a view file (format in the README).</summary>
    static class ViewLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using (var document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                var root = Build(document.RootElement, null, pending);
                foreach (var pair in pending)
                {
                    foreach (var property in pair.Value.EnumerateObject())
                        SetMember(pair.Key, property.Name, property.Value, root);
                }
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var g = new GameObject(Text(e, "name") ?? "GameObject", new RectTransform(), true);
            g.transform.SetParentQuiet(parent);
            if (e.TryGetProperty("active", out var active))
                g.active = active.GetBoolean();
            g.tag = Text(e, "tag") ?? g.tag;
            var rect = (RectTransform)g.transform;
            if (e.TryGetProperty("position", out var position))
                rect.localPosition = (Vector3)Convert(position, typeof(Vector3), g);
            if (e.TryGetProperty("rotation", out var rotation))
                rect.localEulerAngles = (Vector3)Convert(rotation, typeof(Vector3), g);
            if (e.TryGetProperty("scale", out var scale))
                rect.localScale = (Vector3)Convert(scale, typeof(Vector3), g);
            if (e.TryGetProperty("size", out var size))
                rect.sizeDelta = (Vector2)Convert(size, typeof(Vector2), g);
            if (e.TryGetProperty("components", out var components))
            {
                foreach (var component in components.EnumerateObject())
                {
                    var added = (Component)Activator.CreateInstance(FindType(component.Name));
                    g.Attach(added);
                    pending.Add(new KeyValuePair<Component, JsonElement>(added, component.Value));
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray())
                    Build(child, g.transform, pending);
            }
            return g;
        }

        static string Text(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out var value) ? value.GetString() : null;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var type))
                return type;
            var candidates = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name))
                .OrderBy(t => t.FullName == name ? 0 : t.Namespace == null ? 1 : 2).ToList();
            if (candidates.Count == 0)
                throw new InvalidOperationException("Unknown component type in view: " + name);
            return types[name] = candidates[0];
        }

        static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var field = t.GetField(name, flags);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType, root));
                    return;
                }
                var property = t.GetProperty(name, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType, root));
                    return;
                }
            }
            throw new InvalidOperationException("No member " + name + " on " + target.GetType().Name);
        }

        static object Convert(JsonElement e, Type type, GameObject root)
        {
            if (type == typeof(string))
                return e.GetString();
            if (type == typeof(bool))
                return e.GetBoolean();
            if (type.IsEnum)
                return Enum.Parse(type, e.GetString());
            if (type.IsPrimitive)
                return System.Convert.ChangeType(e.GetDouble(), type);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                var f = e.EnumerateArray().Select(x => x.GetSingle()).Concat(new[] { 0f, 0f, 0f, 1f }).ToArray();
                return type == typeof(Vector2) ? new Vector2(f[0], f[1]) : type == typeof(Vector3) ? (object)new Vector3(f[0], f[1], f[2]) : new Color(f[0], f[1], f[2], f[3]);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var s = e.GetString();
                var g = s.StartsWith("res:") ? Resources.Load<GameObject>(s.Substring(4)) : Find(root, s);
                if (g == null)
                    throw new InvalidOperationException("No object " + s + " for a " + type.Name);
                return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Resources.Load(e.GetString(), type);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var unityEvent = (UnityEventBase)Activator.CreateInstance(type);
                foreach (var call in e.EnumerateArray())
                    unityEvent.AddPersistentCall(Call(call.GetString(), root));
                return unityEvent;
            }
            if (e.ValueKind == JsonValueKind.Array)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                return Cloner.NewList(type, element, e.EnumerateArray().Select(x => Convert(x, element, root)).ToList());
            }
            var instance = Cloner.New(type);
            foreach (var property in e.EnumerateObject())
                SetMember(instance, property.Name, property.Value, root);
            return instance;
        }

        /// <summary>"object/Component.Method" or "object/Component.Method:argument".</summary>
        static PersistentCall Call(string text, GameObject root)
        {
            int colon = text.IndexOf(':');
            string path = colon < 0 ? text : text.Substring(0, colon);
            int slash = path.LastIndexOf('/'), dot = path.LastIndexOf('.');
            var g = Find(root, path.Substring(0, slash));
            var target = g == null ? null : g.GetComponent(FindType(path.Substring(slash + 1, dot - slash - 1)));
            if (target == null)
                throw new InvalidOperationException("No target for the call " + text);
            return new PersistentCall { target = target, methodName = path.Substring(dot + 1), argument = colon < 0 ? null : text.Substring(colon + 1) };
        }

        static GameObject Find(GameObject root, string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var found = FindByName(root, parts[0]);
            if (found == null || parts.Length == 1)
                return found;
            var child = found.transform.Find(parts[1]);
            return child == null ? null : child.gameObject;
        }

        static GameObject FindByName(GameObject g, string name)
        {
            if (g.name == name)
                return g;
            foreach (Transform child in g.transform)
            {
                var found = FindByName(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
