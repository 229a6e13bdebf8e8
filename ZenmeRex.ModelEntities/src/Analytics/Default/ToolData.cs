/*
 * Plain holder for one tool's name, display name, type and category strings.
 */
namespace ZenmeRex.ModelEntities.Analytics.Default
{
    public class ToolData
    {
        public string ToolName { get; set; }
        public string DisplayName { get; set; }
        public string ToolType { get; set; }
        public string ToolCategory { get; set; }
    }
}
