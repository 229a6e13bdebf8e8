/*
 * Lists the kinds of report page. Members take implicit values, starting with COVER_PAGE at 0.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public enum PageType
    {
        COVER_PAGE,
        TABLE_OF_CONTENNT,
        SUMMARY,
        DATA,
        IMAGE_INFO,
        MARKER_INFO_TABLE,
        NON_THERMAL_IMAGE
    }
}
