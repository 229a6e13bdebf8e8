/*
 * Defines a serializable exception and a subclass that pairs a primary exception (carried as the
 * inner exception) with a nested exception raised after it. The subclass keeps the nested
 * exception in a property, writes it and reads it back under the key "NestedException" during
 * serialization, and prints both exceptions in labelled sections from ToString.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Security;
using System.Runtime.Serialization.Formatters;

namespace CrtImplementationDetails
{
    [Serializable()]
    class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary " +
        "exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException) { }

        public ModuleLoadException(string message)
            : base(message) { }
    }

    [Serializable()]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders are filled by ToString in this order: {0} the runtime type, {1} the
        /// message, {2} the primary (inner) exception text and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary " +
            "exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of " +
            "nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception nestedException = null;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
            // Deserialize all data members.
            NestedException = (Exception)info.GetValue("NestedException",
                typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message,
            Exception innerException, Exception nestedException) :
            base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }

        public override string ToString()
        {
            // A null inner exception, nested exception or Message becomes an empty string, so the
            // section markers still print, just with empty bodies.
            string innerExWithNewline = InnerException == null ? string.Empty :
                InnerException.ToString();
            string nestedExWithNewline = nestedException == null ? string.Empty :
                nestedException.ToString();

            return string.Format(
                formatString,
                GetType(),
                Message == null ? string.Empty : Message,
                innerExWithNewline,
                nestedExWithNewline
            );
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info,
            StreamingContext context)
        {
            // Ensure the base class adds its data members.
            base.GetObjectData(info, context);

            // Add the type-specific data members.
            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }
}
