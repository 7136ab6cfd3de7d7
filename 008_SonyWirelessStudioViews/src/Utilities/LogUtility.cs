using System;
using System.Reflection;
using log4net;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// Builds log4net loggers named after the type with "Sony.WirelessStudio." removed.
    /// </summary>
    internal static class LogUtility
    {
        public static ILog GetLogger(Type type)
        {
            // remove "Sony.WirelessStudio."
            string typeName = type.FullName.Remove(0, 20);
            return LogManager.GetLogger(Assembly.GetExecutingAssembly(), typeName);
        }

        //Output OP Type text log
        public static ILog GetLoggerOP(Type type)
        {
            // remove "Sony.WirelessStudio."
            string typeName = type.FullName.Remove(0, 20);
            return LogManager.GetLogger(Assembly.GetExecutingAssembly(), "OP> <" + typeName);
        }
    }
}
