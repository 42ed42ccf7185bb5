// Stand-in for iTween (tweens): each tween ends at once at its end value on the local values, then
// sends "oncomplete" to "oncompletetarget" (the tweened object by default).
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hashtable[args[i]] = args[i + 1];
        return hashtable;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // This stub sets localPosition and ignores "islocal". iTween moves in world space unless
        // "islocal" is true.
        target.transform.localPosition = endFunction(target.transform.localPosition, args, false);
        completeFunction(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        target.transform.localScale = endFunction(target.transform.localScale, args, false);
        completeFunction(target, args);
    }

    // The amounts are fractions of a full turn.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        target.transform.localEulerAngles = endFunction(target.transform.localEulerAngles, args, true);
        completeFunction(target, args);
    }

    static Vector3 endFunction(Vector3 value, Hashtable args, bool turnBool)
    {
        float[] valueArray = { value.x, value.y, value.z };
        string[] keyArray = { "x", "y", "z" };
        for (int i = 0; i < 3; i++)
        {
            if (!args.ContainsKey(keyArray[i])) continue;
            float amount = Convert.ToSingle(args[keyArray[i]]);
            valueArray[i] = turnBool ? valueArray[i] + 360f * amount : amount;
        }
        return new Vector3(valueArray[0], valueArray[1], valueArray[2]);
    }

    static void completeFunction(GameObject target, Hashtable args)
    {
        if (!args.ContainsKey("oncomplete")) return;
        GameObject completeTarget = args["oncompletetarget"] as GameObject ?? target;
        completeTarget.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }
}
