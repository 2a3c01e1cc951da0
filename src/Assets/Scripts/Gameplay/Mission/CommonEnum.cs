/*
 * Mission categories; qualify Type where System.Type is also imported.
 */
namespace Airport2015.Gameplay.Mission
{

    public enum Type { None, Career, Instance, Interrupt, Tutorial, }

}
