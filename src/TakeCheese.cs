/*
 * Toggles carrying a cheese with one key: the first press picks up the first Cheese-tagged object
 * close enough and in front of this object, the next press puts it down ahead of it. isTakeCheese
 * and takenCheese hold the carried cheese between the two calls.
 */
using UnityEngine;

public class TakeCheese : MonoBehaviour
{
    [SerializeField]
    private string cheeseTagName = "Cheese";
    [SerializeField]
    private float rangeTake = 1.0f;
    [SerializeField]
    private float distancePut = 0.9f;
    [SerializeField]
    private float takeDeg = 45f;
    [SerializeField]
    private KeyCode takeCheeseKey = KeyCode.Space;

    private bool isTakeCheese = false;
    private Transform ownTrans;
    private Cheese takenCheese;

    void Start()
    {
        ownTrans = GetComponent<Transform>();
    }

    void Update()
    {
        if (Input.GetKeyDown(takeCheeseKey))
        {
            if (!isTakeCheese)
            {
                PickCheese();
            }
            else
            {
                PutCheese();
            }
        }
    }

    void PickCheese()
    {
        GameObject[] cheeses = GameObject.FindGameObjectsWithTag(cheeseTagName);
        foreach(var cheese in cheeses)
        {
            var relativePos = cheese.GetComponent<Transform>().position - ownTrans.position;
            float distance = relativePos.magnitude;
            // Requiring a positive range means a range of zero or below disables picking up.
            if(0 < rangeTake && distance <= rangeTake)
            {
                // Vector3.Angle is unsigned, so a 45 degree limit accepts a cone 90 degrees wide
                // around forward.
                float deg = Vector3.Angle(ownTrans.forward, relativePos.normalized);
                if(deg <= takeDeg)
                {
                    var c = cheese.GetComponent<Cheese>();
                    if (c)
                    {
                        c.Take(ownTrans);
                        isTakeCheese = true;
                        takenCheese = c;
                        // Stopping at the first match keeps just one cheese held at a time.
                        break;
                    }
                    else
                    {
                        Debug.LogWarning(cheese.name + "doesn't set Cheese script");
                    }
                }
            }
        }
    }

    void PutCheese()
    {
        Vector3 pos = ownTrans.position + ownTrans.forward * distancePut;
        // Only the height comes from the cheese's StartPosY; x and z lie distancePut ahead along
        // forward.
        pos.y = takenCheese.StartPosY;
        takenCheese.Put(pos);
        takenCheese = null;
        isTakeCheese = false;
    }
}
