using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part: lays out the scene that the scripts look up, with blank art, and plays it.
/// </summary>
public static class Scene
{
    private static readonly Type[] text = { typeof(TextMesh) }, button = { typeof(Collider), typeof(Renderer) };

    public static void Load()
    {
        Engine.Clear();
        // TouchHelper comes first, so that a touch is taken where the frame began.
        GameObject camera = Put("Main Camera", null, 0, 0, 0, typeof(TouchHelper), typeof(AdMobSelector), typeof(GPServicesHelper), typeof(IAPManager), typeof(Camera), typeof(AudioSource), typeof(Main));
        camera.tag = "MainCamera";
        GameObject buttons = Put("buttons", camera, 0, -5, 0);
        for (int i = 1; i <= 5; i++)
        {
            Put("ButtonPrefab" + i, buttons, i * 0.8f - 2.4f, -2, 5, typeof(Collider), typeof(Renderer), typeof(TextMesh)).tag = "AnswerButton";
        }
        // The menu stands in front of (0,0,0), the end screen of (0,10,0), the wait screen of (0,40,0).
        Put("BannerPlugText", null, 0, 2.6f, 5, text);
        Put("Shadow", Put("HighScore", null, 0, 1.5f, 5, text), 0.03f, -0.03f, 0.01f, text);
        Put("Play", null, 0, 0, 5, button).tag = "Play";
        GameObject baloon = Put("Baloon", null, -0.6f, -1.5f, 5, button);
        baloon.tag = "BaloonButton";
        Put("RemoveAds", baloon, 1.2f, 0, 0, text);
        Put("Score", null, 0, 11.6f, 5, text);
        Put("ScoreNum", null, 0, 11, 5, text);
        Put("Medal", null, 0, 10, 5, typeof(Renderer));
        Put("Repeat", null, -0.8f, 8.8f, 5, button).tag = "RepeatButton";
        Put("Menu", null, 0.8f, 8.8f, 5, button).tag = "MenuButton";
        Put("PlzWait", null, 0, 40, 5, text);
        // The cloud prefab is kept out of play under an inactive object.
        GameObject prefabs = Put("prefabs", null, 0, 0, 0);
        prefabs.SetActive(false);
        GameObject cloud = Put("Cloud", prefabs, 0, 0, 0, typeof(Renderer), typeof(Cloud));
        Put("text", cloud, 0, 0, -0.1f, text);

        Main main = camera.GetComponent<Main>();
        main.cloudPrefab = cloud;
        foreach (FieldInfo field in typeof(Main).GetFields().Where(field => field.FieldType == typeof(Material) || field.FieldType == typeof(AudioClip)))
        {
            Object placeholder = (Object)Activator.CreateInstance(field.FieldType);
            placeholder.name = field.Name;
            field.SetValue(main, placeholder);
        }
        Engine.Load();
        Engine.Frame();
    }

    private static GameObject Put(string name, GameObject parent, float x, float y, float z, params Type[] components)
    {
        GameObject o = new GameObject(name, components);
        o.transform.parent = parent == null ? null : parent.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Touches, for a frame, the point where the camera sees the object.
    /// </summary>
    public static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        Vector3 point = target == null ? new Vector3(0, 0, -1) : Camera.main.WorldToScreenPoint(target.transform.position);
        if (!Seen(point))
        {
            Console.WriteLine(name + " is not seen");
            return;
        }
        Input.touches = new[] { new Touch { position = new Vector2 { x = point.x, y = point.y }, phase = TouchPhase.Began } };
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Engine.Frame();
        }
    }

    public static void Back()
    {
        Input.keyDown = KeyCode.Escape;
        Engine.Frame();
    }

    /// <summary>
    /// What the camera sees: "name: text" for each text, and the material of each object drawn.
    /// </summary>
    public static List<string> View()
    {
        List<string> seen = new List<string>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            TextMesh text = t.GetComponent<TextMesh>();
            if ((text != null || t.renderer != null) && Seen(Camera.main.WorldToScreenPoint(t.position)))
            {
                Material material = t.renderer == null ? null : t.renderer.sharedMaterial;
                seen.Add(t.gameObject.name + (text == null ? "" : ": " + text.text) + (material == null ? "" : " (" + material.name + ")"));
            }
        }
        return seen;
    }

    private static bool Seen(Vector3 point)
    {
        return point.z > 0 && Camera.main.rect.Contains(point);
    }
}
