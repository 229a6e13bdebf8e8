/*
 * Classifies a device from its identification text and builds the JSON event strings for key and
 * mouse input. Both builders assemble the JSON by hand and write every value as a quoted string.
 * Nothing is escaped, so the ToString text of action must not contain quotes or backslashes.
 */
using System;
using System.Drawing;
using System.Text;
using BriviFen.Models;

namespace BriviFen.Utils
{
    internal static class GeminiUtils
    {
        internal static CoreLibrary_DeviceType GetType(string answer, string engine)
        {
            CoreLibrary_DeviceType type = CoreLibrary_DeviceType.Unknown;
            if (!string.IsNullOrEmpty(answer))
            {
                string lowerAnswer = answer.ToLower();
                // The checks run in order, so text containing both "mir320 engine" and "aurora" is
                // classed as Mir320Engine; text matching none of them stays Unknown.
                if (-1 != lowerAnswer.IndexOf("mir320 engine", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    type = CoreLibrary_DeviceType.Mir320Engine;
                }
                else if (-1 != lowerAnswer.IndexOf("aurora", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    type = CoreLibrary_DeviceType.AuroraEngine;
                }
                else if (-1 != lowerAnswer.IndexOf("cinder", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    // engine is read only in this branch and must be non-null here; a cinder
                    // answer with neither engine marker yields Unknown.
                    if (-1 != engine.IndexOf("bae athena2", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        type = CoreLibrary_DeviceType.Cinder640BaeCamera;
                    }
                    else if (-1 != engine.IndexOf("l3 320x256", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        type = CoreLibrary_DeviceType.CinderEngine;
                    }
                    else
                    {
                        type = CoreLibrary_DeviceType.Unknown;
                    }
                }
            }
            return type;
        }

        internal static string BuildRequestString(GUIAction action, Qt_Keymapping key)
        {
            bool autoRepeat = false;
            StringBuilder request = new StringBuilder();
            // Produces {"event":"keypress","type":...,"key":"0x...","autorepeat":"false"}, with
            // the key in lower-case hexadecimal after a literal 0x and autorepeat always false.
            request.Append("{\"event\":\"keypress\",");
            request.Append("\"type\":\"");
            request.Append(action.ToString());
            request.Append("\",");
            request.Append("\"key\":\"0x");
            request.Append(key.ToString("x"));
            request.Append("\",");
            request.Append("\"autorepeat\":\"");
            request.Append(autoRepeat.ToString().ToLower());
            request.Append("\"");
            request.Append("}");
            return request.ToString();
        }

        internal static string BuildRequestString(GUIAction action, PointF position)
        {
            StringBuilder request = new StringBuilder();
            request.Append("{\"event\":\"mouse\",");
            request.Append("\"type\":\"");
            request.Append(action.ToString());
            request.Append("\",");
            request.Append("\"globalX\":\"");
            // The "0" format rounds to a whole number, so an X of 12.6 is sent as "13"; both
            // coordinates are written as quoted strings.
            request.Append(position.X.ToString("0"));
            request.Append("\",");
            request.Append("\"globalY\":\"");
            request.Append(position.Y.ToString("0"));
            request.Append("\"");
            request.Append("}");
            return request.ToString();
        }
    }
}
