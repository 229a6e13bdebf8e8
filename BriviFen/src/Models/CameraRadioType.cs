/*
 * Names the radios that EnableRadio switches: wifi, bluetooth, cnx and cnxbt.
 */
namespace BriviFen.Models
{
    public enum CameraRadioType
    {
        wifi,
        bluetooth,
        cnx,
        cnxbt
    }
}
