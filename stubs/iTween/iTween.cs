// Stand-in for iTween: each call (MoveTo, ScaleTo, RotateTo, ValueTo, ColorTo ...) adds an iTween
// component to the object that, over the frames the engine runs, moves the value from where it is
// (or from the given start) to the given end in `time` seconds after `delay`, eased by `easetype`,
// looping or ping-ponging by `looptype`, and sends its onstart, onupdate and oncomplete messages.
// Arguments come as a Hashtable of name and value pairs (see Hash); names are read in any case.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Fewer members than iTween's EaseType, which also has the sine, spring, circ-in, back-in,
    /// bounce-in, elastic-in and in-out variants and punch. Because GetEnum falls back when it
    /// can't parse, a name such as "easeInSine" passed as a string gives easeOutExpo here. In
    /// iTween that name would ease as asked.
    /// </summary>
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeOutCirc,
        linear,
        easeOutBounce,
        easeOutBack,
        easeOutElastic,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    /// <summary>
    /// The arguments of every running tween, each with its "target" object and its "type".
    /// </summary>
    public static List<Hashtable> tweens = new List<Hashtable>();

    /// <summary>
    /// What the tween changes: "move", "scale", "rotate", "value", "shake" or "color".
    /// </summary>
    public string type;

    /// <summary>
    /// How it was asked for: "to", "from", "add" or "by".
    /// </summary>
    public string method;

    public LoopType loopType = LoopType.none;
    public float time = 1f;
    public float delay = 0f;
    public EaseType easeType = EaseType.easeOutExpo;

    private Hashtable args;
    private bool isLocal;
    private bool started;
    private bool reverse;
    private float delayLeft;
    private float runningTime;
    private Vector3 fromVector;
    private Vector3 toVector;
    private Vector3[] path;
    private object fromValue;
    private object toValue;
    private Color[] fromColors;
    private Color toColor;
    private List<Component> colorTargets;
    private Vector3 shakeOrigin;

    // ---- the calls ----

    /// <summary>
    /// A Hashtable from name, value, name, value ...
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        // An odd count of arguments drops the last name here. iTween instead logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "to");
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "from");
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "add");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "to");
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "from");
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "to");
    }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "from");
    }

    /// <summary>
    /// Rotates by the amount in degrees.
    /// </summary>
    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "add");
    }

    /// <summary>
    /// Rotates by the amount in whole turns (1 is 360 degrees).
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, "rotate", "by");
    }

    /// <summary>
    /// Tweens a number, vector or colour from "from" to "to" and sends each value to the onupdate
    /// method.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", "to");
    }

    /// <summary>
    /// Shakes the position by up to "amount", less and less, and puts it back at the end.
    /// </summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, args, "shake", "position");
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "color", "to");
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "color", "fade");
    }

    /// <summary>
    /// One step of a move towards the position, for a call every frame: the closer, the smaller.
    /// </summary>
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        Hashtable a = Clean(args);
        bool local = GetBool(a, "islocal", false);
        Vector3 current = local ? target.transform.localPosition : target.transform.position;
        Vector3 goal = TargetVector(a, "position", current, local);
        Vector3 next = Step(current, goal, GetFloat(a, "time", 1f));
        if (local) target.transform.localPosition = next;
        else target.transform.position = next;
    }

    /// <summary>
    /// One step of a rotation towards the angles, for a call every frame.
    /// </summary>
    public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
    {
        Vector3 current = target.transform.eulerAngles;
        Vector3 next = new Vector3(
            current.x + Mathf.DeltaAngle(current.x, rotation.x) * StepFactor(time),
            current.y + Mathf.DeltaAngle(current.y, rotation.y) * StepFactor(time),
            current.z + Mathf.DeltaAngle(current.z, rotation.z) * StepFactor(time));
        target.transform.eulerAngles = next;
    }

    private static float StepFactor(float time)
    {
        return time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime / time);
    }

    private static Vector3 Step(Vector3 current, Vector3 goal, float time)
    {
        return current + (goal - current) * StepFactor(time);
    }

    /// <summary>
    /// Gets the object ready for tweens; a stand-in object needs nothing.
    /// </summary>
    public static void Init(GameObject target)
    {
    }

    /// <summary>
    /// Stops the tweens of the object.
    /// </summary>
    public static void Stop(GameObject target)
    {
        Stop(target, null);
    }

    /// <summary>
    /// Stops the tweens of the object of that type ("move", "rotate" ...).
    /// </summary>
    public static void Stop(GameObject target, string type)
    {
        if (target == null) return;
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            // The name here must equal the tween's type, ignoring case. iTween instead compares it
            // with the start of type plus method, so "moveto" stops only MoveTo tweens there, but
            // here it stops nothing.
            if (type == null || string.Equals(tween.type, type, StringComparison.OrdinalIgnoreCase)) tween.Dispose();
        }
    }

    /// <summary>
    /// Stops the tweens of the object and, with includechildren, those of its children too.
    /// </summary>
    public static void Stop(GameObject target, bool includechildren)
    {
        if (target == null) return;
        if (!includechildren)
        {
            Stop(target);
            return;
        }
        foreach (iTween tween in target.GetComponentsInChildren<iTween>(true)) tween.Dispose();
    }

    private static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null) return;
        Hashtable a = Clean(args);
        a["target"] = target;
        a["type"] = type;
        a["method"] = method;
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(a);
    }

    // ---- one tween ----

    private void Setup(Hashtable a)
    {
        args = a;
        type = (string)a["type"];
        method = (string)a["method"];
        time = GetFloat(a, "time", 1f);
        delay = GetFloat(a, "delay", 0f);
        isLocal = GetBool(a, "islocal", false);
        easeType = GetEnum(a, "easetype", EaseType.easeOutExpo);
        loopType = GetEnum(a, "looptype", LoopType.none);
        delayLeft = delay;
        tweens.Add(a);
        if (method == "from") ApplyStartAtOnce();
    }

    /// <summary>
    /// A From tween shows its start value at once and tweens back to where the object was.
    /// </summary>
    private void ApplyStartAtOnce()
    {
        Transform t = transform;
        if (type == "move")
        {
            Vector3 current = isLocal ? t.localPosition : t.position;
            toVector = current;
            fromVector = TargetVector(args, "position", current, isLocal);
            SetPosition(fromVector);
        }
        else if (type == "scale")
        {
            toVector = t.localScale;
            fromVector = TargetVector(args, "scale", toVector, false);
            t.localScale = fromVector;
        }
        else if (type == "rotate")
        {
            toVector = isLocal ? t.localEulerAngles : t.eulerAngles;
            fromVector = TargetVector(args, "rotation", toVector, isLocal);
            SetRotation(fromVector);
        }
        started = false;
    }

    void Update()
    {
        if (!started)
        {
            delayLeft -= Time.deltaTime;
            if (delayLeft > 0f) return;
            Begin();
        }
        runningTime += Time.deltaTime;
        if (time <= 0f || runningTime >= time)
        {
            Apply(reverse ? 0f : 1f);
            Finish();
            return;
        }
        float p = runningTime / time;
        Apply(reverse ? 1f - p : p);
    }

    private void Begin()
    {
        started = true;
        runningTime = 0f;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.started && other.type == type) other.Dispose();
        }
        Transform t = transform;
        switch (type)
        {
            case "move":
                if (method == "from") break;
                fromVector = isLocal ? t.localPosition : t.position;
                if (args.ContainsKey("path")) path = ReadPath(args["path"], fromVector);
                else if (method == "add") toVector = fromVector + AmountVector(args);
                else toVector = TargetVector(args, "position", fromVector, isLocal);
                break;
            case "scale":
                if (method == "from") break;
                fromVector = t.localScale;
                toVector = TargetVector(args, "scale", fromVector, false);
                break;
            case "rotate":
                if (method == "from") break;
                fromVector = isLocal ? t.localEulerAngles : t.eulerAngles;
                if (method == "by") toVector = fromVector + AmountVector(args) * 360f;
                else if (method == "add") toVector = fromVector + AmountVector(args);
                else
                {
                    Vector3 target = TargetVector(args, "rotation", fromVector, isLocal);
                    toVector = new Vector3(
                        fromVector.x + Mathf.DeltaAngle(fromVector.x, target.x),
                        fromVector.y + Mathf.DeltaAngle(fromVector.y, target.y),
                        fromVector.z + Mathf.DeltaAngle(fromVector.z, target.z));
                }
                break;
            case "value":
                fromValue = args["from"];
                toValue = args["to"];
                break;
            case "shake":
                shakeOrigin = isLocal ? t.localPosition : t.position;
                toVector = AmountVector(args);
                break;
            case "color":
                colorTargets = ColorTargets(gameObject, GetBool(args, "includechildren", true));
                fromColors = new Color[colorTargets.Count];
                for (int i = 0; i < colorTargets.Count; i++) fromColors[i] = GetColor(colorTargets[i]);
                if (method == "fade")
                {
                    toColor = new Color(0f, 0f, 0f, GetFloat(args, "alpha", 0f));
                }
                else
                {
                    toColor = args.ContainsKey("color") ? (Color)args["color"] : Color.white;
                }
                break;
        }
        Send("onstart", null);
    }

    private void Apply(float percentage)
    {
        float e = Ease(easeType, Mathf.Clamp01(percentage));
        Transform t = transform;
        switch (type)
        {
            case "move":
                // A path is followed along straight segments, spaced by length. iTween moves along
                // a Catmull-Rom curve through the points. Path arguments such as orienttopath are
                // not read here.
                SetPosition(path != null ? PointOnPath(path, e) : Vector3.LerpUnclamped(fromVector, toVector, e));
                break;
            case "scale":
                t.localScale = Vector3.LerpUnclamped(fromVector, toVector, e);
                break;
            case "rotate":
                SetRotation(Vector3.LerpUnclamped(fromVector, toVector, e));
                break;
            case "value":
                Send("onupdate", Interpolate(fromValue, toValue, e));
                break;
            case "shake":
                Vector3 offset = Vector3.zero;
                if (percentage < 1f)
                {
                    float left = 1f - percentage;
                    offset = new Vector3(UnityEngine.Random.Range(-toVector.x, toVector.x) * left,
                                         UnityEngine.Random.Range(-toVector.y, toVector.y) * left,
                                         UnityEngine.Random.Range(-toVector.z, toVector.z) * left);
                }
                SetPosition(shakeOrigin + offset);
                break;
            case "color":
                for (int i = 0; i < colorTargets.Count; i++)
                {
                    if (colorTargets[i] == null) continue;
                    Color to = toColor;
                    if (method == "fade")
                    {
                        to = fromColors[i];
                        to.a = toColor.a;
                    }
                    SetColor(colorTargets[i], Color.LerpUnclamped(fromColors[i], to, e));
                }
                break;
        }
        if (type != "value") Send("onupdate", null);
    }

    private void Finish()
    {
        if (loopType == LoopType.loop)
        {
            runningTime = 0f;
            Apply(0f);
            return;
        }
        if (loopType == LoopType.pingPong)
        {
            runningTime = 0f;
            reverse = !reverse;
            return;
        }
        Dispose();
        Send("oncomplete", null);
    }

    private void Dispose()
    {
        tweens.Remove(args);
        started = true;
        enabled = false;
        Destroy(this);
    }

    void OnDestroy()
    {
        tweens.Remove(args);
    }

    /// <summary>
    /// Sends the message named by the argument (onstart, onupdate, oncomplete) to its target
    /// (the "...target" argument, else this object) with its parameter (the "...params" argument),
    /// or the tweened value for onupdate of ValueTo.
    /// </summary>
    private void Send(string callback, object value)
    {
        string methodName = args[callback] as string;
        if (string.IsNullOrEmpty(methodName)) return;
        GameObject target = args[callback + "target"] as GameObject;
        if (target == null) target = gameObject;
        if (target == null) return;
        object param = value ?? args[callback + "params"];
        target.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
    }

    private void SetPosition(Vector3 v)
    {
        if (isLocal) transform.localPosition = v;
        else transform.position = v;
    }

    private void SetRotation(Vector3 euler)
    {
        if (isLocal) transform.localEulerAngles = euler;
        else transform.eulerAngles = euler;
    }

    // ---- arguments ----

    private static Hashtable Clean(Hashtable args)
    {
        var clean = new Hashtable();
        if (args == null) return clean;
        foreach (DictionaryEntry entry in args)
        {
            string key = entry.Key as string;
            clean[key != null ? key.ToLowerInvariant() : entry.Key] = entry.Value;
        }
        return clean;
    }

    private static float GetFloat(Hashtable a, string key, float fallback)
    {
        object v = a[key];
        return v == null ? fallback : Convert.ToSingle(v);
    }

    private static bool GetBool(Hashtable a, string key, bool fallback)
    {
        object v = a[key];
        return v == null ? fallback : (bool)v;
    }

    private static T GetEnum<T>(Hashtable a, string key, T fallback) where T : struct
    {
        object v = a[key];
        if (v is T) return (T)v;
        T parsed;
        if (v is string && Enum.TryParse((string)v, true, out parsed)) return parsed;
        return fallback;
    }

    /// <summary>
    /// The end point given as a vector or transform under the name, else the current one with the
    /// "x", "y" and "z" arguments put in.
    /// </summary>
    private static Vector3 TargetVector(Hashtable a, string key, Vector3 current, bool local)
    {
        object v = a[key];
        if (v is Vector3) return (Vector3)v;
        if (v is Transform)
        {
            Transform t = (Transform)v;
            if (key == "scale") return t.localScale;
            if (key == "rotation") return local ? t.localEulerAngles : t.eulerAngles;
            return local ? t.localPosition : t.position;
        }
        Vector3 result = current;
        if (a.ContainsKey("x")) result.x = GetFloat(a, "x", 0f);
        if (a.ContainsKey("y")) result.y = GetFloat(a, "y", 0f);
        if (a.ContainsKey("z")) result.z = GetFloat(a, "z", 0f);
        return result;
    }

    private static Vector3 AmountVector(Hashtable a)
    {
        if (a["amount"] is Vector3) return (Vector3)a["amount"];
        return new Vector3(GetFloat(a, "x", 0f), GetFloat(a, "y", 0f), GetFloat(a, "z", 0f));
    }

    /// <summary>
    /// The points of a path given as vectors or transforms; unless "movetopath" is true (its
    /// default), it starts where the object is.
    /// </summary>
    private Vector3[] ReadPath(object value, Vector3 current)
    {
        Vector3[] points;
        if (value is Transform[])
        {
            Transform[] ts = (Transform[])value;
            points = new Vector3[ts.Length];
            for (int i = 0; i < ts.Length; i++) points[i] = isLocal ? ts[i].localPosition : ts[i].position;
        }
        else
        {
            points = (Vector3[])((Vector3[])value).Clone();
        }
        if (points.Length == 0) return new[] { current };
        if (!GetBool(args, "movetopath", true)) points[0] = current;
        return points;
    }

    /// <summary>
    /// The point a part of the way along the path, by length.
    /// </summary>
    private static Vector3 PointOnPath(Vector3[] points, float part)
    {
        if (points.Length == 1) return points[0];
        float total = 0f;
        for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
        if (total <= 0f) return points[points.Length - 1];
        float wanted = Mathf.Clamp01(part) * total;
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (wanted <= segment || i == points.Length - 1)
            {
                return Vector3.Lerp(points[i - 1], points[i], segment > 0f ? wanted / segment : 1f);
            }
            wanted -= segment;
        }
        return points[points.Length - 1];
    }

    private static object Interpolate(object from, object to, float e)
    {
        if (from is Vector3 || to is Vector3) return Vector3.LerpUnclamped((Vector3)from, (Vector3)to, e);
        if (from is Vector2 || to is Vector2) return Vector2.LerpUnclamped((Vector2)from, (Vector2)to, e);
        if (from is Color || to is Color) return Color.LerpUnclamped((Color)from, (Color)to, e);
        float a = Convert.ToSingle(from);
        float b = Convert.ToSingle(to);
        float value = a + (b - a) * e;
        if (from is int && to is int) return Mathf.RoundToInt(value);
        return value;
    }

    // ---- colours ----

    private static List<Component> ColorTargets(GameObject go, bool includeChildren)
    {
        var list = new List<Component>();
        IEnumerable<Component> components = includeChildren ? go.GetComponentsInChildren<Component>(true) : go.GetComponents<Component>();
        foreach (Component c in components)
        {
            if (c is Renderer || c is Light) list.Add(c);
        }
        return list;
    }

    private static Color GetColor(Component c)
    {
        if (c is SpriteRenderer) return ((SpriteRenderer)c).color;
        if (c is Light) return ((Light)c).color;
        Material m = ((Renderer)c).material;
        return m != null ? m.color : Color.white;
    }

    private static void SetColor(Component c, Color color)
    {
        if (c is SpriteRenderer) ((SpriteRenderer)c).color = color;
        else if (c is Light) ((Light)c).color = color;
        else
        {
            Material m = ((Renderer)c).material;
            if (m != null) m.color = color;
        }
    }

    // ---- easing ----

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return InOut(t, 2);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeInOutCubic: return InOut(t, 3);
            case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
            case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case EaseType.easeInOutQuart: return InOut(t, 4);
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint: return InOut(t, 5);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) * 0.5f : 1f - Mathf.Pow(2f, -20f * t + 10f) * 0.5f;
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                return 1f + (s + 1f) * Mathf.Pow(t - 1f, 3f) + s * Mathf.Pow(t - 1f, 2f);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
        }
        return t;
    }

    private static float InOut(float t, int power)
    {
        return t < 0.5f ? Mathf.Pow(2f * t, power) * 0.5f : 1f - Mathf.Pow(2f * (1f - t), power) * 0.5f;
    }

    private static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
