/*
 * Easing and wrap options for transitions, each with None as its zero default.
 */
namespace Airport2015.B2Transitions
{

    public enum Easing { None, Linear, EaseIn, EaseOut, }

    /// <summary>
    /// Shares its name with UnityEngine.WrapMode, so files importing both must qualify it.
    /// </summary>
    public enum WrapMode { None, Loop, Once, PingPong }

}
