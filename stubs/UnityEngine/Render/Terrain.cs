// Stand-in for Unity's Terrain and TerrainData (UnityEngine): a terrain component and its data asset, with nothing in them.
namespace UnityEngine {
  public sealed class Terrain : Behaviour {
  }

  public sealed class TerrainData : Object {
  }
}
