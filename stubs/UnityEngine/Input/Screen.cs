// Stand-in for Unity's Screen: the size of the window the host chose (default 1920x1080).
namespace UnityEngine {
  public static class Screen {
    public static int width { get; set; } = 1920;

    public static int height { get; set; } = 1080;

    public static bool fullScreen { get; set; }

    public static void SetResolution (int width, int height, bool fullscreen) {
      Screen.width = width;
      Screen.height = height;
      fullScreen = fullscreen;
    }
  }
}
