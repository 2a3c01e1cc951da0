// Stand-in for Unity's KeyCode: the keys the game reads, with Unity's numbers.
namespace UnityEngine {
  public enum KeyCode {
    None = 0, Escape = 27, Space = 32, Minus = 45, Equals = 61,
    A = 97, B = 98, C = 99, D = 100, E = 101, Q = 113, S = 115, V = 118, W = 119, X = 120, Z = 122,
    Keypad0 = 256, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278,
    RightControl = 305, LeftControl = 306, LeftShift = 304, Return = 13
  }
}
