/*
 * The LOCAL or REMOTE mode that SetMode, GetCameraMode and the Mode property exchange.
 */
namespace BriviFen.Models
{
    public enum DeviceMode
    {
        LOCAL,
        REMOTE
    }
}
