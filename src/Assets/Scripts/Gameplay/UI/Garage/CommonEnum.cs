/*
 * Garage screen phases, with None as the zero default value.
 */
namespace Airport2015.Gameplay.UI.Garage
{

    public enum Phase { None, Individual, Overview }

}
