/*
 * An exception type that carries a severity level plus either a custom message or an arbitrary
 * arguments object. The two constructors that take a severity together with a message or arguments
 * also write a line to the debug file through FileHandler, so creating one has that effect even if
 * it is never thrown. The severity-only and message-only constructors log nothing.
 */
using System;
using System.Runtime.Serialization;

namespace SysCompare
{
    [Serializable]
    class CustomException : Exception
    {
        //Member Fields
        private SeverityLevel severityLevelOfException;
        private string customMessage;

        private object args;

        //Constructors
        internal CustomException()
        {
        }

        //Properties

        internal string CustomMessage{get { return this.customMessage; }}

        internal SeverityLevel Level { get { return this.severityLevelOfException; } }

        internal object Arguments { get { return this.args; } }

        internal CustomException(SeverityLevel severityLevel, string customMessage)
        {
            this.severityLevelOfException = severityLevel;
            this.customMessage = customMessage;
            FileHandler.WriteToDebugFile(string.Format("Data Collection Error {0} - {1}", severityLevel.ToString(), customMessage));
        }

        internal CustomException(SeverityLevel severityLevel, object arguments)
        {
            this.severityLevelOfException = severityLevel;
            this.args = arguments;
            FileHandler.WriteToDebugFile(string.Format("Data Collection Error {0} with arguments", severityLevel.ToString()));
        }

        internal CustomException(SeverityLevel severityLevel)
        {
            this.severityLevelOfException = severityLevel;
        }

        /// <summary>
        /// The text goes to CustomMessage, not to the base Exception.Message, which keeps its
        /// default text.
        /// </summary>
        internal CustomException(string message)
        {
            this.customMessage = message;
        }

        //Overrides

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Only the severity level is added to the base exception data; the custom message and
            // the arguments object are not written.
            info.AddValue("SeverityLevel", severityLevelOfException);
            base.GetObjectData(info, context);
        }


    }
}
