// Stand-in for Unity's Random (UnityEngine): random numbers from one System.Random that the host can seed.
namespace UnityEngine {
  public static class Random {
    private static System.Random s_Generator = new System.Random ();
    private static int s_Seed;

    // Setting the seed restarts the sequence, so the same seed gives the same run.
    public static int seed { get { return s_Seed; } set { InitState (value); } }

    public static void InitState (int newSeed) {
      s_Seed = newSeed;
      s_Generator = new System.Random (newSeed);
    }

    // Between 0 and 1, both included.
    public static float value { get { return (float)(s_Generator.Next (0x1000001) / (double)0x1000000); } }

    // Between min and max, both included.
    public static float Range (float min, float max) { return min + (max - min) * value; }

    // From min (included) to max (excluded); min when they are equal.
    public static int Range (int min, int max) {
      if (min == max) {
        return min;
      }
      return min < max ? (int)(min + s_Generator.NextInt64 ((long)max - min)) : (int)(min - s_Generator.NextInt64 ((long)min - max));
    }

    public static Vector3 insideUnitSphere {
      get {
        Vector3 p;
        do {
          p = new Vector3 (Range (-1f, 1f), Range (-1f, 1f), Range (-1f, 1f));
        }
        while (p.sqrMagnitude > 1f);
        return p;
      }
    }

    public static Vector2 insideUnitCircle {
      get {
        Vector2 p;
        do {
          p = new Vector2 (Range (-1f, 1f), Range (-1f, 1f));
        }
        while (p.x * p.x + p.y * p.y > 1f);
        return p;
      }
    }
  }
}
