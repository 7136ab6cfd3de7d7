/*
 * Exception type with the three standard constructors, each passing message and inner exception
 * unchanged to Exception.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public class InvalidChannelPlanDatabaseException : Exception
    {
        public InvalidChannelPlanDatabaseException() { }

        public InvalidChannelPlanDatabaseException(string message) : base(message) { }

        public InvalidChannelPlanDatabaseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
