/*
 * Serializable wrapper carrying a list of ToolData entries.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Analytics.Default
{
    [Serializable]
    public class ToolsData
    {
        public List<ToolData> ToolsList { get; set; }
    }

}
