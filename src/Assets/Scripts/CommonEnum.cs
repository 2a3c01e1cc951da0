/*
 * Shared enums for platform, input phase and relative direction; each starts with None at 0, so an
 * unset field holds None.
 */
namespace Airport2015
{

    public enum Platform
    {
        None,
        Mobile,
        PC,
    }

    public enum InputPhase {
        None,
        Up,
        Down,
        Drag,
    }

    public enum RelativeDirection
    {
        None, 

        Left,
        Right,

        Forward,
        Backward,

        Up,
        Down,
    }

}
