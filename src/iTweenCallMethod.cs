/*
 * Static helpers that animate a GameObject through iTween. Each method packs the same settings
 * (endpoints, duration, delay, time-scale flag, easing, loop type and name) into a Hashtable. It
 * then attaches an onupdate callback that writes each interpolated value onto a component, and
 * hands the table to iTween.ValueTo. The callbacks capture the GameObject, so the tween drives it
 * directly instead of calling methods by name.
 */
using System.Collections;
using UnityEngine;

public static class iTweenCallMethod
{
    public static void Move(GameObject go, Vector2 fr, Vector2 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easyType, string name, iTween.LoopType loopType)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", fr);
        hash.Add("to", to);
        hash.Add("time", time);
        hash.Add("delay", delay);
        hash.Add("easytype", easyType);
        hash.Add("ignoretimescale", ignoreTimeScale);
        hash.Add("looptype", loopType);
        hash.Add("name", name);
        // RectTransform is checked first so UI elements move by anchoredPosition. Every GameObject
        // has a Transform, so any other object takes the else branch.
        if (go.GetComponent<RectTransform>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                go.GetComponent<RectTransform>().anchoredPosition = (Vector2)newValue;
            }));
        }
        else if (go.GetComponent<Transform>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                // Assigning a Vector2 to position sets world z to 0. An object at (3, 4, 5) is
                // moved to z 0 on the first update.
                go.transform.position = (Vector2)newValue;
            }));
        }
        iTween.ValueTo(go, hash);
    }

    public static void Scale(GameObject go, Vector2 fr, Vector2 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easyType, string name, iTween.LoopType loopType)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", fr);
        hash.Add("to", to);
        hash.Add("time", time);
        hash.Add("delay", delay);
        hash.Add("easytype", easyType);
        hash.Add("ignoretimescale", ignoreTimeScale);
        hash.Add("looptype", loopType);
        hash.Add("name", name);
        hash.Add("onupdate", new System.Action<object>((newValue) =>
        {
            // The Vector2 becomes localScale with z set to 0, so 3D objects are flattened while
            // tweening.
            go.transform.localScale = (Vector2)newValue;
        }));
        iTween.ValueTo(go, hash);
    }

    public static void Color(GameObject go, Color fr, Color to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easyType, string name, iTween.LoopType loopType)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", fr);
        hash.Add("to", to);
        hash.Add("time", time);
        hash.Add("delay", delay);
        hash.Add("easytype", easyType);
        hash.Add("ignoretimescale", ignoreTimeScale);
        hash.Add("looptype", loopType);
        hash.Add("name", name);
        // Only the first matching component gets a callback, in the order SpriteRenderer,
        // CanvasRenderer, Renderer. If none is found, the tween still runs but changes nothing.
        if (go.GetComponent<SpriteRenderer>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                go.GetComponent<SpriteRenderer>().color = (Color) newValue;
            }));
        }
        else if (go.GetComponent<CanvasRenderer>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                go.GetComponent<CanvasRenderer>().SetColor((Color)newValue);
            }));
        }
        else if (go.GetComponent<Renderer>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                // Renderer.material gives this renderer its own material instance, so other
                // objects sharing the material are not recolored.
                go.GetComponent<Renderer>().material.color = (Color)newValue;
            }));
        }
        iTween.ValueTo(go, hash);
    }

    public static void Alpha(GameObject go, float fr, float to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easyType, string name, iTween.LoopType loopType)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", fr);
        hash.Add("to", to);
        hash.Add("time", time);
        hash.Add("delay", delay);
        hash.Add("easytype", easyType);
        hash.Add("ignoretimescale", ignoreTimeScale);
        hash.Add("looptype", loopType);
        hash.Add("name", name);
        if (go.GetComponent<SpriteRenderer>() != null)
        {
            // The RGB is read once, before the tween starts, and reused on every update. Colour
            // changes made elsewhere during the tween are overwritten. For example, captured (1,
            // 0.5, 0) with value 0.25 gives (1, 0.5, 0, 0.25).
            Color col = go.GetComponent<SpriteRenderer>().color;
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                go.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        else if (go.GetComponent<CanvasRenderer>() != null)
        {
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                // SetAlpha changes only the alpha, so no colour needs to be captured here.
                go.GetComponent<CanvasRenderer>().SetAlpha((float)newValue);
            }));
        }
        else if (go.GetComponent<Renderer>() != null)
        {
            // As with the SpriteRenderer branch, the material's RGB is captured once at tween
            // start.
            Color col = go.GetComponent<Renderer>().material.color;
            hash.Add("onupdate", new System.Action<object>((newValue) =>
            {
                go.GetComponent<Renderer>().material.color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        iTween.ValueTo(go, hash);
    }

    public static void Rotation(GameObject go, Vector3 fr, Vector3 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easyType, string name, iTween.LoopType loopType)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", fr);
        hash.Add("to", to);
        hash.Add("time", time);
        hash.Add("delay", delay);
        hash.Add("easytype", easyType);
        hash.Add("ignoretimescale", ignoreTimeScale);
        hash.Add("looptype", loopType);
        hash.Add("name", name);
        hash.Add("onupdate", new System.Action<object>((newValue) =>
        {
            // The angles are interpolated as a plain Vector3, so the shortest turn is not chosen.
            // Tweening y from 0 to 350 sweeps through 175 rather than turning 10 degrees
            // backwards.
            go.transform.eulerAngles = (Vector3)newValue;
        }));
        iTween.ValueTo(go, hash);
    }
}
