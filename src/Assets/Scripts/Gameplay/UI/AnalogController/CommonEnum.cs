/*
 * Analog controller axis modes, None by default; Type clashes with System.Type.
 */
namespace Airport2015.Gameplay.UI.AnalogController
{

    public enum Type
    { 
        None, 
        Vertical, 
        Horizontal, 
        Both 
    }

}
