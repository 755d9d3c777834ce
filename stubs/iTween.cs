// Stand-in for the iTween tween library: ScaleTo, MoveTo and ShakePosition run for real over scaled time,
// as a component added to the object, with the linear and easeOutBack curves.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack }

    char kind;
    Vector3 from, to;
    float time, elapsed;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }
    public static void ScaleTo(GameObject target, Hashtable args) => Add(target, 's', target.transform.localScale, args["scale"] ?? target.transform.localScale, args);
    public static void MoveTo(GameObject target, Hashtable args) => Add(target, 'm', target.transform.position, args["position"] ?? target.transform.position, args);
    public static void ShakePosition(GameObject target, Hashtable args)
        => Add(target, 'k', target.transform.position, args["amount"] ?? new Vector3(System.Convert.ToSingle(args["x"] ?? 0f), 0, 0), args);

    static void Add(GameObject target, char kind, Vector3 from, object to, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = (Vector3)to;
        tween.time = System.Convert.ToSingle(args["time"] ?? 1f);
        // With no easetype given, the tween is linear here. iTween's own default is easeOutExpo.
        tween.ease = (EaseType)(args["easetype"] ?? EaseType.linear);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : System.Math.Min(1, elapsed / time);
        float e = ease == EaseType.linear ? p : 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
        if (kind == 's') transform.localScale = from + (to - from) * e;
        else if (kind == 'm') transform.position = from + (to - from) * e;
        else transform.position = p < 1 ? from + new Vector3(to.x * Random.Range(-1f, 1f), to.y * Random.Range(-1f, 1f), 0) * (1 - p) : from;
        if (p >= 1) Destroy(this);
    }
}
