/*
 * Formats each log4net event as an XML LogEntry element with timestamp, level, thread and machine
 * attributes, then Message, caller location and exception children. FormatXml writes the outer
 * element and hands off to WriteLocationNode and WriteExceptionNode. The exception node writes the
 * exception's details through WriteExceptionDetails, then the same details for one level of
 * InnerException. Newline text between elements spreads each entry over several lines. Footer
 * closes the output with a LoggingEnd element stamped with the time it is read.
 */
using log4net.Core;
using log4net.Layout;
using System;
using System.Xml;

namespace BriviFen.Logger
{
    public class SelmetraLoggerLayout : XmlLayoutBase
    {
        /// <summary>
        /// Read once per layout instance and reused for every entry.
        /// </summary>
        private string _machineName = Environment.MachineName;

        /// <summary>
        /// Writes Details, StackTrace, TargetSite and Source every time, leaving each element empty
        /// when the exception or that property is null. Details holds the exception's full ToString
        /// text, which already contains its stack trace and inner exceptions.
        /// </summary>
        private void WriteExceptionDetails(XmlWriter writer, Exception exceptionObject)
        {
            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("Details"); //start <Details>
            {
                if (exceptionObject != null)
                {
                    writer.WriteString("\r\n\t");
                    writer.WriteString(exceptionObject.ToString());
                    writer.WriteString("\r\n");
                }
            }
            writer.WriteEndElement(); //end </Details>

            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("StackTrace"); //start <StackTrace>
            {
                if (exceptionObject != null)
                {
                    writer.WriteString(Environment.NewLine);
                    // An exception that was never thrown has no stack trace, so an empty string is
                    // written instead.
                    writer.WriteString((string.IsNullOrEmpty(exceptionObject.StackTrace) ? string.Empty : exceptionObject.StackTrace));
                    writer.WriteString(Environment.NewLine);
                }
            }
            writer.WriteEndElement(); //end </StackTrace>

            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("TargetSite"); //start <TargetSite>
            {
                if (exceptionObject != null && exceptionObject.TargetSite != null)
                {
                    writer.WriteString((exceptionObject.TargetSite).ToString());
                }
            }
            writer.WriteEndElement(); //end </TargetSite>

            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("Source"); //start <Source>
            {
                if (exceptionObject != null && !string.IsNullOrEmpty(exceptionObject.Source))
                {
                    writer.WriteString(exceptionObject.Source);
                }
            }
            writer.WriteEndElement(); //end </Source>
            writer.WriteString(Environment.NewLine);
        }

        /// <summary>
        /// A null exception gives an empty Exception element. Otherwise only the direct inner
        /// exception gets its own detail elements, and deeper ones appear only inside the Details
        /// text.
        /// </summary>
        private void WriteExceptionNode(XmlWriter writer, Exception exceptionObject)
        {
            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("Exception"); //start <Exception>
            {
                if (exceptionObject != null)
                {
                    WriteExceptionDetails(writer, exceptionObject);
                    writer.WriteStartElement("InnerException"); //start <InnerException>
                    {
                        if (exceptionObject.InnerException != null)
                        {
                            WriteExceptionDetails(writer, exceptionObject.InnerException);
                        }
                    }
                    writer.WriteEndElement(); //end </InnerException>
                    writer.WriteString(Environment.NewLine);
                }
            }
            writer.WriteEndElement(); //end </Exception>
            writer.WriteString(Environment.NewLine);
        }

        /// <summary>
        /// Without location information the element is written with no attributes.
        /// </summary>
        private void WriteLocationNode(XmlWriter writer, LocationInfo locationInfo)
        {
            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("CallerLocationInformation"); //start <CallerLocationInformation>

            if (locationInfo != null)
            {
                writer.WriteAttributeString("CallerClassName", locationInfo.ClassName);
                writer.WriteAttributeString("CallerFileName", locationInfo.FileName);
                // LocationInfo already holds the line number as a string, so no conversion is
                // needed.
                writer.WriteAttributeString("CallerLineNumber",
                    locationInfo.LineNumber);
                writer.WriteAttributeString("CallerMethodName",
                    locationInfo.MethodName);
            }

            writer.WriteEndElement(); //end </CallerLocationInformation>
            writer.WriteString(Environment.NewLine);
        }

        /// <summary>
        /// Overridden from XmlLayoutBase to write one event. The XmlWriter escapes the message and
        /// attribute text, so markup characters in a message cannot break the entry.
        /// </summary>
        protected override void FormatXml(XmlWriter writer, LoggingEvent loggingEvent)
        {
            writer.WriteStartElement("LogEntry"); //start <LogEntry>
            writer.WriteAttributeString("TimeStamp",
                loggingEvent.TimeStamp.ToString("dd/MM/yyyy HH:mm:ss"));
            writer.WriteAttributeString("Level", loggingEvent.Level.DisplayName);
            writer.WriteAttributeString("Thread", loggingEvent.ThreadName);
            writer.WriteAttributeString("MachineName", _machineName);

            writer.WriteString(Environment.NewLine);
            writer.WriteStartElement("Message");
            // Uses the message after log4net has rendered it to text.
            writer.WriteString(loggingEvent.RenderedMessage);
            writer.WriteEndElement();

            WriteLocationNode(writer, loggingEvent.LocationInformation);
            WriteExceptionNode(writer, loggingEvent.ExceptionObject);

            writer.WriteEndElement(); //end </LogEntry>
        }

        /// <summary>
        /// Built as a raw string rather than through the XmlWriter, and it uses the same
        /// culture-dependent timestamp format as each entry. Appenders write it after the last
        /// entry when they close their output.
        /// </summary>
        public override string Footer
        {
            get
            {

                string timestamp = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                return String.Format("<LoggingEnd TimeStamp=\"{0}\"/>", timestamp);
            }
        }

    }
}
