// Stand-in for Unity's 2D physics: velocity, gravity and triggers, no collision response; plus 3D collider types.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum RigidbodyType2D { Dynamic, Kinematic, Static }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1f;
    public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
}

// Axis-aligned, centred on the transform's world position; scale and rotation are ignored.
public class Collider2D : Behaviour
{
    public bool isTrigger;
    public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    internal float R => this is CircleCollider2D c ? c.radius : -1f;
    internal Vector2 H => this is BoxCollider2D b ? b.size / 2 : Vector2.zero;
}

public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

public class BoxCollider2D : Collider2D { public Vector2 size = new(1, 1); }

public class Collider : Component { }

public class BoxCollider : Collider { }

public static class Physics2D
{
    internal static List<(Collider2D, Collider2D)> pairs = new();

    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
        Host.Live<Collider2D>().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Hit(point, radius, Vector2.zero, c));

    // Shape (p, r, h) vs collider c: r < 0 is a box of half size h, else a circle of radius r. Touching is no hit.
    static bool Hit(Vector2 p, float r, Vector2 h, Collider2D c) {
        float s = c.R;
        Vector2 d = p - (Vector2)c.transform.position, k = c.H;
        if (r >= 0 && s >= 0) return d.x * d.x + d.y * d.y < (r + s) * (r + s);
        if (r < 0 && s < 0) return Mathf.Abs(d.x) < h.x + k.x && Mathf.Abs(d.y) < h.y + k.y;
        if (r < 0) r = s; else h = k;
        float ex = Mathf.Max(Mathf.Abs(d.x) - h.x, 0), ey = Mathf.Max(Mathf.Abs(d.y) - h.y, 0);
        return ex * ex + ey * ey < r * r;
    }

    internal static void Step() {
        float dt = Time.deltaTime;
        foreach (var b in Host.Live<Rigidbody2D>()) {
            if (b.bodyType == RigidbodyType2D.Static) continue;
            if (b.bodyType == RigidbodyType2D.Dynamic) b.velocity += new Vector2(0, -9.81f) * b.gravityScale * dt;
            b.transform.position += (Vector3)(b.velocity * dt);
        }
        var cs = Host.Live<Collider2D>();
        var now = new List<(Collider2D, Collider2D)>();
        for (int i = 0; i < cs.Count; i++)
            for (int j = i + 1; j < cs.Count; j++) {
                Collider2D a = cs[i], b = cs[j];
                Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Hit(a.transform.position, a.R, a.H, b))
                    now.Add(a.id < b.id ? (a, b) : (b, a));
            }
        var old = pairs;
        pairs = now;
        // Only enter and exit are sent; Unity also sends OnTriggerStay2D on every physics step
        // while a trigger pair keeps overlapping.
        foreach (var p in now) if (!old.Contains(p)) Pair(p, "OnTriggerEnter2D");
        foreach (var p in old) if (!now.Contains(p)) Pair(p, "OnTriggerExit2D");
    }

    static void Pair((Collider2D a, Collider2D b) p, string msg) { Tell(p.a, p.b, msg); Tell(p.b, p.a, msg); }

    // To the collider's object and its rigidbody's, each only while active.
    static void Tell(Collider2D a, Collider2D b, string msg) {
        if (a.gameObject.activeInHierarchy) Host.SendAll(a.gameObject, msg, b);
        var r = a.attachedRigidbody;
        if (r != null && r.gameObject != a.gameObject && r.gameObject.activeInHierarchy) Host.SendAll(r.gameObject, msg, b);
    }
}
