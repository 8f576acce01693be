// Stand-in for the Unity engine: GameObject (active state, components, messages, Find, placeholders).
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool placeholder;   // a prefab/asset not on disk: children and components appear on first use
        internal bool asset;         // loaded from Resources/AssetBundle: not in the scene, its behaviours do not run
        internal bool lookedUp;      // a prefab's part made on its first lookup (Transform.Find through a placeholder)
        Transform _transform;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            asset = asAsset;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            if (!asAsset) Engine.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (_transform.parentT == null || _transform.parentT.go.activeInHierarchy); }
        }
        internal bool InScene { get { return !_transform.root.go.asset && !destroyed; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in _transform.children.ToArray()) t.go.SetActiveRecursively(state);
            SetActive(state);
        }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { Type t = Engine.FindType(className); return t == null ? null : AddComponent(t); }
        public Component AddComponent(Type componentType) { return AddComponent(componentType, false); }
        internal Component AddComponent(Type componentType, bool wire)
        {
            if (componentType == typeof(Transform)) return _transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (wire) Wire(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // A prefab's behaviour (one found on a placeholder) has its object and component fields set in the prefab: each one
        // still empty points at a child named after the field (made on first use), and a list or array starts empty.
        static int wiring;
        void Wire(Component c)
        {
            if (wiring > 1 || c.GetType().Assembly.GetName().Name != "Game") return;
            // The prefab's settings (sizes, counts, modes) come from Resources/prefab_values/<behaviour type>.json when it exists;
            // a component field there is a path from the behaviour's own object (null: left empty in the prefab).
            string file = Resources.FindFile("prefab_values/" + c.GetType().Name, ".json");
            string values = file == null ? null : System.IO.File.ReadAllText(file);
            wiring++;
            try { WireFields(c, values); } finally { wiring--; }
            if (values != null) Resources.Fill(c, values, name, _transform);
        }
        void WireFields(Component c, string values)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null || values != null && values.Contains("\"" + f.Name + "\":")) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject)) f.SetValue(c, Child(f.Name));
                    // A field of the project's own behaviour type points at the one the prefab holds above it, if there is one.
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, (ft.Assembly == c.GetType().Assembly ? Above(ft) : null) ?? Child(f.Name).GetComponent(ft));
                    else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }
        GameObject Child(string name) { return _transform.Find(name).gameObject; }
        Component Above(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parentT)
                if (t.go.Lookup(type, false) is Component found) return found;
            return null;
        }

        // The game's marker behaviours: data that its code adds to an object to tell it apart (a list row's key). A prefab holds
        // one only where its data says so; a lookup on a placeholder makes none.
        static readonly string[] markers = { "KeyDataScript", "StringDataScript" };
        internal Component Lookup(Type type, bool addOnPlaceholder)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // A placeholder gets a missing component made, wired from the prefab's data and
            // returned, where Unity's GetComponent gives null; the marker types, abstract types
            // and open generic types still give null here, as does any object that is not a
            // placeholder.
            if (addOnPlaceholder && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && Array.IndexOf(markers, type.Name) < 0)
                return AddComponent(type, true);
            return null;
        }
        public T GetComponent<T>() { return (T)(object)Lookup(typeof(T), true); }
        public Component GetComponent(Type type) { return Lookup(type, true); }
        public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : Lookup(t, true); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform t in _transform.children.ToArray())
                foreach (GameObject g in t.go.SelfAndDescendants(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants(includeInactive))
            {
                Component c = g.Lookup(type, false);
                if (c != null) return c;
            }
            // Unity gives null once the object and its children hold no match; a placeholder here
            // goes on to the parts GetComponentsInChildren hands out, or to one made on itself.
            if (!placeholder) return null;
            Component[] parts = GetComponentsInChildren(type, includeInactive);
            return parts.Length > 0 ? parts[0] : Lookup(type, true);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            Component[] found = SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
            // A placeholder hands out a prefab's parts (widgets or behaviours, not engine parts but an effect's particles): one on each child the code
            // named (a toggle group's tabs; GetComponentInChildren takes the first), or else one on itself; none while inactive.
            if (found.Length > 0 || !placeholder || !includeInactive && !activeInHierarchy || type.Assembly == typeof(GameObject).Assembly && type != typeof(ParticleSystem) || Lookup(type, false) == null && type.IsAbstract) return found;
            // Unity returns an empty array when nothing matches; a placeholder here makes the
            // components instead, so the array is only empty for the cases the check above lets
            // through.
            GameObject[] named = _transform.children.Select(t => t.go).Where(g => g.placeholder && !g.name.StartsWith("blank") && (includeInactive || g.activeInHierarchy)).ToArray();
            return (named.Length > 0 ? named : new[] { this }).Select(g => g.Lookup(type, true)).Where(c => c != null).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                Component c = t.go.Lookup(type, false);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (Transform t = _transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) list.AddRange(t.go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject g in SelfAndDescendants(false).ToList()) any |= Engine.Send(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = _transform; t != null; t = t.parentT) any |= Engine.Send(t.go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // Unity's shortcut properties.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        // "name" finds any active object of that name; "a/b/c" (or "/a/b/c") walks from a root object.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
                return Engine.AllSceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (root.destroyed || root.name != first) continue;
                if (slash < 0) return root.activeInHierarchy ? root : null;
                Transform t = root.transform.Find(path.Substring(slash + 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
        /// <summary>
        /// Unity's CreatePrimitive adds a mesh, a renderer and a collider for the shape; this stub
        /// only makes an empty object named after the type, so its renderer and collider shortcuts
        /// give null.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
