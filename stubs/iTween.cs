/*
 * A small working replacement for the iTween tween plugin, written from the game's calls: each
 * tween is a component on its object that moves its value frame by frame over "time" with the
 * "easetype" ease, then sends "oncomplete" to "oncompletetarget" (or to the object itself).
 * A new tween of the same kind on an object replaces the old one. Keys are read ignoring case.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each tween is a component added by Launch, which first destroys running tweens of the same kind
/// and then stores the duration, the easing curve and an apply callback. Update adds frame time,
/// applies the eased fraction, and once the fraction reaches 1 destroys the tween and sends the
/// oncomplete message.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad }

    string kind;
    Hashtable args;
    float elapsed, duration;
    Func<float, float> ease;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    static iTween Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (var old in target.Tweens().Where(t => t.kind == kind).ToList()) DestroyNow(old);
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        // With no easetype the ease is linear here, while iTween itself defaults to easeOutExpo.
        var type = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.ease = type == EaseType.easeInQuad ? t => t * t
            : type == EaseType.easeOutQuad ? t => t * (2 - t)
            : type == EaseType.easeInOutQuad ? t => t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t
            : (Func<float, float>)(t => t);
        return tween;
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        var renderers = target.Tree().Select(g => g.renderer).Where(r => r != null).ToArray();
        var from = renderers.Select(r => r.material.color).ToArray();
        var to = (Color)args["color"];
        Launch(target, "color", args).apply = t =>
        {
            for (int i = 0; i < renderers.Length; i++) renderers[i].material.color = Color.Lerp(from[i], to, t);
        };
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
        var tween = Launch(target, "value", args);
        tween.apply = t =>
        {
            if (args.ContainsKey("onupdate")) target.SendMessage((string)args["onupdate"], from + (to - from) * t);
        };
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tr = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        var from = local ? tr.localPosition : tr.position;
        var to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
        Launch(target, "move", args).apply = t =>
        {
            if (local) tr.localPosition = Vector3.Lerp(from, to, t); else tr.position = Vector3.Lerp(from, to, t);
        };
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        var tr = target.transform;
        var start = tr.localScale;
        Launch(target, "scale", Hash("time", time)).apply = t =>
            tr.localScale = start + amount * (float)(Math.Sin(t * Math.PI * 4) * (1 - t));
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (var tween in target.Tweens().Where(t => (string)t.args["name"] == name).ToList()) DestroyNow(tween);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        apply(ease(t));
        if (t < 1 || destroyed) return;
        DestroyNow(this);
        var target = args["oncompletetarget"] as GameObject ?? gameObject;
        if (args.ContainsKey("oncomplete")) target.SendMessage((string)args["oncomplete"]);
    }
}

static class TweenTargets
{
    public static iTween[] Tweens(this GameObject go)
    {
        return go.Components.OfType<iTween>().ToArray();
    }
}
