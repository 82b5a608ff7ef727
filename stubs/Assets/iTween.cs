// Stand-in for the iTween animation asset: MoveTo moves an object to a world position at a speed
// (linear), turned toward a look target when one is given.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 position;
    float speed;
    object looktarget;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.position = (Vector3)args["position"];
        tween.speed = Convert.ToSingle(args["speed"]);
        tween.looktarget = args["looktarget"];
    }

    void Update()
    {
        if (looktarget is Vector3 point)
            transform.LookAt(point);
        else if (looktarget is Transform target)
            transform.LookAt(target);
        Vector3 to = position - transform.position;
        float step = speed * Time.deltaTime;
        if (to.magnitude <= step)
        {
            transform.position = position;
            enabled = false;
        }
        else
        {
            transform.position += to.normalized * step;
        }
    }
}
