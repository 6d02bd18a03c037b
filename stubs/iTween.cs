// Stand-in for iTween (tweening library): Hash, MoveTo, MoveBy and ShakePosition move the object
// over simulated time, linearly, through an iTween component added to it.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only delay, islocal, looptype, time, position, amount, x, y, z and speed are read from the hash.
/// Other keys, such as easetype or oncomplete, are ignored. Real iTween eases by default with
/// easeOutExpo and sends the oncomplete method when it finishes, while this stub moves linearly and
/// calls nothing back.
/// </summary>
public class iTween : MonoBehaviour
{
    private enum Kind { MoveTo, MoveBy, Shake }

    private Kind kind;
    private Hashtable args;
    private float duration;
    private float delay;
    private string loopType;
    private bool isLocal;
    private bool started;
    private float elapsed;
    private Vector3 from;
    private Vector3 to;
    private Vector3 amount;

    // Pairs of key and value; keys are not case-sensitive, as in iTween.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[(string)args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves to the given position, or to the given x/y/z with the other axes kept.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveTo);
    }

    // Moves by the given amount along the object's own axes.
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveBy);
    }

    // Shakes by random offsets within the given amounts for its time, then restores the position.
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Shake);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.delay = GetFloat(args, "delay", 0f);
        tween.isLocal = args["islocal"] is bool && (bool)args["islocal"];
        tween.loopType = args["looptype"] != null ? args["looptype"].ToString().ToLowerInvariant() : "none";
        tween.duration = GetFloat(args, "time", 1f);
    }

    private static float GetFloat(Hashtable args, string key, float fallback)
    {
        object value = args[key];
        return value == null ? fallback : Convert.ToSingle(value);
    }

    private Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set
        {
            if (isLocal) transform.localPosition = value;
            else transform.position = value;
        }
    }

    private void Begin()
    {
        started = true;
        from = Position;
        if (kind == Kind.MoveTo)
        {
            to = args["position"] is Vector3 ? (Vector3)args["position"] : from;
            to = new Vector3(GetFloat(args, "x", to.x), GetFloat(args, "y", to.y), GetFloat(args, "z", to.z));
        }
        else
        {
            amount = args["amount"] is Vector3 ? (Vector3)args["amount"] : Vector3.zero;
            amount = new Vector3(GetFloat(args, "x", amount.x), GetFloat(args, "y", amount.y), GetFloat(args, "z", amount.z));
            to = kind == Kind.MoveBy ? from + (isLocal ? amount : transform.rotation * amount) : from;
        }
        if (args["speed"] != null && kind != Kind.Shake)
        {
            duration = Vector3.Distance(from, to) / GetFloat(args, "speed", 1f);
        }
    }

    private void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!started)
        {
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;

        if (kind == Kind.Shake)
        {
            if (t >= 1f)
            {
                Position = from;
                Destroy(this);
                return;
            }
            // The shake fades out over its time.
            float fade = 1f - t;
            Position = from + new Vector3(
                UnityEngine.Random.Range(-amount.x, amount.x) * fade,
                UnityEngine.Random.Range(-amount.y, amount.y) * fade,
                UnityEngine.Random.Range(-amount.z, amount.z) * fade);
            return;
        }

        Position = Vector3.Lerp(from, to, t);
        if (t < 1f)
        {
            return;
        }
        if (loopType == "loop")
        {
            Position = from;
            elapsed = 0f;
        }
        else if (loopType == "pingpong")
        {
            Vector3 swap = from;
            from = to;
            to = swap;
            elapsed = 0f;
        }
        else
        {
            Destroy(this);
        }
    }
}
