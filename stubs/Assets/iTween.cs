// Stand-in for the iTween asset (tweening by Hashtable arguments), the part the project calls (AnimationManager):
// Hash, ValueTo and StopByName. ValueTo adds an iTween component to the target that runs over game time (its
// Update): after "delay" seconds it sends "onstart" (with "onstartparams") to "onstarttarget", then every frame
// sends "onupdate" with the value between "from" and "to" (a float or a Vector3) to "onupdatetarget", linearly
// over "time" seconds; the last update carries "to" exactly, then "oncomplete" (with "oncompleteparams") goes to
// "oncompletetarget" and the component goes away. Targets default to the tweened object. Callbacks are sent like
// Unity's SendMessage: by name, by reflection, to every script on the target object that has such a method
// (private ones too), with the parameter or without one. StopByName ends every tween of that "name" at once,
// without callbacks. The arguments are copied when the tween is made, so the caller may reuse its table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> s_Tweens = new List<iTween>();

    string tweenName;
    float time;
    float delay;
    object from;
    object to;
    Hashtable args;
    float elapsed;
    bool started;
    bool stopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        object from = args["from"];
        object to = args["to"];
        if (!(from is float && to is float) && !(from is Vector3 && to is Vector3))
        {
            Debug.LogError("iTween Error: ValueTo() needs \"from\" and \"to\" values of the same type (float or Vector3).");
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.args = new Hashtable(args);
        tween.tweenName = args["name"] as string;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.from = from;
        tween.to = to;
        s_Tweens.RemoveAll(t => t == null);
        s_Tweens.Add(tween);
    }

    public static void StopByName(string name)
    {
        foreach (iTween tween in s_Tweens.ToArray())
        {
            if (tween == null || tween.tweenName != name)
                continue;
            tween.stopped = true;
            s_Tweens.Remove(tween);
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped || args == null)
            return;
        elapsed += Time.deltaTime;
        if (!started)
        {
            if (elapsed < delay)
                return;
            elapsed -= delay;
            started = true;
            CallBack("onstart");
            if (stopped)
                return;
        }
        float percentage = time > 0f ? Mathf.Clamp(elapsed / time, 0f, 1f) : 1f;
        object value;
        if (from is float)
            value = Mathf.Lerp((float)from, (float)to, percentage);
        else
            value = percentage >= 1f ? (Vector3)to : (Vector3)from + ((Vector3)to - (Vector3)from) * percentage;
        Send(Target("onupdatetarget"), args["onupdate"] as string, value);
        if (percentage < 1f || stopped)
            return;
        stopped = true;
        s_Tweens.Remove(this);
        CallBack("oncomplete");
        Destroy(this);
    }

    void CallBack(string key)
    {
        Send(Target(key + "target"), args[key] as string, args[key + "params"]);
    }

    GameObject Target(string key)
    {
        GameObject target = args[key] as GameObject;
        return target != null ? target : gameObject;
    }

    // Unity's SendMessage with DontRequireReceiver: every script on the object with a method of that name.
    static void Send(GameObject target, string method, object value)
    {
        if (string.IsNullOrEmpty(method) || target == null)
            return;
        foreach (MonoBehaviour receiver in target.transform.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (receiver.gameObject != target)
                continue;
            for (Type type = receiver.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo found = null;
                foreach (MethodInfo m in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == method && (ps.Length == 0 || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        found = m;
                        break;
                    }
                }
                if (found == null)
                    continue;
                try
                {
                    found.Invoke(receiver, found.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                break;
            }
        }
    }
}
