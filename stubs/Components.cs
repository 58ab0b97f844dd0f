// Stand-in for Unity's texts, renderers, sound, camera and physics: nothing is drawn or heard, a
// sound prints its clip's name, the camera sees 60 degrees up a screen one unit square, and each
// collider is a ball of radius 0.4.
using System;
using System.Linq;

namespace UnityEngine;

public class TextMesh : Component
{
    public string text = "";
}

public class Renderer : Component
{
    public Material sharedMaterial;
}

public class Material : Object
{
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public void PlayOneShot(AudioClip clip)
    {
        Console.WriteLine("sound: " + clip.name);
    }
}

public class Collider : Component
{
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Collider collider;
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        hit = new RaycastHit();
        float nearest = float.MaxValue;
        foreach (Collider collider in Object.FindObjectsOfType<Collider>())
        {
            System.Numerics.Vector3 to = collider.transform.position - ray.origin;
            float along = System.Numerics.Vector3.Dot(to, ray.direction);
            if (along > 0 && along < nearest && (to - along * (System.Numerics.Vector3)ray.direction).Length() <= 0.4f)
            {
                nearest = along;
                hit.collider = collider;
            }
        }
        return hit.collider != null;
    }
}

public class Camera : Component
{
    private const float tanHalfView = 0.57735f;
    public Rect rect = new Rect(0, 0, 1, 1);

    /// <summary>
    /// Throws when no camera is tagged MainCamera, where Unity's Camera.main gives null.
    /// </summary>
    public static Camera main { get { return FindObjectsOfType<Camera>().First(camera => camera.gameObject.tag == "MainCamera"); } }

    public Ray ScreenPointToRay(Vector3 position)
    {
        Rect r = rect;
        Vector3 look = new Vector3(((position.x - r.x) * 2 / r.width - 1) * tanHalfView * r.width / r.height, ((position.y - r.y) * 2 / r.height - 1) * tanHalfView, 1);
        return new Ray { origin = transform.position, direction = (transform.rotation * look).normalized };
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Rect r = rect;
        Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        // x and y here are fractions of a screen one unit square, so they match viewport
        // coordinates, where Unity gives pixels; z is depth along the camera's forward, as in
        // Unity.
        return new Vector3(r.x + (p.x / p.z / tanHalfView * r.height / r.width + 1) * r.width / 2, r.y + (p.y / p.z / tanHalfView + 1) * r.height / 2, p.z);
    }
}
