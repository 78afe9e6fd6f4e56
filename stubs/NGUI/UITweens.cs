// Stand-in for NGUI (written from the callers in src/): the tweens (UITweener, TweenAlpha,
// TweenScale, TweenPosition) and EventDelegate, the serializable "call this method on this
// MonoBehaviour" that tweens and src/ scripts keep in their onFinished lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A method of a MonoBehaviour, named: Execute calls it by reflection (public or not, no arguments).
/// </summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate()
    {
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    /// <summary>Calls the method; false when there is no live target or no such method.</summary>
    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return false;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, null);
                return true;
            }
        }
        Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
        return false;
    }

    /// <summary>Executes each delegate of the list in order.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        // A copy, so a callback that edits the list does not disturb this pass.
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (copy[i] != null)
            {
                copy[i].Execute();
            }
        }
    }
}

/// <summary>
/// Runs a value from its "from" (factor 0) to its "to" (factor 1) over duration seconds, starting
/// delay seconds after it first updates (after PlayForward or ResetToBeginning); in real time when
/// ignoreTimeScale. Style Once stops at the end, disables the tweener and executes onFinished;
/// Loop starts again from 0; PingPong goes back and forth. Only enabled tweeners run, so an enabled
/// tweener plays by itself from its first frame.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public bool ignoreTimeScale = true;
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool _started;
    private float _startTime;
    private float _factor;
    private float _direction = 1f;

    /// <summary>Plays from where the tweener is towards "to" (enables it).</summary>
    public void PlayForward()
    {
        _direction = 1f;
        enabled = true;
    }

    /// <summary>Goes back to "from" (applying it) and restarts the delay; does not enable it.</summary>
    public void ResetToBeginning()
    {
        _started = false;
        _factor = 0f;
        _direction = 1f;
        Sample(0f);
    }

    private void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;

        if (!_started)
        {
            _started = true;
            _startTime = time + delay;
        }
        if (time < _startTime)
        {
            return;
        }

        float step = duration > 0f ? delta / duration : 1f;
        _factor += step * _direction;

        if (style == Style.Loop)
        {
            if (_factor > 1f)
            {
                _factor -= Mathf.Floor(_factor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1f)
            {
                _factor = 1f - (_factor - 1f);
                _direction = -1f;
            }
            else if (_factor < 0f)
            {
                _factor = -_factor;
                _direction = 1f;
            }
            _factor = Mathf.Clamp01(_factor);
        }
        else if (_factor >= 1f)
        {
            _factor = 1f;
            Sample(1f);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }

        Sample(_factor);
    }

    private void Sample(float factor)
    {
        OnUpdate(Mathf.Clamp01(factor));
    }

    /// <summary>Applies the value at this factor (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor);
}

/// <summary>Tweens the alpha of the widget (else the panel) on its object.</summary>
public class TweenAlpha : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float value = Mathf.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = value;
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = value;
            return;
        }
        // An object with neither: the first widget under it.
        widget = GetComponentInChildren<UIWidget>();
        if (widget != null)
        {
            widget.alpha = value;
        }
    }
}

/// <summary>Tweens its object's localScale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

/// <summary>Tweens its object's localPosition.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
