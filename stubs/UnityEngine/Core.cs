// Stand-in for Unity's object model: Object, GameObject, components, Transform, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int ids;
    internal int id = ++ids;
    internal bool destroyed;
    public virtual string name { get; set; } = "";
    internal static bool Dead(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => id;
    public override string ToString() => name + " (" + GetType().Name + ")";

    public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Host.pending.Add((obj, Time.time + t)); }
    public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, null, position, rotation);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent);
    public static T[] FindObjectsOfType<T>() =>
        Host.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.Cast<object>().Prepend(g)).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool asset, active = true;
    public Transform transform { get; }
    public int layer;
    public string tag = "Untagged";
    public GameObject(string name) { this.name = name; comps.Add(transform = new Transform { go = this }); Host.all.Add(this); }
    public bool activeSelf => active;
    // A prefab (Host.Prefab) and all under it are never active in hierarchy.
    public bool activeInHierarchy => active && !destroyed && (transform._parent is null ? !asset : transform._parent.go.activeInHierarchy);
    public void SetActive(bool value) { if (active != value) { active = value; Host.Refresh(this); } }
    public T AddComponent<T>() where T : Component => (T)Host.Add(this, typeof(T));
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
    public bool CompareTag(string tag) => this.tag == tag;
    public void SendMessage(string methodName, object value = null) => Host.SendAll(this, methodName, value);
    public static GameObject Find(string name) {
        var n = name.Trim('/').Split('/');
        return Host.all.FirstOrDefault(g => g.activeInHierarchy && PathIs(g.transform, n, n.Length - 1));
    }
    static bool PathIs(Transform t, string[] n, int i) =>
        t.name == n[i] && (i == 0 ? n.Length == 1 || t._parent is null : t._parent is not null && PathIs(t._parent, n, i - 1));
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, live, started;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string tag) => go.tag == tag;
    public T GetComponent<T>() => go.GetComponent<T>();
    /// <summary>
    /// Checks this object and its ancestors whether they are active or not; Unity's default skips
    /// components on inactive objects.
    /// </summary>
    public T GetComponentInParent<T>() {
        for (var t = transform; t is not null; t = t._parent) if (t.go.GetComponent<T>() is T c) return c;
        return default;
    }
    /// <summary>
    /// Searches depth first over this object and its children, active or not; Unity's default
    /// returns a component only from an active object.
    /// </summary>
    public T GetComponentInChildren<T>() {
        if (go.GetComponent<T>() is T c) return c;
        foreach (var k in transform.kids.ToArray()) if (k.GetComponentInChildren<T>() is T d) return d;
        return default;
    }
}

public class Behaviour : Component
{
    internal bool on = true;
    public bool enabled { get => on; set { if (on != value) { on = value; Host.Refresh(this); } } }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) {
        if (!go.activeInHierarchy) { Debug.LogError("Coroutine not started: " + name + " is inactive"); return null; }
        var co = new Coroutine { owner = this, root = routine };
        co.stack.Push(routine);
        Host.cos.Add(co);
        co.Step();
        return co;
    }
    public void StopCoroutine(IEnumerator routine) => Stop(c => c.root == routine);
    public void StopAllCoroutines() => Stop(c => true);
    void Stop(Func<Coroutine, bool> which) { foreach (var c in Host.cos) if (ReferenceEquals(c.owner, this) && which(c)) c.done = true; }
}

public sealed class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new();
    float until;
    Coroutine wait;
    int frame;
    internal bool done;
    internal bool Ready => frame != Time.frameCount && (wait == null || wait.done) && Time.time + 1e-4f >= until;
    // Runs to the next yield: null waits a frame, WaitForSeconds its time, a Coroutine its end; IEnumerators nest.
    internal void Step() {
        frame = Time.frameCount; until = 0; wait = null;
        try {
            while (stack.Count > 0 && !done) {
                if (!stack.Peek().MoveNext()) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator e) { stack.Push(e); continue; }
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                wait = y as Coroutine;
                return;
            }
        } catch (Exception ex) { Host.Log(ex); }
        done = true;
    }
}

public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> kids = new();
    public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
    // World = parent's world + local: parents' rotation and scale are NOT applied.
    public Vector3 position {
        get => _parent is null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent is null ? value : value - _parent.position;
    }
    public Vector3 eulerAngles {
        get => _parent is null ? localEulerAngles : _parent.eulerAngles + localEulerAngles;
        set => localEulerAngles = _parent is null ? value : value - _parent.eulerAngles;
    }
    public Quaternion localRotation { get => new() { eulerAngles = localEulerAngles }; set => localEulerAngles = value.eulerAngles; }
    public Transform parent { get => _parent; set => SetParent(value); }
    public Transform root => _parent is null ? this : _parent.root;
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    /// <summary>
    /// Iterates a copy of the child list, so reparenting or removing children inside the loop still
    /// visits each one. Unity's enumerator reads children by index, so it skips some in that case.
    /// </summary>
    public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
    public Transform Find(string name) {
        var t = this;
        foreach (var n in name.Split('/')) if ((t = t.kids.FirstOrDefault(k => k.name == n)) is null) return null;
        return t;
    }
    public void SetParent(Transform parent, bool worldPositionStays = true) {
        Vector3 pos = position, rot = eulerAngles;
        _parent?.kids.Remove(this);
        (_parent = parent)?.kids.Add(this);
        if (worldPositionStays) { position = pos; eulerAngles = rot; }
        Host.Refresh(go);
    }
}
