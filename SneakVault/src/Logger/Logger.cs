using System;
using log4net;

// log4net reads its settings from the log4net section of the program's configuration file.
[assembly: log4net.Config.XmlConfigurator]

namespace SneakVault.Logger
{
    /// <summary>
    /// Writes to the log4net logger of the calling type. The callers check the Debug app setting
    /// before they call.
    /// </summary>
    public static class Logger
    {
        public static void Info(string message, Type type)
        {
            LogManager.GetLogger(type).Info(message);
        }

        public static void Error(string message, Exception ex, Type type)
        {
            LogManager.GetLogger(type).Error(message, ex);
        }

        public static void Fatal(string message, Exception ex, Type type)
        {
            LogManager.GetLogger(type).Fatal(message, ex);
        }
    }
}
