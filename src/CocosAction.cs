// The game's action library (Cocos2d-style actions): sequences, spawns, delays, value tweens, moves,
// back easing and calls by method name, run per object and stepped every frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every action. Start resets it for a (new) run; Step advances it by dt seconds and returns
/// the time left over once it has finished (0 or more), or -1 while it still runs.
/// </summary>
public abstract class CCAction
{
    internal abstract void Start();
    internal abstract float Step(float dt);
}

/// <summary>
/// An action with a known length: instant calls have 0, intervals their duration.
/// </summary>
public abstract class CCFiniteTimeAction : CCAction
{
    internal float duration;
}

/// <summary>
/// An action that lasts a duration. Update receives the (possibly eased) fraction of that duration;
/// it is 1 exactly on the last step, so a 0-second interval still ends.
/// </summary>
public abstract class CCActionInterval : CCFiniteTimeAction
{
    // Frame times add up with float error; 30 steps of 1/30 s should end a 1 s delay.
    const float Epsilon = 0.0001f;
    protected float elapsed;

    internal override void Start()
    {
        elapsed = 0f;
    }

    internal override float Step(float dt)
    {
        elapsed += dt;
        bool end = elapsed >= duration - Epsilon;
        Update(end ? 1f : elapsed / duration);
        return end ? Math.Max(0f, elapsed - duration) : -1f;
    }

    internal virtual void Update(float t)
    {
    }
}

/// <summary>
/// Runs its actions one after another; instant ones that follow each other all run in the same step.
/// </summary>
public class CCSequence : CCActionInterval
{
    CCFiniteTimeAction[] actions;
    int index;
    bool current;

    public static CCSequence Create(params CCFiniteTimeAction[] actions)
    {
        CCSequence sequence = new CCSequence();
        sequence.actions = actions;
        for (int i = 0; i < actions.Length; i++)
        {
            sequence.duration += actions[i].duration;
        }
        return sequence;
    }

    internal override void Start()
    {
        base.Start();
        index = 0;
        current = false;
    }

    internal override float Step(float dt)
    {
        float left = dt;
        while (index < actions.Length)
        {
            if (!current)
            {
                actions[index].Start();
                current = true;
            }
            left = actions[index].Step(left);
            // A call in this step may have stopped every action of the object running this one.
            if (CCActionRunner.Halted || left < 0f)
            {
                return -1f;
            }
            index++;
            current = false;
        }
        return left;
    }
}

/// <summary>
/// Runs its actions side by side; it ends when the longest one ends.
/// </summary>
public class CCSpawn : CCActionInterval
{
    CCFiniteTimeAction[] actions;
    bool[] done;

    public static CCSpawn Create(params CCFiniteTimeAction[] actions)
    {
        CCSpawn spawn = new CCSpawn();
        spawn.actions = actions;
        spawn.done = new bool[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            spawn.duration = Math.Max(spawn.duration, actions[i].duration);
        }
        return spawn;
    }

    internal override void Start()
    {
        base.Start();
        for (int i = 0; i < actions.Length; i++)
        {
            done[i] = false;
            actions[i].Start();
        }
    }

    internal override float Step(float dt)
    {
        elapsed += dt;
        bool all = true;
        for (int i = 0; i < actions.Length; i++)
        {
            if (!done[i])
            {
                done[i] = actions[i].Step(dt) >= 0f;
                if (CCActionRunner.Halted)
                {
                    return -1f;
                }
                all &= done[i];
            }
        }
        return all ? Math.Max(0f, elapsed - duration) : -1f;
    }
}

/// <summary>
/// Calls a method by name on the target with one string argument, as SendMessage does: non-public
/// methods are found, a method without parameters drops the string, and a missing one is skipped.
/// </summary>
public class CCCallFunc : CCFiniteTimeAction
{
    GameObject target;
    string method;
    string arg;

    public static CCCallFunc Create(GameObject target, string method, string arg)
    {
        CCCallFunc call = new CCCallFunc();
        call.target = target;
        call.method = method;
        call.arg = arg;
        return call;
    }

    internal override void Start()
    {
    }

    internal override float Step(float dt)
    {
        if (target != null && !string.IsNullOrEmpty(method))
        {
            target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
        return dt;
    }
}

/// <summary>
/// Tweens a number from `from` to `to` over the duration: every step calls the target's method with
/// object[]{ value (a boxed double), param }, and the last call carries exactly `to`.
/// </summary>
public class CCActionTween : CCActionInterval
{
    GameObject target;
    string method;
    object param;
    double from;
    double to;

    public static CCActionTween Create(float duration, GameObject target, string method, object param, double from, double to)
    {
        CCActionTween tween = new CCActionTween();
        tween.duration = duration;
        tween.target = target;
        tween.method = method;
        tween.param = param;
        tween.from = from;
        tween.to = to;
        return tween;
    }

    internal override void Update(float t)
    {
        double value = t == 1f ? to : from + (to - from) * t;
        if (target != null)
        {
            target.SendMessage(method, new object[] { value, param }, SendMessageOptions.RequireReceiver);
        }
    }
}

/// <summary>
/// Waits for the duration.
/// </summary>
public class CCDelayTime : CCActionInterval
{
    public static CCDelayTime Create(float duration)
    {
        CCDelayTime delay = new CCDelayTime();
        delay.duration = duration;
        return delay;
    }
}

/// <summary>
/// Moves the target in a straight line from where it is when the move starts to the position, in
/// world coordinates (CCCoordinate.World) or else local ones.
/// </summary>
public class CCMoveTo : CCActionInterval
{
    GameObject target;
    Vector3 position;
    Vector3 start;
    CCCoordinate coordinate;

    public static CCMoveTo Create(GameObject target, float duration, Vector3 position, CCCoordinate coordinate)
    {
        CCMoveTo move = new CCMoveTo();
        move.target = target;
        move.duration = duration;
        move.position = position;
        move.coordinate = coordinate;
        return move;
    }

    internal override void Start()
    {
        base.Start();
        if (target != null)
        {
            start = coordinate == CCCoordinate.World ? target.transform.position : target.transform.localPosition;
        }
    }

    internal override void Update(float t)
    {
        if (target == null)
        {
            return;
        }
        Vector3 p = t == 1f ? position : start + (position - start) * t;
        if (coordinate == CCCoordinate.World)
        {
            target.transform.position = p;
        }
        else
        {
            target.transform.localPosition = p;
        }
    }
}

/// <summary>
/// Back easing: runs the inner interval over its own duration with its time fraction reshaped.
/// </summary>
public abstract class CCEaseBack : CCActionInterval
{
    protected const float Overshoot = 1.70158f;
    CCActionInterval inner;

    protected void SetInner(CCActionInterval action)
    {
        inner = action;
        duration = action.duration;
    }

    internal override void Start()
    {
        base.Start();
        inner.Start();
    }

    internal override void Update(float t)
    {
        inner.Update(t >= 1f ? 1f : Ease(t));
    }

    protected abstract float Ease(float t);
}

/// <summary>
/// Pulls back below the start first, then speeds to the end.
/// </summary>
public class CCEaseBackIn : CCEaseBack
{
    public static CCEaseBackIn Create(CCActionInterval action)
    {
        CCEaseBackIn ease = new CCEaseBackIn();
        ease.SetInner(action);
        return ease;
    }

    protected override float Ease(float t)
    {
        return t * t * ((Overshoot + 1f) * t - Overshoot);
    }
}

/// <summary>
/// Overshoots past the end, then settles on it.
/// </summary>
public class CCEaseBackOut : CCEaseBack
{
    public static CCEaseBackOut Create(CCActionInterval action)
    {
        CCEaseBackOut ease = new CCEaseBackOut();
        ease.SetInner(action);
        return ease;
    }

    protected override float Ease(float t)
    {
        t -= 1f;
        return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
    }
}

/// <summary>
/// Restarts its action each time it ends, forever. A pass that ends starts again on the next frame,
/// so an instant body (a call) runs once per frame.
/// </summary>
public class CCRepeatForever : CCAction
{
    CCActionInterval inner;

    public static CCRepeatForever Create(CCActionInterval action)
    {
        CCRepeatForever repeat = new CCRepeatForever();
        repeat.inner = action;
        return repeat;
    }

    internal override void Start()
    {
        inner.Start();
    }

    internal override float Step(float dt)
    {
        if (inner.Step(dt) >= 0f && !CCActionRunner.Halted)
        {
            inner.Start();
        }
        return -1f;
    }
}

/// <summary>
/// Runs and stops actions on a GameObject. RunAction(go, action) also works as go.RunAction(action).
/// </summary>
public static class CocosAction
{
    /// <summary>
    /// The action starts on the object's next frame, after the ones already running there.
    /// </summary>
    public static void RunAction(this GameObject owner, CCAction action)
    {
        CCActionRunner runner = owner.GetComponent<CCActionRunner>();
        if (runner == null)
        {
            runner = owner.AddComponent<CCActionRunner>();
        }
        action.Start();
        runner.Add(action);
    }

    /// <summary>
    /// Stops every action run on the object, also the one whose call is stopping them.
    /// </summary>
    public static void StopAllActions(GameObject owner)
    {
        if (owner == null)
        {
            return;
        }
        CCActionRunner runner = owner.GetComponent<CCActionRunner>();
        if (runner != null)
        {
            runner.StopAll();
        }
    }
}

/// <summary>
/// Hidden per-object driver, added by the first RunAction: steps the object's running actions once
/// a frame (only while the object is active, like any script) and drops them when they end.
/// </summary>
public class CCActionRunner : MonoBehaviour
{
    class Entry
    {
        public CCAction action;
        public bool stopped;
    }

    static Entry current;
    readonly List<Entry> entries = new List<Entry>();

    /// <summary>
    /// True while the action being stepped has been stopped by one of its own calls.
    /// </summary>
    internal static bool Halted
    {
        get { return current != null && current.stopped; }
    }

    internal void Add(CCAction action)
    {
        entries.Add(new Entry { action = action });
    }

    internal void StopAll()
    {
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].stopped = true;
        }
        entries.Clear();
    }

    void Update()
    {
        // Actions added during this pass (by calls inside it) start on the next frame.
        Entry[] running = entries.ToArray();
        float dt = Time.deltaTime;
        Entry previous = current;
        for (int i = 0; i < running.Length; i++)
        {
            if (running[i].stopped)
            {
                continue;
            }
            current = running[i];
            try
            {
                if (running[i].action.Step(dt) >= 0f)
                {
                    entries.Remove(running[i]);
                }
            }
            catch (Exception e)
            {
                entries.Remove(running[i]);
                Debug.LogException(e);
            }
        }
        current = previous;
    }
}
