// Stand-in for Unity's engine: axis-aligned box colliders, ray casts, trigger and collision messages, and the camera's rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool isTrigger;
}

// An axis-aligned box of the given size, centred on its transform.
public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one;

    internal bool Hit(Ray ray, out float distance)
    {
        Vector3 c = transform.position, h = size * 0.5f;
        float near = 0, far = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            // A ray parallel to a slab divides by zero: the infinities still bound it, and the NaN of a ray on
            // its very edge passes no comparison.
            float t1 = (c[i] - h[i] - ray.origin[i]) / ray.direction[i], t2 = (c[i] + h[i] - ray.origin[i]) / ray.direction[i];
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > near) near = t1;
            if (t2 < far) far = t2;
        }
        distance = near;
        return near <= far;
    }

    internal bool Overlaps(BoxCollider other)
    {
        Vector3 d = transform.position - other.transform.position, s = (size + other.size) * 0.5f;
        return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
    }
}

public class Rigidbody : Component { }

public class Collision
{
    public Collider collider;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point;
}

public static class Physics
{
    static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

    static BoxCollider[] Boxes() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToArray();

    // The nearest box that is not a trigger.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        hit = default;
        float best = float.MaxValue;
        foreach (var box in Boxes())
            if (!box.isTrigger && box.Hit(ray, out float d) && d < best)
            {
                best = d;
                hit.point = ray.origin + ray.direction * d;
            }
        return best < float.MaxValue;
    }

    // Sends OnTriggerEnter or OnCollisionEnter for the pairs that newly overlap, and OnTriggerExit for
    // the trigger pairs that no longer do.
    internal static void Step()
    {
        var boxes = Boxes();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Length; i++)
            for (int j = i + 1; j < boxes.Length; j++)
            {
                var pair = (boxes[i], boxes[j]);
                if (!boxes[i].Overlaps(boxes[j])) continue;
                now.Add(pair);
                if (!touching.Remove(pair)) Tell(pair, "Enter");
            }
        foreach (var pair in touching) Tell(pair, "Exit");
        touching = now;
    }

    static void Tell((BoxCollider a, BoxCollider b) pair, string what)
    {
        bool trigger = pair.a.isTrigger || pair.b.isTrigger;
        if (!trigger && what == "Exit") return;
        foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            if (self && other && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
                foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    script.Send((trigger ? "OnTrigger" : "OnCollision") + what, trigger ? other : new Collision { collider = other });
    }
}

public static class Screen
{
    public static int width = 800, height = 600;
}

// A perspective camera with a 60° vertical field of view.
public class Camera : Component
{
    static readonly float tan = MathF.Tan(MathF.PI / 6);

    public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    public Ray ScreenPointToRay(Vector3 pixel)
    {
        float x = (2 * pixel.x / Screen.width - 1) * tan * Screen.width / Screen.height, y = (2 * pixel.y / Screen.height - 1) * tan;
        return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        return new Vector3((v.x / v.z / tan * Screen.height / Screen.width + 1) * Screen.width / 2, (v.y / v.z / tan + 1) * Screen.height / 2, v.z);
    }
}
