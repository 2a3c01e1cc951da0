// Stand-in for Unity's Mathf (UnityEngine): float maths helpers with Unity's conventions (degrees, clamped Lerp).
using System;

namespace UnityEngine {
  /// <summary>
  /// Only part of Unity's Mathf is here: Sqrt, Tan, InverseLerp, SmoothStep, Infinity and Epsilon,
  /// among others, are not defined.
  /// </summary>
  public static class Mathf {
    public const float PI = MathF.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public const float NaN = float.NaN;

    public static float Sin (float f) { return MathF.Sin (f); }
    public static float Cos (float f) { return MathF.Cos (f); }
    public static float Atan2 (float y, float x) { return MathF.Atan2 (y, x); }
    public static float Pow (float f, float p) { return MathF.Pow (f, p); }

    public static float Abs (float f) { return MathF.Abs (f); }
    public static int Abs (int value) { return Math.Abs (value); }
    public static float Min (float a, float b) { return a < b ? a : b; }
    public static int Min (int a, int b) { return a < b ? a : b; }
    public static float Max (float a, float b) { return a > b ? a : b; }
    public static int Max (int a, int b) { return a > b ? a : b; }
    public static float Sign (float f) { return f >= 0f ? 1f : -1f; }

    public static float Floor (float f) { return MathF.Floor (f); }
    public static float Round (float f) { return MathF.Round (f); }
    public static int FloorToInt (float f) { return (int)MathF.Floor (f); }
    public static int CeilToInt (float f) { return (int)MathF.Ceiling (f); }
    public static int RoundToInt (float f) { return (int)MathF.Round (f); }

    public static float Clamp (float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
    public static int Clamp (int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
    public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }

    public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

    public static bool Approximately (float a, float b) {
      return Abs (b - a) < Max (1E-06f * Max (Abs (a), Abs (b)), float.Epsilon * 8f);
    }

    public static float Repeat (float t, float length) { return Clamp (t - MathF.Floor (t / length) * length, 0f, length); }

    public static float PingPong (float t, float length) {
      t = Repeat (t, length * 2f);
      return length - Abs (t - length);
    }

    public static float DeltaAngle (float current, float target) {
      float delta = Repeat (target - current, 360f);
      return delta > 180f ? delta - 360f : delta;
    }

    public static float LerpAngle (float a, float b, float t) { return a + DeltaAngle (a, b) * Clamp01 (t); }

    public static float MoveTowards (float current, float target, float maxDelta) {
      return Abs (target - current) <= maxDelta ? target : current + Sign (target - current) * maxDelta;
    }

    /// <summary>
    /// Unity's overloads default maxSpeed to infinity and deltaTime to Time.deltaTime, but this
    /// stub has only the form that takes all six.
    /// </summary>
    public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
      smoothTime = Max (0.0001f, smoothTime);
      float omega = 2f / smoothTime;
      float x = omega * deltaTime;
      float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
      float originalTo = target;
      float maxChange = maxSpeed * smoothTime;
      float change = Clamp (current - target, -maxChange, maxChange);
      target = current - change;
      float temp = (currentVelocity + omega * change) * deltaTime;
      currentVelocity = (currentVelocity - omega * temp) * exp;
      float output = target + (change + temp) * exp;
      if (originalTo - current > 0f == output > originalTo) {
        output = originalTo;
        currentVelocity = (output - originalTo) / deltaTime;
      }
      return output;
    }
  }
}
