// Stand-in for ExpandMethod (MyUnityFrameWork, the game's customised fork): extension methods on Vector3 and GameObject.
using UnityEngine;

/// <summary>
/// Extension methods the game calls both statically and in extension form.
/// </summary>
public static class ExpandMethod
{
    /// <summary>
    /// Rotates the vector in the XY plane by angle degrees about the origin; z is kept. A positive angle turns
    /// clockwise (x toward -y), as the callers' comments in GamePlayCtrlBase say of the positive and negative angle.
    /// Example: (1, 0, 0) rotated by 90 gives (0, -1, 0).
    /// </summary>
    public static Vector3 Vector3RotateInXY(this Vector3 dir, float angle)
    {
        float radian = angle * Mathf.Deg2Rad;
        float cos = Mathf.Cos(radian);
        float sin = Mathf.Sin(radian);
        return new Vector3(dir.x * cos + dir.y * sin, dir.y * cos - dir.x * sin, dir.z);
    }

    /// <summary>
    /// Puts the object and every object under it (inactive ones included) on the layer.
    /// </summary>
    public static void SetLayer(this GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        Transform transform = go.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            SetLayer(transform.GetChild(i).gameObject, layer);
        }
    }
}
