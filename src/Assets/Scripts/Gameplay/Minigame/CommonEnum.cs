/*
 * Minigame connection states, with None as the zero default.
 */
namespace Airport2015.Gameplay.Minigame
{

    public enum Status { None, Standby, Connected, Completed }

}
