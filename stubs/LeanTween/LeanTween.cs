// Replacement for the LeanTween tweening library: only what the scripts call. Tweens run in frame
// time on a MonoBehaviour of a hidden object that is kept across level loads.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutSine,
}

/// <summary>
/// One running tween, set up by chained calls.
/// </summary>
public class LTDescr
{
    internal GameObject Target;
    internal float From;
    internal float To;
    internal float Time;
    internal float Elapsed;
    internal LeanTweenType Ease;
    internal Action<float> OnUpdate;
    internal Action<object> OnComplete;

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.OnUpdate += onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        this.OnComplete = onComplete;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.Ease = ease;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    private static LeanTween runner;

    private readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>
    /// Tweens a value from one number to another over time seconds.
    /// </summary>
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        if (runner == null)
        {
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }

        var tween = new LTDescr { Target = gameObject, From = from, To = to, Time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// Turns the object's Euler angle on X from where it is to the given one.
    /// </summary>
    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        return value(gameObject, transform.eulerAngles.x, to, time).setOnUpdate((float x) =>
        {
            var euler = transform.eulerAngles;
            euler.x = x;
            transform.eulerAngles = euler;
        });
    }

    /// <summary>
    /// Drops the object's tweens without completing them.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        if (runner != null)
        {
            runner.tweens.RemoveAll(t => t.Target == gameObject);
        }
    }

    private void Update()
    {
        foreach (var tween in this.tweens.ToArray())
        {
            if (!this.tweens.Contains(tween))
            {
                continue;
            }

            tween.Elapsed = Math.Min(tween.Elapsed + Time.deltaTime, tween.Time);
            var progress = tween.Time > 0f ? tween.Elapsed / tween.Time : 1f;
            if (tween.Ease == LeanTweenType.easeOutSine)
            {
                progress = MathF.Sin(progress * MathF.PI * 0.5f);
            }

            tween.OnUpdate?.Invoke(tween.From + ((tween.To - tween.From) * progress));
            if (tween.Elapsed >= tween.Time)
            {
                this.tweens.Remove(tween);
                tween.OnComplete?.Invoke(null);
            }
        }
    }
}
