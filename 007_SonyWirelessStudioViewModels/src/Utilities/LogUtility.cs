/*
 * Creates log4net loggers bound to this assembly and named after the type's full name with its
 * first 20 characters cut off. The OP variant puts "OP> <" in front of that name.
 */
using System;
using System.Reflection;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class LogUtility
    {
        public static log4net.ILog GetLogger(Type type)
        {
            // The full name must be at least 20 characters long, otherwise Remove throws.
            string namespaceString = type.FullName.Remove(0, 20); // Sony.WirelessStudio.を削除
            return log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), namespaceString);
        }

        public static log4net.ILog GetLoggerOP(Type type)
        {
            string namespaceString = type.FullName.Remove(0, 20); // Sony.WirelessStudio.を削除
            return log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), "OP> <" + namespaceString);
        }
    }
}
