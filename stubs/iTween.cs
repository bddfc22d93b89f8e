// Stand-in for the iTween plug-in: ValueTo with the keys the game passes, run each frame by the
// engine stand-in. Only linear easing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls onupdate and oncomplete only when they are Action&lt;object&gt; delegates. The real iTween
/// takes a method name and sends it as a message, but a name is ignored here, as is every key that
/// ValueTo does not read.
/// </summary>
public class iTween
{
    public enum EaseType { linear }
    public enum LoopType { none, loop, pingPong }

    static readonly List<iTween> running = new List<iTween>();
    GameObject target;
    object from, to;
    float time, delay, elapsed;
    bool ignoreTimeScale, backwards;
    LoopType loop;
    Action<object> onUpdate, onComplete;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Tweens from "from" to "to" over "time" seconds after "delay"; several run at once on one object.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        running.Add(new iTween
        {
            target = target,
            from = args["from"],
            to = args["to"],
            time = Convert.ToSingle(args["time"] ?? 1f),
            delay = Convert.ToSingle(args["delay"] ?? 0f),
            ignoreTimeScale = args["ignoretimescale"] is true,
            loop = args["looptype"] is LoopType l ? l : LoopType.none,
            onUpdate = args["onupdate"] as Action<object>,
            onComplete = args["oncomplete"] as Action<object>,
        });
    }

    internal static void Clear() => running.Clear();

    internal static void Tick()
    {
        foreach (iTween t in running.ToArray())
        {
            if (!t.target)
            {
                running.Remove(t);
                continue;
            }
            if (!t.target.activeInHierarchy) continue;
            float dt = t.ignoreTimeScale ? Engine.FrameTime : Time.deltaTime;
            if (t.delay > 0)
            {
                t.delay -= dt;
                continue;
            }
            t.elapsed += dt;
            float p = t.time <= 0 ? 1 : Math.Min(t.elapsed / t.time, 1);
            Engine.Guard(() => t.onUpdate?.Invoke(Lerp(t.from, t.to, t.backwards ? 1 - p : p)));
            if (p < 1) continue;
            t.elapsed = 0;
            if (t.loop == LoopType.pingPong) t.backwards = !t.backwards;
            if (t.loop != LoopType.none) continue;
            running.Remove(t);
            Engine.Guard(() => t.onComplete?.Invoke(null));
        }
    }

    static object Lerp(object a, object b, float p) => a switch
    {
        float f => f + ((float)b - f) * p,
        Vector2 v => v + ((Vector2)b - v) * p,
        Vector3 v => v + ((Vector3)b - v) * p,
        Color c when b is Color d => new Color(c.r + (d.r - c.r) * p, c.g + (d.g - c.g) * p, c.b + (d.b - c.b) * p, c.a + (d.a - c.a) * p),
        _ => b,
    };
}
