// Stand-in for iTween, the tweening asset: each tween is a component on its target that moves a
// value, a position or a rotation from start to end over its time, frame by frame, then goes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    float duration, elapsed;
    Action<float> apply;

    // Keys match whatever their case.
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    static void Launch(GameObject target, float time, Action<float> apply)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.duration = time;
        tween.apply = apply;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
        GameObject receiver = args["onupdatetarget"] as GameObject ?? target;
        string onUpdate = (string)args["onupdate"];
        Launch(target, Convert.ToSingle(args["time"]), k => receiver.SendMessage(onUpdate, from + (to - from) * k));
    }

    public static void MoveFrom(GameObject target, Vector3 position, float time)
    {
        Vector3 to = target.transform.position;
        target.transform.position = position;
        Launch(target, time, k => target.transform.position = Vector3.Lerp(position, to, k));
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Vector3 from = target.transform.eulerAngles;
        Launch(target, time, k => target.transform.eulerAngles = Vector3.Lerp(from, rotation, k));
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        apply(k);
        if (k >= 1) Destroy(this);
    }
}
