/*
 * Static math helpers for gameplay: angle unit conversion, zero and angle tests on vectors,
 * degree-based rotation of a vector about a world or arbitrary axis, and points on linear,
 * quadratic and cubic Bezier curves. Nothing is stored between calls, so each method depends only
 * on its arguments. The Bezier functions build on the square and cube helpers.
 */
using UnityEngine;

/// <summary>
/// ゲーム時に使われる汎用的なヘルパークラス．
/// </summary>
public static class MathHelper
{
    /// <summary>
    /// Float approximations of pi and of pi/2, pi/4 and pi/8.
    /// </summary>
    public const float PI = 3.1415927f;
    public const float PIBy2 = 1.5707964f;
    public const float PIBy4 = 0.7853982f;
    public const float PIBy8 = 0.3926991f;

    #region Degree Radian conversions

    public static double DegToRad(double DegreeValue)
    {
        // Scales by pi/180, so 90 gives about 1.5708 and 180 gives pi.
        return DegreeValue * (System.Math.PI / 180f);
    }

    public static double RadToDeg(double RadianValue)
    {
        return RadianValue * (180f / System.Math.PI);
    }

    #endregion

    #region Vector

    /// <summary>
    /// 値が全て０の場合
    /// </summary>
    public static bool VecIsNull(Vector3 vec)
    {
        // float.Epsilon is the smallest positive float, so a component passes only when it is
        // exactly zero, negative zero included.
        if (Mathf.Abs(vec.x) < float.Epsilon && Mathf.Abs(vec.y) < float.Epsilon && Mathf.Abs(vec.z) < float.Epsilon)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 二つのベクトル間の角度
    /// </summary>
    public static double VecAngle(Vector3 vec1, Vector3 vec2)
    {
        // Acos of the dot product is the angle in radians only when both vectors have unit length;
        // a dot product outside [-1, 1] makes Acos return NaN.
        return System.Math.Acos(Vector3.Dot(vec1, vec2));
    }

    /// <summary>
    /// ワールドX軸周りにベクトルを回転
    /// </summary>
    public static Vector3 VecRotateAroundWorldXAxis(Vector3 vec, float degAngle)
    {
        // Quaternion.Euler takes degrees, so a degAngle of 90 turns (0, 1, 0) into (0, 0, 1).
        return Quaternion.Euler(degAngle, 0f, 0f) * vec;
    }

    /// <summary>
    /// ワールドY軸周りにベクトルを回転
    /// </summary>
    public static Vector3 VecRotateAroundWorldYAxis(Vector3 vec, float degAngle)
    {
        return Quaternion.Euler(0f, degAngle, 0f) * vec;
    }


    /// <summary>
    /// ワールドZ軸周りにベクトルを回転
    /// </summary>
    public static Vector3 VecRotateAroundWorldZAxis(Vector3 vec, float degAngle)
    {
        return Quaternion.Euler(0f, 0f, degAngle) * vec;
    }

    #endregion

    #region Bezier Curve

   public static Vector3 VecRotateAroundAxis(Vector3 vec, float degAngle, Vector3 axis)
    {
        return Quaternion.AngleAxis(degAngle, axis) * vec;
    }

    public static float MTH_Cube(float value)
    {
        return Mathf.Pow(value, 3);
    }


    public static float MTH_Square(float value)
    {
        return Mathf.Pow(value, 2);
    }

    public static Vector3 MTH_CubicBezierCurve_PosGet(Vector3 v_P0, Vector3 v_P1, Vector3 v_P2, Vector3 v_P3, float f_T)
    {
        // Bernstein weights (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3: t = 0 returns P0, t = 1 returns
        // P3, and t = 0.5 weights the points 1/8, 3/8, 3/8, 1/8.
        return v_P0 * MTH_Cube(1.0f - f_T) + 3.0f * v_P1 * f_T * MTH_Square(1 - f_T) + 3.0f * v_P2 * MTH_Square(f_T) * (1.0f - f_T) + v_P3 * MTH_Cube(f_T);
    }

    public static Vector3 MTH_QuadracticBezierCurve_PosGet(Vector3 v_P0, Vector3 v_P1, Vector3 v_P2, float f_T)
    {
        // At t = 0.5 the weights are 0.25, 0.5 and 0.25, so the curve passes halfway toward P1 but
        // not through it.
        return v_P0 * MTH_Square(1 - f_T) + 2 * f_T * (1 - f_T) * v_P1 + MTH_Square(f_T) * v_P2;
    }

    public static Vector3 MTH_LinearBezierCurve_PosGet(Vector3 v_P0, Vector3 v_P1, float f_T)
    {
        // Plain linear interpolation with no clamp, so t outside [0, 1] extrapolates past P0 or
        // P1.
        return v_P0 * (1 - f_T) + v_P1 * (f_T);
    }

    #endregion
}
