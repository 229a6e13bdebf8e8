/*
 * Press, release or move phase of a GUI event sent through PostGUIEventKey.
 */
namespace BriviFen.Models
{
    public enum GUIAction
    {
        press,
        release,
        move
    }
}
