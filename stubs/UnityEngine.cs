// Plain stand-in for the Unity engine: objects in a tree; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Unity names the copy with a (Clone) suffix; here the copy keeps the original's name.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        GameObject copy = (GameObject)original.MemberwiseClone();
        copy.components = new();
        original.components.ForEach(component => copy.Add((Component)component.MemberwiseClone()));
        copy.transform.children = new();
        foreach (Transform child in original.transform)
        {
            Instantiate(child.gameObject, copy.transform);
        }

        copy.transform.parent = parent;
        return copy;
    }

    /// <summary>
    /// Unity destroys at the end of the frame and sends OnDestroy to every component of a destroyed
    /// GameObject; here a GameObject is only detached from its parent at once, and only a single
    /// destroyed Component gets OnDestroy.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
        {
            gameObject.transform.parent = null;
        }
        else if (obj is Component component && component.gameObject.components.Remove(component))
        {
            component.Send("OnDestroy");
        }
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        Add(new RectTransform());
    }

    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = (T)Add(new T());
        component.Send("Awake");
        return component;
    }

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal void Send(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class MonoBehaviour : Component { }

public class Transform : Component, IEnumerable
{
    internal List<Transform> children = new();

    public Transform parent
    {
        get;
        set
        {
            field?.children.Remove(this);
            field = value;
            value?.children.Add(this);
        }
    }

    public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

    public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class RectTransform : Transform
{
    public Rect rect;
    public Vector2 anchoredPosition;

    public enum Axis { Horizontal, Vertical }

    public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
        rect = axis == Axis.Vertical ? rect with { height = size } : rect with { width = size };
}

public record struct Rect(float width, float height);

public record struct Vector2(float x, float y);

public record struct Color(float r, float g, float b, float a)
{
    public static Color grey => new(.5f, .5f, .5f, 1f);
}
