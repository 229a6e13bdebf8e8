/*
 * Plain data pair of a connection type and an identity string.
 */
using System;

namespace BriviFen.Models.Default
{
    public class ConnectionInfo
    {
        public string Type { get; set; }
        public string ConnectionIndentity { get; set; }
    }
}
