// Stand-in for the AMTween helper of the cut-scene animation tool src/ calls:
// LoadTexture2D (a texture from Resources, or a blank one named after the path) and
// GenerateCurve (an AnimationCurve built from a list of key values).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AMTween
{
    public static Texture2D LoadTexture2D(string path)
    {
        Texture2D tex = Resources.Load<Texture2D>(path);
        if (tex == null) tex = new Texture2D(2, 2) { name = path };
        return tex;
    }

    // Each array or list entry is one key: time, value[, inTangent, outTangent].
    // Loose numbers in the list pair up as time, value.
    public static AnimationCurve GenerateCurve(ArrayList data)
    {
        AnimationCurve curve = new AnimationCurve();
        if (data == null) return curve;
        List<float> loose = new List<float>();
        foreach (object entry in data)
        {
            if (entry is IList key && !(entry is string))
            {
                List<float> n = new List<float>();
                foreach (object o in key) if (IsNumber(o)) n.Add(Convert.ToSingle(o));
                if (n.Count >= 4) curve.AddKey(new Keyframe(n[0], n[1], n[2], n[3]));
                else if (n.Count >= 2) curve.AddKey(n[0], n[1]);
            }
            else if (IsNumber(entry))
            {
                loose.Add(Convert.ToSingle(entry));
                if (loose.Count == 2) { curve.AddKey(loose[0], loose[1]); loose.Clear(); }
            }
        }
        return curve;
    }

    static bool IsNumber(object o) { return o is int || o is float || o is double || o is long; }
}
