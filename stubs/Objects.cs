// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms,
// with the scene they live in, Instantiate and Destroy, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        internal Object() { }

        public virtual string name { get; set; } = "";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// Destruction takes effect at once here, so the object reads as null straight after the
        /// call, and no OnDisable or OnDestroy is called. A Transform is only flagged as destroyed
        /// and stays on its object. Unity waits until the current Update loop has finished before
        /// it destroys, calls OnDestroy, and refuses to destroy a Transform, logging an error
        /// instead.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Scene.DestroyTree(go);
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Scene.Clone(go, null);
            var component = (Component)original;
            var map = new Dictionary<Object, Object>();
            Scene.Clone(component.gameObject, map);
            return map[component];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool isAsset;

        public GameObject()
        {
            name = "New Game Object";
            Scene.AddComponent(this, typeof(Transform), false);
            Scene.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public int layer { get; set; }

        public Renderer renderer => GetComponent<Renderer>();

        internal bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Component AddComponent(Type componentType) => Scene.AddComponent(this, componentType, true);
        public Component AddComponent(string className) => AddComponent(Scene.TypeNamed(className));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        /// <summary>
        /// The name is matched exactly, so a path such as "a/b" finds nothing here, while Unity's
        /// Find follows such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Scene.objects.FirstOrDefault(o => !o.isAsset && o.activeInHierarchy && o.name == name);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
            Scene.Send(this, methodName, parameter, true);

        public void SetActiveRecursively(bool state)
        {
            activeSelf = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        internal Component() { }

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public Renderer renderer => owner.renderer;
        public Animation animation => owner.GetComponent<Animation>();

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public Component GetComponent(string type) => owner.components.FirstOrDefault(c => c.GetType().Name == type);
        public T GetComponent<T>() where T : Component => owner.GetComponent<T>();

        public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();

        public Component[] GetComponentsInChildren(Type type) =>
            Scene.Tree(owner).Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();

        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();

        public void BroadcastMessage(string methodName, SendMessageOptions options) => Scene.Send(owner, methodName, null, true);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
            Scene.Send(owner, methodName, parameter, true);
    }

    public class Behaviour : Component
    {
        internal Behaviour() { }

        /// <summary>
        /// Setting this only stores the flag, with no OnEnable or OnDisable call as in Unity.
        /// Scene.Live reads it each frame to decide whether Start, Update and OnGUI run.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public MonoBehaviour() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine, this);
            Scene.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
    }

    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation.Times(localRotation);
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation).Times(value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 right => rotation.Turn(Vector3.right);
        public Vector3 up => rotation.Turn(Vector3.up);

        // Setting the parent keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                localScale = value == null ? worldScale : Vector3.Unscale(worldScale, value.lossyScale);
            }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localRotation.Turn(Vector3.Scale(localScale, point)) + localPosition;
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Vector3.Unscale(Quaternion.Inverse(localRotation).Turn(inParent - localPosition), localScale);
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
        public Transform GetChild(int index) => children[index];
        public int GetChildCount() => children.Count;

        public void Translate(Vector3 translation) => position = position + rotation.Turn(translation);

        public void Rotate(Vector3 eulerAngles) => localRotation = localRotation.Times(Quaternion.Euler(eulerAngles));
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn.Turn(position - point);
            rotation = turn.Times(rotation);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored here, while Unity adds the required component whenever this
        /// class is added to an object.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A coroutine runs to its first yield when started, then resumes after Update on a later frame
    // once what it yielded is ready: null (the next frame), WaitForSeconds (by Time.time), a WWW,
    // asset bundle request or async operation (done), or another coroutine (finished).
    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal bool done;
        object waitingFor;
        int yieldFrame;
        float resumeTime;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.routine = routine;
            this.owner = owner;
        }

        internal bool Ready =>
            Scene.frame > yieldFrame && waitingFor switch
            {
                WaitForSeconds _ => Time.time >= resumeTime,
                Coroutine inner => inner.done,
                WWW www => www.isDone,
                _ => true,
            };

        internal void Advance()
        {
            try
            {
                // Only the owner's destruction stops a coroutine here, so it keeps running when
                // its object is deactivated. In Unity, deactivating the object stops its
                // coroutines.
                if (owner.destroyed || !routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            waitingFor = routine.Current;
            yieldFrame = Scene.frame;
            if (waitingFor is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
        }
    }

    // The scene: every object, behaviour and coroutine, and the engine's frame loop.
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            frame = 0;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject o in Tree(child.gameObject)) yield return o;
        }

        static bool Live(MonoBehaviour b) =>
            !b.destroyed && b.enabled && !b.owner.isAsset && b.owner.activeInHierarchy;

        internal static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Callback(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Callback(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready) c.Advance();
            coroutines.RemoveAll(c => c.done);
            GUI.BeginFrame();
            // OnGUI runs once per frame here, while Unity calls it once for each GUI event, which
            // means at least a layout pass and a repaint pass per frame.
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) Callback(b, "OnGUI");
        }

        // The engine's own calls: an exception is logged and the frame goes on, as in Unity.
        static void Callback(MonoBehaviour b, string name)
        {
            if (!callbacks.TryGetValue((b.GetType(), name), out MethodInfo method))
                callbacks[(b.GetType(), name)] = method = FindMethod(b.GetType(), name, m => m.GetParameters().Length == 0);
            if (method == null) return;
            try
            {
                if (method.Invoke(b, null) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // SendMessage and BroadcastMessage: the named method of every behaviour on the object (and
        // its descendants when broadcasting), enabled or not, taking the value or nothing.
        internal static void Send(GameObject target, string name, object value, bool broadcast)
        {
            IEnumerable<GameObject> receivers = broadcast ? Tree(target) : new[] { target };
            foreach (GameObject o in receivers.Where(o => o.activeInHierarchy).ToArray())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    Type type = b.GetType();
                    MethodInfo method = FindMethod(type, name, m => m.GetParameters().Length == 1 && (value == null
                            ? !m.GetParameters()[0].ParameterType.IsValueType
                            : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                    if (method == null || value == null) method = FindMethod(type, name, m => m.GetParameters().Length == 0) ?? method;
                    if (method == null) continue;
                    object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                    try
                    {
                        if (method.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
        }

        static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> fits)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && fits(x));
                if (m != null) return m;
            }
            return null;
        }

        internal static Type TypeNamed(string className) =>
            AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .First(t => t.Name == className && typeof(Component).IsAssignableFrom(t));

        /// <summary>
        /// Nothing here calls Awake or OnEnable, which Unity calls as a component is added through
        /// AddComponent or Instantiate. A behaviour's first callback is therefore Start, on the
        /// next Frame.
        /// </summary>
        internal static Component AddComponent(GameObject owner, Type type, bool inspectorDefaults)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = owner;
            owner.components.Add(component);
            if (component is MonoBehaviour b) behaviours.Add(b);
            if (inspectorDefaults && type.Assembly != typeof(Scene).Assembly) Serialized.Defaults(component, 0);
            return component;
        }

        internal static void DestroyTree(GameObject root)
        {
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject o in Tree(root).ToArray())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
        }

        // Instantiate: the whole tree with its components, named "name(Clone)", placed where the
        // original is, with references into the tree pointed at the copies.
        internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            map ??= new Dictionary<Object, Object>();
            GameObject copy = CloneObjects(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
                Serialized.Copy(pair.Key, pair.Value, map);
            return copy;
        }

        static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = original.name, layer = original.layer };
            copy.activeSelf = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
                copy.transform.parentTransform = parent;
            }
            foreach (Component c in original.components.Skip(1))
                map[c] = AddComponent(copy, c.GetType(), false);
            foreach (Transform child in original.transform.children)
                CloneObjects(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    // What Unity's serializer does to a component's fields: the inspector's defaults for unset
    // public fields, and the copy that Instantiate makes.
    internal static class Serialized
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsSerialized(FieldInfo f) => f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
            && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null
            && t.Assembly != typeof(object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (t.Assembly == typeof(Serialized).Assembly ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(f))
                        yield return f;
        }

        internal static void Defaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType(), typeof(Component)))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) f.SetValue(target, "");
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t);
                    Defaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), typeof(Component)))
                if (Copyable(f.FieldType)) f.SetValue(to, Value(f.GetValue(from), map));
        }

        static bool Copyable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Copyable(t.GetElementType())) || IsSerializableClass(t)
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        static object Value(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Value(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Value(item, map));
                    return newList;
            }
            if (!IsSerializableClass(value.GetType())) return value;
            object newValue = Activator.CreateInstance(value.GetType());
            Copy(value, newValue, map);
            return newValue;
        }
    }
}
