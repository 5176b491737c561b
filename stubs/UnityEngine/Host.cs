// Stand-in for Unity's player loop, run by the host (Host.Frame/Run/Clear/Prefab); plus Time, Input, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public static class Host
{
    internal static readonly List<GameObject> all = new();
    internal static readonly List<(Object obj, float time)> pending = new();
    internal static readonly List<Coroutine> cos = new();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // An asset outside the scene: it and its children get no messages or physics, are not found; Instantiate copies it in.
    public static GameObject Prefab(string name) => new(name) { asset = true };

    public static void Run(float seconds) { for (int n = Mathf.RoundToInt(seconds / Time.deltaTime); n > 0; n--) Frame(); }

    public static void Frame() {
        Time.time = ++Time.frameCount * Time.deltaTime;
        Physics2D.Step();
        // FixedUpdate runs exactly once per frame and before Start, so a new behaviour gets
        // FixedUpdate before its Start. Unity may run it zero or several times a frame and calls
        // Start first.
        foreach (var c in Live<Behaviour>()) if (c.live) Send(c, "FixedUpdate");
        var list = Live<Behaviour>();
        foreach (var c in list) if (c.live && !c.started) { c.started = true; Send(c, "Start"); }
        foreach (var c in list) if (c.live && c.started) Send(c, "Update");
        cos.RemoveAll(c => c.done);
        foreach (var c in cos.ToArray())
            if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
            else if (!c.done && c.Ready) c.Step();
        LeanTween.Update(Time.deltaTime);
        foreach (var c in Live<Behaviour>()) if (c.live && c.started) Send(c, "LateUpdate");
        foreach (var p in pending.ToArray()) if (p.time <= Time.time + 1e-4f && pending.Remove(p)) Kill(p.obj);
        Input.mouseDown = Input.mouseUp = false;
    }

    // Destroys every object now, prefabs too; forgets coroutines, tweens, trigger pairs, destroys due; resets Time, Input.
    public static void Clear() {
        while (all.Count > 0) Kill(all[0].transform.root.go);
        pending.Clear(); cos.Clear(); LeanTween.Clear(); Physics2D.pairs.Clear();
        Time.time = Time.frameCount = 0;
        Input.mousePosition = Vector3.zero;
        Input.mouseDown = Input.mouseUp = false;
    }

    internal static List<T> Live<T>() where T : Component =>
        all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().Where(c => c.live).ToList();

    internal static void Log(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message);

    // Any visibility, own or inherited, with no parameter or one.
    static void Send(Component c, string name, object arg = null) {
        var t = c.GetType();
        if (!methods.TryGetValue((t, name), out var m)) {
            for (var b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(Fields).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(t, name)] = m;
        }
        if (m == null) return;
        try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
        catch (Exception e) { Log(e); }
    }

    /// <summary>
    /// A message that no component has is silently ignored, unlike Unity's SendMessage, which by
    /// default logs an error when there is no receiver.
    /// </summary>
    internal static void SendAll(GameObject g, string name, object arg) {
        foreach (var c in g.comps.ToArray()) if (!c.destroyed) Send(c, name, arg);
    }

    internal static void Refresh(GameObject g) {
        foreach (var c in g.comps.ToArray()) Refresh(c);
        foreach (var k in g.transform.kids.ToArray()) Refresh(k.go);
    }

    // Sends Awake / OnEnable / OnDisable as the object's activity requires; inactive objects lose their coroutines.
    internal static void Refresh(Component c) {
        if (c.destroyed) return;
        if (!c.awoken && c.go.activeInHierarchy) { c.awoken = true; Send(c, "Awake"); }
        bool on = c.go.activeInHierarchy, want = on && (c is not Behaviour b || b.on);
        if (!on) (c as MonoBehaviour)?.StopAllCoroutines();
        if (want != c.live) Send(c, (c.live = want) ? "OnEnable" : "OnDisable");
    }

    internal static Component Add(GameObject g, Type t) {
        var c = (Component)Activator.CreateInstance(t, true);
        g.comps.Add(c);
        c.go = g;
        // Null serialized fields of [Serializable] classes are filled, as Unity's serializer does.
        for (var b = t; Own(b); b = b.BaseType)
            foreach (var f in b.GetFields(Fields))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && !f.FieldType.IsAbstract
                    && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
        Refresh(c);
        return c;
    }

    // Classes whose fields Instantiate copies and AddComponent scans: all below Component, so Behaviour.enabled too.
    static bool Own(Type t) => t != null && t != typeof(Component);

    // OnDisable (if live) then OnDestroy (if awoken) for its components, children's too; then it is gone.
    static void Kill(Object o) {
        if (Object.Dead(o) || o is Transform) return;
        var gos = o is GameObject g ? Tree(g) : new();
        var cs = o is Component one ? new() { one } : gos.SelectMany(x => x.comps).ToList();
        foreach (var c in cs) if (c.live) { c.live = false; Send(c, "OnDisable"); }
        foreach (var c in cs) if (c.awoken) Send(c, "OnDestroy");
        foreach (var x in cs.Concat<Object>(gos).Append(o)) { x.destroyed = true; (x as MonoBehaviour)?.StopAllCoroutines(); }
        all.RemoveAll(x => x.destroyed);
        (o as GameObject)?.transform._parent?.kids.Remove(((GameObject)o).transform);
        (o as Component)?.go.comps.Remove((Component)o);
    }

    static List<GameObject> Tree(GameObject g) => g.transform.kids.SelectMany(k => Tree(k.go)).Prepend(g).ToList();

    static Dictionary<object, object> map;

    internal static Object Clone(Object o, Transform parent = null, Vector3? pos = null, Quaternion rot = default) {
        var src = o as GameObject ?? ((Component)o).go;
        map = new(ReferenceEqualityComparer.Instance);
        var t = CopyTree(src).transform;
        t.name = src.name + "(Clone)";
        foreach (var (s, d) in map.ToArray()) if (s is Component && s is not Transform) CopyFields(s, d);
        if (parent is not null) { t._parent = parent; parent.kids.Add(t); }
        else { t.localPosition = src.transform.position; t.localEulerAngles = src.transform.eulerAngles; }
        if (pos != null) { t.position = pos.Value; t.eulerAngles = rot.eulerAngles; }
        var copy = (Object)map[o];
        Refresh(t.go);
        return copy;
    }

    static GameObject CopyTree(GameObject s) {
        var d = new GameObject(s.name) { layer = s.layer, tag = s.tag, active = s.active };
        Transform st = s.transform, dt = d.transform;
        map[s] = d;
        map[st] = dt;
        dt.localPosition = st.localPosition; dt.localEulerAngles = st.localEulerAngles; dt.localScale = st.localScale;
        foreach (var c in s.comps.Where(c => c is not Transform)) {
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            d.comps.Add((Component)(map[c] = n));
            n.go = d;
        }
        foreach (var k in st.kids) dt.kids.Add(CopyTree(k.go).transform);
        foreach (var k in dt.kids) k._parent = dt;
        return d;
    }

    /// <summary>
    /// Copies every instance field, including private unserialized ones and property backing
    /// fields, whereas Unity's Instantiate carries over only serialized fields.
    /// </summary>
    static void CopyFields(object s, object d) {
        for (var t = s.GetType(); Own(t); t = t.BaseType)
            foreach (var f in t.GetFields(Fields)) f.SetValue(d, Dup(f.GetValue(s)));
    }

    // Objects in the copied tree map to their copies; arrays, List<> and [Serializable] game classes copy deep.
    static object Dup(object v) {
        if (v == null || v is Object && !map.ContainsKey(v) || v is Delegate) return v;
        if (map.TryGetValue(v, out var r)) return r;
        var t = v.GetType();
        if (v is Array a) {
            var n = (Array)(map[v] = a.Clone());
            for (int i = 0; i < n.Length; i++) n.SetValue(Dup(a.GetValue(i)), i);
        } else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
            var n = (IList)(map[v] = Activator.CreateInstance(t));
            foreach (var e in (IList)v) n.Add(Dup(e));
        } else if (!t.IsValueType && t.Assembly == typeof(Host).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
            CopyFields(v, map[v] = RuntimeHelpers.GetUninitializedObject(t));
        else return v;
        return map[v];
    }
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Fixed at 0.02 s for every frame; in Unity, deltaTime is the measured length of the last
    /// frame.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static int frameCount { get; internal set; }
}

public static class Input
{
    // Set by the host before a frame; the button flags clear after it. Button 0 only.
    public static bool mouseDown, mouseUp;
    public static Vector3 mousePosition { get; set; }
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
}

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message);
    public static void LogWarning(object message) => Log("Warning: " + message);
    public static void LogError(object message) => Log("Error: " + message);
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
}
