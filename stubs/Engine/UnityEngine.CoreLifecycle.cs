// Stand-in for the Unity engine core (UnityEngine): the machinery behind GameObject and Component:
// the registry of live objects, the lifecycle messages (Awake, OnEnable, Start, OnDisable, OnDestroy
// found by reflection), destruction at the end of the frame, and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Finds and calls the engine's messages on scripts by name, public or private, inherited.
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        // A method with no parameter, or one whose single parameter takes the value.
        public static MethodInfo FindForValue(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            }
            return null;
        }

        public static void Send(object target, string name)
        {
            var method = Find(target.GetType(), name);
            if (method != null) Call(target, method, null);
        }

        // Like Unity, an exception thrown by a script is logged and does not stop the caller.
        public static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }

    internal static class Lifecycle
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<(Object obj, double time)> s_DelayedDestroy = new List<(Object, double)>();

        public static void Register(GameObject go) => GameObjects.Add(go);

        // ---- enable state ----

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object's activity and
        // its own enabled flag.
        public static void Refresh(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || c.m_Destroying || go.m_Destroying) return;
            bool active = go.activeInHierarchy;
            bool script = c is MonoBehaviour;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (script) Messages.Send(c, "Awake");
                if (c.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool wanted = active && (!(c is Behaviour b) || b.m_Enabled);
            if (wanted && !c.m_EnabledCalled)
            {
                c.m_EnabledCalled = true;
                if (script) Messages.Send(c, "OnEnable");
            }
            else if (!wanted && c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                if (script) Messages.Send(c, "OnDisable");
            }
            if (!active && script) CoroutineScheduler.StopAll((MonoBehaviour)c);
        }

        public static void RefreshHierarchy(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c.m_GameObject == go) Refresh(c);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == go.m_Transform) RefreshHierarchy(child.m_GameObject);
        }

        public static void Awaken(ScriptableObject so)
        {
            Messages.Send(so, "Awake");
            if (so.m_Destroyed) return;
            so.m_EnabledCalled = true;
            Messages.Send(so, "OnEnable");
        }

        /// <summary>
        /// Unlike Unity, which logs an error and gives null, nothing here refuses a second copy of
        /// a [DisallowMultipleComponent] type. An abstract type or one that is not a component also
        /// fails in Activator.CreateInstance or in the cast.
        /// </summary>
        public static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (required == null || go.GetComponent(required) != null) continue;
                    if (required == typeof(RectTransform)) MakeRectTransform(go);
                    else if (!typeof(Transform).IsAssignableFrom(required)) AddComponent(go, required);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerializedDefaults(c, 0);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Refresh(c);
            return c;
        }

        static void MakeRectTransform(GameObject go)
        {
            var old = go.m_Transform;
            var rt = new RectTransform
            {
                m_GameObject = go,
                m_Parent = old.m_Parent,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
            };
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            rt.m_Awoken = old.m_Awoken;
            rt.m_EnabledCalled = old.m_EnabledCalled;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // ---- finding ----

        public static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var go in GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- destruction ----

        public static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f) s_DelayedDestroy.Add((obj, Time.s_Time + delay));
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        // End of frame: the destroys asked for during the frame, and the delayed ones now due.
        public static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroy[i].time > Time.s_Time + 1e-6) continue;
                var obj = s_DelayedDestroy[i].obj;
                s_DelayedDestroy.RemoveAt(i);
                if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
            }
            for (int round = 0; s_PendingDestroy.Count > 0 && round < 100; round++)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
            GameObjects.RemoveAll(go => go.m_Destroyed);
        }

        public static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Destroying) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                // The component is removed even when another component on the object requires it
                // through [RequireComponent], whereas Unity logs an error and keeps it.
                case Component c:
                    c.m_Destroying = true;
                    EndComponent(c, true);
                    EndComponent(c, false);
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                case ScriptableObject so:
                    so.m_Destroying = true;
                    if (so.m_EnabledCalled)
                    {
                        so.m_EnabledCalled = false;
                        Messages.Send(so, "OnDisable");
                    }
                    Messages.Send(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var go in all) go.m_Destroying = true;
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray()) EndComponent(c, true);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray()) EndComponent(c, false);
            var t = root.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
            foreach (var go in all)
            {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, all);
        }

        // First pass: OnDisable and stop its coroutines; second pass: OnDestroy for awoken scripts.
        static void EndComponent(Component c, bool disablePass)
        {
            if (c.m_Destroyed) return;
            bool script = c is MonoBehaviour;
            if (disablePass)
            {
                if (script) CoroutineScheduler.StopAll((MonoBehaviour)c, true);
                if (!c.m_EnabledCalled) return;
                c.m_EnabledCalled = false;
                if (script) Messages.Send(c, "OnDisable");
            }
            else if (c.m_Awoken && script)
            {
                Messages.Send(c, "OnDestroy");
            }
        }

        public static void Reset()
        {
            for (int round = 0; round < 10; round++)
            {
                var roots = GameObjects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent == null);
                if (roots.Count == 0) break;
                foreach (var go in roots) DestroyNow(go);
                GameObjects.RemoveAll(go => go.m_Destroyed);
            }
            GameObjects.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original is GameObject g ? g : (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            var made = new List<GameObject>();
            var root = CloneTree(source, map, pairs, made);
            root.name = source.name + "(Clone)";

            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);

            var rt = root.m_Transform;
            var st = source.m_Transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (placed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
            }

            foreach (var go in made) go.m_Constructing = false;
            RefreshHierarchy(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> made)
        {
            var st = source.m_Transform;
            var go = new GameObject(source.name, st is RectTransform) { m_Constructing = true };
            made.Add(go);
            go.tag = source.tag;
            go.m_ActiveSelf = source.m_ActiveSelf;
            var t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt) ((RectTransform)t).m_SizeDelta = srt.m_SizeDelta;
            map[source] = go;
            map[st] = t;

            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)CreateInstance(c.GetType());
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.m_Children)
            {
                var childCopy = CloneTree(child.m_GameObject, map, pairs, made);
                childCopy.m_Transform.m_Parent = t;
                t.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            }
            else
            {
                copy = original.ShallowCopy();
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) Awaken(so);
            return copy;
        }

        static object CreateInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Unity's serializer never leaves a serialized field of the game's own types null: strings
        // become "", arrays and lists empty, and [Serializable] classes (also as array or list items)
        // an instance whose own fields are filled the same way. A component or asset made in the
        // editor starts that way, so one made here does too.
        internal static void FillSerializedDefaults(object obj, int depth)
        {
            for (var t = obj.GetType(); t != null && t != typeof(object) && !IsCoreBase(t); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    var value = f.GetValue(obj);
                    var type = f.FieldType;
                    if (value == null)
                    {
                        if (type == typeof(string)) f.SetValue(obj, "");
                        else if (type.IsArray && type.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(type.GetElementType(), 0));
                        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(type));
                        else if (IsSerializedClass(type, depth)) f.SetValue(obj, NewSerialized(type, depth));
                    }
                    else if (value is IList list && (type.IsArray || type.IsGenericType))
                    {
                        var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                        if (!IsSerializedClass(itemType, depth)) continue;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == null) list[i] = NewSerialized(itemType, depth);
                            else FillSerializedDefaults(list[i], depth + 1);
                        }
                    }
                    else if (IsSerializedClass(type, depth))
                    {
                        FillSerializedDefaults(value, depth + 1);
                    }
                }
            }
        }

        static bool IsSerializedClass(Type type, int depth) =>
            depth < 7 && type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && !typeof(Object).IsAssignableFrom(type)
            && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
            && !(type.Namespace ?? "").StartsWith("System");

        static object NewSerialized(Type type, int depth)
        {
            var value = CreateInstance(type);
            FillSerializedDefaults(value, depth + 1);
            return value;
        }

        static bool IsCoreBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        // Copies what Unity's serialization would carry over: for the game's own types, public and
        // [SerializeField] fields; for the stand-ins' own types (standing for the engine's native
        // state), every field. References into the cloned hierarchy are remapped to their clones;
        // arrays, lists and [Serializable] classes are copied; other references (dictionaries,
        // delegates, events...) keep the clone's own fresh value, as they are not serialized.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            if (from is Behaviour fb && to is Behaviour tb) tb.m_Enabled = fb.m_Enabled;
            if (from is ScriptableObject) ((Object)to).name = ((Object)from).name;
            for (var t = from.GetType(); t != null && t != typeof(object) && !IsCoreBase(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (TryCopyValue(f.GetValue(from), map, depth, out var value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCopyValue(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out var mapped)) copy = mapped;
                return true;
            }
            var type = value.GetType();
            if (type.IsValueType || value is string) return true;
            if (value is Delegate) return false;
            // Unity does not serialize jagged arrays or lists of lists, so its clone would not
            // carry such a field over. Here an array or list whose items are themselves arrays or
            // lists is copied level by level.
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                if (array.Rank != 1 || typeof(Delegate).IsAssignableFrom(elementType)) return false;
                var newArray = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    var item = array.GetValue(i);
                    newArray.SetValue(TryCopyValue(item, map, depth, out var itemCopy) ? itemCopy : item, i);
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0])) return false;
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    newList.Add(TryCopyValue(item, map, depth, out var itemCopy) ? itemCopy : item);
                copy = newList;
                return true;
            }
            if (depth < 10 && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var newObject = CreateInstance(type);
                CopyFields(value, newObject, map, depth + 1);
                copy = newObject;
                return true;
            }
            return false;
        }
    }
}
