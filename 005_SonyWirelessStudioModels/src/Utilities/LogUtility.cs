/*
 * Creates log4net loggers in this assembly's repository, named by the type's full name without its
 * first 20 characters. GetLoggerOP puts a fixed "OP> <" marker before that same name.
 */
using System;
using System.Reflection;
using log4net;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class LogUtility
    {
        #region Public Methods

        public static ILog GetLogger(Type type)
        {
            // A type whose full name is shorter than 20 characters makes Remove throw
            // ArgumentOutOfRangeException.
            var typeName = type.FullName.Remove(0, 20); // "Sony.WirelessStudio." の部分を除いた名前で
            return log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), typeName);
        }
        public static ILog GetLoggerOP(Type type)
        {
            var typeName = type.FullName.Remove(0, 20); // "Sony.WirelessStudio." の部分を除いた名前で
            return log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), "OP> <" + typeName);
        }

        #endregion
    }
}
