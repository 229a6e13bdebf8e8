/*
 * Two values that say whether the camera is driven locally or remotely.
 */
namespace BriviFen.Models
{
    public enum CameraCommunicationMode
    {
        Local,
        Remote
    }
}
