// Stand-in for Unity's objects and frame loop: game objects, components, transforms, coroutines,
// and the engine's calls of Awake, Start and Update, found by name as Unity finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only a GameObject is accepted and the copy gets no Awake call, whereas Unity also
    /// instantiates components and awakes the copy at once.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = ((GameObject)original).Copy(null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>
    /// Accepts only a GameObject and just detaches it from the scene at the first frame after t
    /// seconds; Unity also destroys components and calls OnDestroy.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        Transform transform = ((GameObject)obj).transform;
        Engine.Later(t, () =>
        {
            transform.parent = null;
            Engine.roots.Remove(transform);
        });
    }

    public static T[] FindObjectsOfType<T>()
    {
        return Engine.roots.ToArray().SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
    }
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal List<Component> components = new List<Component>();
    private bool active = true;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        transform = (Transform)AddComponent(typeof(Transform));
        Engine.roots.Add(transform);
        foreach (Type type in components)
        {
            AddComponent(type);
        }
    }

    public Renderer renderer { get { return GetComponent<Renderer>(); } }

    public static GameObject Find(string name)
    {
        return FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == name)?.gameObject;
    }

    public Component AddComponent(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's behaviours.
    /// </summary>
    public void SetActive(bool value)
    {
        active = value;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public T GetComponentInChildren<T>()
    {
        return GetComponentsInChildren<T>().FirstOrDefault();
    }

    public T[] GetComponentsInChildren<T>()
    {
        if (!active) return new T[0];
        return components.OfType<T>().Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
    }

    public void SendMessage(string methodName)
    {
        if (components.Count(component => Engine.Call(component, methodName)) == 0)
        {
            Console.WriteLine("SendMessage " + methodName + " has no receiver!");
        }
    }

    internal GameObject Copy(Transform parent)
    {
        GameObject copy = new GameObject(name) { tag = tag, active = active };
        copy.transform.parent = parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localRotation = transform.localRotation;
        foreach (Component component in components.Skip(1))
        {
            copy.components.Add(component.CopyTo(copy));
        }
        foreach (Transform child in transform)
        {
            child.gameObject.Copy(copy.transform);
        }
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public Renderer renderer { get { return gameObject.renderer; } }

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }

    public T GetComponentInChildren<T>()
    {
        return gameObject.GetComponentInChildren<T>();
    }

    public T[] GetComponentsInChildren<T>()
    {
        return gameObject.GetComponentsInChildren<T>();
    }

    internal Component CopyTo(GameObject copy)
    {
        // MemberwiseClone copies every field, private ones included, and shares referenced objects
        // with the original, while Unity's Instantiate copies only serialized fields.
        Component component = (Component)MemberwiseClone();
        component.gameObject = copy;
        return component;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    private List<(string, IEnumerator)> routines = new List<(string, IEnumerator)>();

    public void StartCoroutine(string methodName, object value)
    {
        IEnumerator routine = (IEnumerator)Engine.Method(this, methodName).Invoke(this, new[] { value });
        routines.Add((methodName, routine));
        Step(routine);
    }

    public void StopCoroutine(string methodName)
    {
        routines.RemoveAll(running => running.Item1 == methodName);
    }

    private void Step(IEnumerator routine)
    {
        if (routines.Exists(running => running.Item2 == routine) && routine.MoveNext())
        {
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            Engine.Later(wait == null ? Engine.frameTime : wait.seconds, () => Step(routine));
        }
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class Transform : Component, IEnumerable
{
    internal List<Transform> children = new List<Transform>();
    private Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            (parentTransform == null ? Engine.roots : parentTransform.children).Remove(this);
            parentTransform = value;
            (value == null ? Engine.roots : value.children).Add(this);
        }
    }

    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
        set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
    }

    public Quaternion rotation
    {
        get { return parent == null ? localRotation : parent.rotation * localRotation; }
        set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Transform Find(string name)
    {
        return children.FirstOrDefault(child => child.gameObject.name == name);
    }

    public Transform FindChild(string name)
    {
        return Find(name);
    }

    public Transform GetChild(int index)
    {
        return children[index];
    }

    public IEnumerator GetEnumerator()
    {
        return children.GetEnumerator();
    }
}

public static class Engine
{
    /// <summary>
    /// A binary fraction, so that the clock adds up exactly.
    /// </summary>
    public const float frameTime = 1f / 32;
    internal static List<Transform> roots = new List<Transform>();
    private static List<(float, Action)> later = new List<(float, Action)>();

    public static void Clear()
    {
        roots.Clear();
        later.Clear();
        Time.now = 0;
    }

    public static void Load()
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            Call(behaviour, "Awake");
        }
    }

    /// <summary>
    /// Each behaviour's Start runs just before its own Update in a single pass, whereas Unity calls
    /// every pending Start before any Update of that frame.
    /// </summary>
    public static void Frame()
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (!behaviour.started)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Call(behaviour, "Update");
        }
        foreach ((float, Action) due in later.Where(action => action.Item1 <= Time.now).ToList())
        {
            later.Remove(due);
            due.Item2();
        }
        Input.touches = new Touch[0];
        Input.keyDown = null;
        Time.now += frameTime;
    }

    internal static void Later(float delay, Action action)
    {
        later.Add((Time.now + delay, action));
    }

    internal static MethodInfo Method(object target, string name)
    {
        return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    internal static bool Call(object target, string name)
    {
        MethodInfo method = Method(target, name);
        if (method != null) method.Invoke(target, null);
        return method != null;
    }
}
