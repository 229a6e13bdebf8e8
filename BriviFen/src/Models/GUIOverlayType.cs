/*
 * Selects which layer GetGUIScreenshotBuffer captures: GUI, graphics or all.
 */
namespace BriviFen.Models
{
    public enum GUIOverlayType
    {
        GUI,
        graphics,
        all
    }
}
