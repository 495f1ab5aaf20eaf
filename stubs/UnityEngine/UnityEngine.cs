// Stand-in for Unity's engine, which can't run here: only what the game's scripts, the example and
// the tests call, on plain data: a frame loop, input and 2D physics on boxes. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Tilemaps;
using Box = (float x0, float y0, float x1, float y1);

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public static Vector2 up => new(0, 1);
    public static Vector2 operator *(Vector2 v, float f) => new(v.x * f, v.y * f);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

/// <summary>
/// Equality here is exact, through the record; Unity's == on vectors also treats nearly equal
/// vectors as equal.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 v, float f) => new(v.x * f, v.y * f, v.z * f);
}

public record struct Vector3Int(int x, int y, int z);

public static class Mathf
{
    public const float Epsilon = float.Epsilon;
    public static float Abs(float f) => Math.Abs(f);
}

public static class Time
{
    /// <summary>
    /// deltaTime is a writable field here, whereas Unity's is read-only.
    /// </summary>
    public static float timeScale = 1, deltaTime;
}

public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow }

/// <summary>
/// The axis name is ignored here. Unity reads the named axis from its input settings and throws for
/// an axis that is not set up.
/// </summary>
public static class Input
{
    internal static HashSet<KeyCode> held = new(), before = new();
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    // The "Horizontal" axis: the arrow keys, unsmoothed.
    public static float GetAxisRaw(string axis) =>
        (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);
}

public struct LayerMask
{
    // The layer names, as Unity's layer settings hold them; the host sets them.
    public static string[] names = { "Default" };
    public int value;
    public static int NameToLayer(string name) => Array.IndexOf(names, name);
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public class GameObject
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    internal bool active = true;
    /// <summary>
    /// A new object's tag is null here, where Unity gives Untagged.
    /// </summary>
    public string name, tag;
    public int layer;
    /// <summary>
    /// Transform is not a component here, so GetComponent&lt;Transform&gt;() gives null. In Unity
    /// every object has one.
    /// </summary>
    public Transform transform = new();

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
    }

    internal static List<T> All<T>() => all.Where(o => o.active).SelectMany(o => o.components.OfType<T>()).ToList();
    public static GameObject Find(string name) => all.FirstOrDefault(o => o.active && o.name == name);
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    // No hierarchy here: the object itself, which Unity searches first, is all there is.
    public T GetComponentInChildren<T>() => GetComponent<T>();
    public void SetActive(bool value) => active = value;
    public bool CompareTag(string tag) => this.tag == tag;
}

public class Transform
{
    /// <summary>
    /// localScale starts at zero here; Unity's starts at one on each axis.
    /// </summary>
    public Vector3 position, localScale;
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time) => Engine.Later(time, () => Send(methodName));
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    internal void Send(string message, params object[] args) => GetType()
        .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class SpriteRenderer : Component { }

public class Animator : Component
{
    readonly Dictionary<string, int> parameters = new();
    public void SetInteger(string name, int value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    public int GetInteger(string name) => parameters.GetValueOrDefault(name);
    public bool GetBool(string name) => GetInteger(name) == 1;
}

public class AudioClip
{
    public string name;
}

public class AudioSource : Component
{
    /// <summary>
    /// isPlaying is a writable field that only Pause and UnPause change. In Unity it is read-only
    /// and follows the actual playback.
    /// </summary>
    public bool isPlaying;
    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} plays {clip.name}");
    public void Pause() => isPlaying = false;
    public void UnPause() => isPlaying = true;
}

public static class Application
{
    /// <summary>
    /// Quit only prints here; in a built Unity player it closes the application.
    /// </summary>
    public static void Quit() => Console.WriteLine("Application.Quit");
}

// The host's side: Unity's player loop, one frame at a time.
public static class Engine
{
    static float now;
    static readonly HashSet<MonoBehaviour> started = new();
    static readonly List<(float due, Action run)> timers = new();

    // Empties the world, as before a scene is built.
    public static void Clear()
    {
        GameObject.all.Clear();
        timers.Clear();
        started.Clear();
        Physics2D.touching.Clear();
        Input.held.Clear();
        Time.timeScale = 1;
        now = 0;
    }

    internal static void Later(float seconds, Action run) => timers.Add((now + seconds, run));

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext()) Later((routine.Current as WaitForSeconds)?.seconds ?? 0, () => Resume(routine));
    }

    public static void Frame(float seconds, params KeyCode[] held)
    {
        (Input.before, Input.held) = (Input.held, new(held));
        now += Time.deltaTime = seconds * Time.timeScale;
        var behaviours = GameObject.All<MonoBehaviour>();
        foreach (var b in behaviours.Where(started.Add).ToList()) b.Send("Start");
        behaviours.ForEach(b => b.Send("Update"));
        foreach (var t in timers.Where(t => t.due <= now).ToList())
        {
            timers.Remove(t);
            t.run();
        }
        Physics2D.Step(Time.deltaTime);
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    internal Vector2 force;
    public float gravityScale = 1;
    public void AddForce(Vector2 f) => force = new(force.x + f.x, force.y + f.y);
}

public abstract class Collider2D : Component
{
    public bool isTrigger;
    internal virtual Vector2 half => new(0.5f, 0.5f);
    internal virtual IEnumerable<Box> Boxes()
    {
        var p = transform.position;
        yield return (p.x - half.x, p.y - half.y, p.x + half.x, p.y + half.y);
    }
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new(1, 1);
    internal override Vector2 half => size * 0.5f;
}

// Taken as the box around the circle.
public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal override Vector2 half => new(radius, radius);
}

// Each tile of the object's tilemap is a solid 1x1 box.
public class TilemapCollider2D : Collider2D
{
    internal override IEnumerable<Box> Boxes() =>
        GetComponent<Tilemap>().tiles.Keys.Select(c => ((float)c.x, (float)c.y, c.x + 1f, c.y + 1f));
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    const float gravity = -9.81f, skin = 1e-4f;
    internal static readonly HashSet<(Collider2D, Collider2D)> touching = new();

    static bool Overlap(Box a, Box b) =>
        a.x0 < b.x1 - skin && b.x0 < a.x1 - skin && a.y0 < b.y1 - skin && b.y0 < a.y1 - skin;

    // Where a ray from o along d enters and leaves the slab between lo and hi.
    static (float, float) Slab(float o, float d, float lo, float hi) => d != 0
        ? (Math.Min((lo - o) / d, (hi - o) / d), Math.Max((lo - o) / d, (hi - o) / d))
        : o >= lo && o <= hi ? (float.MinValue, float.MaxValue) : (1, 0);

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var hit = new RaycastHit2D();
        float length = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
        foreach (var c in GameObject.All<Collider2D>().Where(c => length > 0 && (layerMask & 1 << c.gameObject.layer) != 0))
            foreach (var b in c.Boxes())
            {
                var (enterX, leaveX) = Slab(origin.x, direction.x / length, b.x0, b.x1);
                var (enterY, leaveY) = Slab(origin.y, direction.y / length, b.y0, b.y1);
                float enter = Math.Max(Math.Max(enterX, enterY), 0);
                if (enter <= Math.Min(leaveX, leaveY) && enter <= distance) (distance, hit.collider) = (enter, c);
            }
        return hit;
    }

    // The first solid box that the body overlaps.
    static Box? Blocker(Collider2D body) => body == null || body.isTrigger ? null : GameObject.All<Collider2D>()
        .Where(c => !c.isTrigger && c.gameObject != body.gameObject).SelectMany(c => c.Boxes())
        .Select(b => (Box?)b).FirstOrDefault(b => Overlap(body.Boxes().First(), b.Value));

    // Moves bodies (of mass 1) along x, then y, up to the solids; then sends OnTriggerEnter2D.
    internal static void Step(float dt)
    {
        foreach (var rb in GameObject.All<Rigidbody2D>())
        {
            var v = rb.velocity = new(rb.velocity.x + rb.force.x * dt,
                rb.velocity.y + (gravity * rb.gravityScale + rb.force.y) * dt);
            rb.force = default;
            var body = rb.GetComponent<Collider2D>();
            var t = rb.transform;
            t.position += new Vector3(v.x * dt, 0, 0);
            if (v.x != 0 && Blocker(body) is Box bx)
            {
                t.position = t.position with { x = v.x > 0 ? bx.x0 - body.half.x : bx.x1 + body.half.x };
                rb.velocity.x = 0;
            }
            t.position += new Vector3(0, v.y * dt, 0);
            if (v.y != 0 && Blocker(body) is Box by)
            {
                t.position = t.position with { y = v.y > 0 ? by.y0 - body.half.y : by.y1 + body.half.y };
                rb.velocity.y = 0;
            }
        }
        var all = GameObject.All<Collider2D>();
        for (int i = 0; i < all.Count; i++)
            foreach (var c in all.Skip(i + 1))
            {
                var a = all[i];
                if (!(a.isTrigger || c.isTrigger) || a.GetComponent<Rigidbody2D>() == null && c.GetComponent<Rigidbody2D>() == null) continue;
                if (!a.Boxes().Any(x => c.Boxes().Any(y => Overlap(x, y)))) touching.Remove((a, c));
                else if (touching.Add((a, c)))
                {
                    foreach (var (to, other) in new[] { (a, c), (c, a) })
                        to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Send("OnTriggerEnter2D", other));
                }
            }
    }
}
