using UnityEngine;

/// <summary>
/// The cloud that carries a question. Main sends it Shake on a wrong answer and Consume on a right
/// one, and removes it a second later.
/// </summary>
public class Cloud : MonoBehaviour
{
    private Vector3 home;
    private float shakeEnd;
    private bool consumed;

    void Start()
    {
        home = transform.position;
    }

    void Shake()
    {
        shakeEnd = Time.time + 1;
    }

    void Consume()
    {
        consumed = true;
    }

    void Update()
    {
        if (consumed)
        {
            home = home + new Vector3(0, 3, 2) * Time.deltaTime;
        }
        float shake = Time.time < shakeEnd ? Mathf.Sin(Time.time * 60) * 0.1f : 0;
        transform.position = home + new Vector3(shake, 0);
    }
}
