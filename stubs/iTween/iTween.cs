// Stand-in for the project's modified iTween (global namespace): CanvasTo fades the CanvasGroup of a GameObject to
// an alpha over a time. A tween is an iTween component on the target that moves the value each frame over scaled
// time, from the current alpha, after an optional delay, and then removes itself. Arguments: "alpha", "time"
// (default 1), "delay" (default 0). A new CanvasTo on a target stops the tween already running there, as iTween
// does with conflicting tweens.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private CanvasGroup group;
    private float from;
    private float to;
    private float time = 1f;
    private float delay;
    private float elapsed;
    private bool started;
    private bool done;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void CanvasTo(GameObject target, float alpha, float time)
    {
        CanvasTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void CanvasTo(GameObject target, Hashtable args)
    {
        var canvasGroup = target.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            return;
        }
        foreach (iTween running in target.GetComponents<iTween>())
        {
            running.done = true;
            Destroy(running);
        }
        var tween = target.AddComponent<iTween>();
        tween.group = canvasGroup;
        tween.to = ToFloat(args.ContainsKey("alpha") ? args["alpha"] : 0f);
        if (args.ContainsKey("time"))
        {
            tween.time = ToFloat(args["time"]);
        }
        if (args.ContainsKey("delay"))
        {
            tween.delay = ToFloat(args["delay"]);
        }
    }

    static float ToFloat(object value)
    {
        return System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    void Update()
    {
        if (done)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            from = group.alpha;
        }
        elapsed += dt;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        if (group != null)
        {
            group.alpha = Mathf.Lerp(from, to, t);
        }
        if (t >= 1f)
        {
            done = true;
            Destroy(this);
        }
    }
}
