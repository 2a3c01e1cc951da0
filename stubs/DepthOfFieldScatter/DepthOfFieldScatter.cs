// Stand-in for Unity's Standard Assets image effect DepthOfFieldScatter: blurs nothing; it keeps the values set on it.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour {
  public float focalLength = 10f;
  public float focalSize = 0.05f;
  public float aperture = 11.5f;
}
