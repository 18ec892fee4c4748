/*
 * Holds shared constant vectors and helpers that project, flatten or swap components of vectors.
 * The _xz, _xy and _yz methods copy two chosen components into a Vector2, and x0z drops Y. The xz0
 * methods move Z into Y and clear Z, and names containing N return the normalized result.
 */
using UnityEngine;

public static class TransEx
{
    
    /// <summary>
    /// Scratch values reused across calls; because Vector2 and Vector3 are structs, each caller
    /// receives its own copy of the result.
    /// </summary>
    private static Vector2 tmpV2;
    private static Vector3 tmpV3;
    public static readonly Vector3 V3Zero = Vector3.zero;
    /// <summary>
    /// V2One is built from Vector3.one through the implicit conversion, giving (1, 1).
    /// </summary>
    public static readonly Vector2 V2Zero = Vector2.zero, V2One = Vector3.one;

    public static readonly Vector3 
        V3Back = Vector3.back, V3Right = Vector3.right,
        V3Left = Vector3.left, V3Up = Vector3.up,
        V3Forward = Vector3.forward, V3One = Vector3.one;
    public static readonly Quaternion RotZero = Quaternion.identity;
    public static readonly Vector3 V3Down = Vector3.down;

    public static Vector2 V3toV2_xz(Vector3 v)
    {
        tmpV2.x = v.x;
        tmpV2.y = v.z;
        return tmpV2;
    }
    public static Vector2 V3toV2N_xz(Vector3 v)
    {
        tmpV2.x = v.x;
        tmpV2.y = v.z;
        return tmpV2.normalized;
    }
    
    public static Vector2 V3toV2_xy(Vector3 v)
    {
        tmpV2.x = v.x;
        tmpV2.y = v.y;
        return tmpV2;
    }
    
    public static Vector2 V3toV2_yz(Vector3 v)
    {
        tmpV2.x = v.y;
        tmpV2.y = v.z;
        return tmpV2;
    }

    public static Vector3 V3_x0z(Vector3 v)
    {
        v.y = 0;
        return v;
    }

    public static Vector3 V3N_x0z(Vector3 v)
    {
        v.y = 0;
        return v.normalized;
    }

    /// <summary>
    /// Example: (3, 5, 4) becomes (3, 4, 0), then normalized to (0.6, 0.8, 0).
    /// </summary>
    public static Vector3 V3N_xyz_to_xz0(Vector3 v)
    {
        v.y = v.z;
        v.z = 0;
        return v.normalized;
    }

    public static Vector3 V2toV3_xy0(Vector2 v)
    {
        tmpV3.x = v.x;
        tmpV3.y = v.y;
        tmpV3.z = 0f;
        return tmpV3;
    }
    public static Vector3 V2toV3N_xy0(Vector2 v)
    {
        tmpV3.x = v.x;
        tmpV3.y = v.y;
        tmpV3.z = 0f;
        return tmpV3.normalized;
    }

    public static Vector3 V3_xz0(Vector3 v)
    {
        v.y = v.z;
        v.z = 0;
        return v;
    }

    public static Vector3 V3N_xz0(Vector3 v)
    {
        v.y = v.z;
        v.z = 0;
        return v.normalized;
    }
}
