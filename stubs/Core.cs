// Stand-in for Unity's engine: objects, components, transforms, the script lifecycle, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public string name;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Wake(Engine.Clone(original, parent));

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var g = Engine.Clone(original, parent);
        g.transform.position = position;
        g.transform.rotation = rotation;
        return Engine.Wake(g);
    }

    public static void Destroy(Object o)
    {
        // Destruction happens at once here, whereas Unity delays Destroy until the end of the
        // current frame.
        if (o is GameObject g && g)
        {
            // Deactivating first stops its behaviours and their coroutines.
            g.SetActive(false);
            foreach (Transform t in g.transform) Destroy(t.gameObject);
            foreach (var c in g.components) c.destroyed = true;
            g.transform.Attach(null);
            GameObject.all.Remove(g);
        }
        o.destroyed = true;
    }

    public static void DestroyImmediate(Object o) => Destroy(o);

    // There is only one scene, so nothing is ever unloaded.
    public static void DontDestroyOnLoad(Object o) { }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(typeof(Transform));
        all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Refresh(this);
    }

    internal Component Attach(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

    Component Add(Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(r.type.IsInstanceOfType)) Add(r.type);
        var c = Attach(type);
        Engine.Refresh(this);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : Component
    {
        var c = GetComponent<T>();
        foreach (var t in transform.children)
            if (c == null && t.gameObject.activeSelf) c = t.gameObject.GetComponentInChildren<T>();
        return c;
    }

    /// <summary>
    /// An undefined tag simply gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started, enabledNow;
    internal readonly List<(IEnumerator routine, float until, int frame)> routines = new List<(IEnumerator, float, int)>();

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));

    /// <summary>
    /// Only this behaviour is called, and a missing method does nothing, whereas Unity calls every
    /// MonoBehaviour on the object and logs an error when none has the method.
    /// </summary>
    public void SendMessage(string methodName) => Send(methodName);

    internal object Send(string method, params object[] args)
    {
        try
        {
            return GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, a script's exception is logged and the frame goes on.
            Debug.LogError(e.InnerException);
            return null;
        }
    }
}

public class Transform : Component, IEnumerable
{
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Vector3 position
    {
        // localScale is ignored here: unlike Unity, a parent's scale does not stretch its
        // children's positions.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        Vector3 p = position;
        Quaternion r = rotation;
        Attach(parent);
        if (worldPositionStays)
        {
            position = p;
            rotation = r;
        }
        Engine.Refresh(gameObject);
    }

    internal void Attach(Transform p)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }

    public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

    // A copy, so children may be destroyed while they are visited.
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public static class Time
{
    public static float time { get; internal set; }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// Not a Unity API: what the host program and the tests call to run the scene's frames.
public static class Engine
{
    internal static int frame;

    // One frame: FixedUpdate, the physics step, Update, the coroutines that are due, LateUpdate; then
    // Time.time moves on by 0.02 s. Start runs before a behaviour's first of these.
    public static void Frame()
    {
        Call("FixedUpdate");
        Physics.Step();
        Call("Update");
        foreach (var b in Live())
            foreach (var r in b.routines.ToArray())
                if (b.enabledNow && r.frame < frame && Time.time >= r.until)
                {
                    b.routines.Remove(r);
                    Resume(b, r.routine);
                }
        Call("LateUpdate");
        Time.time = ++frame * 0.02f;
    }

    // Destroys every object and sets the time back to 0.
    public static void Clear()
    {
        foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null) Object.Destroy(g);
        Time.time = frame = 0;
    }

    static MonoBehaviour[] Live() => GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

    static void Call(string method)
    {
        foreach (var b in Live())
        {
            if (b.enabledNow && !b.started)
            {
                b.started = true;
                b.Send("Start");
            }
        }
        foreach (var b in Live()) if (b.enabledNow && b.started) b.Send(method);
    }

    internal static void Resume(MonoBehaviour b, IEnumerator routine)
    {
        // Any yielded value other than WaitForSeconds, a nested IEnumerator included, waits one
        // frame here; Unity would run a nested routine to its end first.
        if (routine.MoveNext()) b.routines.Add((routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0), frame));
    }

    // Awake and OnEnable for the behaviours that are now active in the hierarchy; the others are
    // disabled and lose their coroutines.
    internal static void Refresh(GameObject g)
    {
        foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
        {
            if (!g.activeInHierarchy)
            {
                b.enabledNow = false;
                b.routines.Clear();
                continue;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                b.Send("Awake");
            }
            if (!b.enabledNow && g.activeInHierarchy)
            {
                b.enabledNow = true;
                b.Send("OnEnable");
            }
        }
        foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
    }

    internal static GameObject Wake(GameObject g)
    {
        Refresh(g);
        return g;
    }

    // Copies the hierarchy and its components' fields; references into the original hierarchy
    // point at the copy's counterparts.
    internal static GameObject Clone(GameObject original, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        var copy = Copy(original, map);
        copy.name = original.name + "(Clone)";
        foreach (var pair in map)
            for (var t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(GameObject) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(pair.Key);
                    if (v is IList list && f.FieldType.IsGenericType)
                    {
                        var l = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) l.Add(e is Object o && map.TryGetValue(o, out var m) ? m : e);
                        v = l;
                    }
                    f.SetValue(pair.Value, v is Object ov && map.TryGetValue(ov, out var mv) ? mv : v);
                }
        copy.transform.Attach(parent);
        return copy;
    }

    static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
    {
        var c = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
        map[g] = c;
        map[g.transform] = c.transform;
        c.transform.localPosition = g.transform.localPosition;
        c.transform.localRotation = g.transform.localRotation;
        c.transform.localScale = g.transform.localScale;
        foreach (var comp in g.components) if (comp is not Transform) map[comp] = c.Attach(comp.GetType());
        foreach (var t in g.transform.children) Copy(t.gameObject, map).transform.Attach(c.transform);
        return c;
    }
}
