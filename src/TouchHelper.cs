/*
 * Each frame, raises OnTouchDown with the position and finger id of every touch that has just
 * begun; with no listener subscribed, touches are ignored.
 */
using UnityEngine;

public class TouchHelper : MonoBehaviour
{
    private static TouchHelper instance;
    public static TouchHelper Instance { get { return instance; } }

    public event System.Action<Vector2, int> OnTouchDown;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began && OnTouchDown != null)
            {
                OnTouchDown(touch.position, touch.fingerId);
            }
        }
    }
}
