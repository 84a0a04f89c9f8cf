using UnityEngine;

/// <summary>
/// A cheese that TakeCheese picks up and puts down.
/// </summary>
public class Cheese : MonoBehaviour
{
    private float startPosY;
    public float StartPosY { get { return startPosY; } }

    void Start()
    {
        startPosY = transform.position.y;
    }

    // 持ち主の子になり、その場で一緒に動く
    public void Take(Transform holder)
    {
        transform.parent = holder;
    }

    public void Put(Vector3 pos)
    {
        transform.parent = null;
        transform.position = pos;
    }
}
