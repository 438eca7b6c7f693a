// Stand-in for the services SDK's logger setup (Wellezo.Core.ZLogger): loggers, appenders by name and the log config.
using System;
using System.Collections.Generic;

namespace Wellezo.Core.ZLogger
{
    public enum LogLevel { DEBUG, INFO }

    public interface IAppender { }

    // The console appender, registered as "console" from the start: only a name a config may use; it writes nothing.
    public class ConsoleAppender : IAppender { }

    public class Logger
    {
        public Logger(Type type) { }
    }

    public class Config
    {
        private static readonly Dictionary<string, IAppender> s_Appenders = new Dictionary<string, IAppender> { { "console", new ConsoleAppender() } };

        public static Config Current { get; set; }

        public static void RegisterAppender(string name, IAppender appender) { s_Appenders[name] = appender; }

        // Each config may only name appenders already registered.
        public Config(LogConfig[] configs)
        {
            foreach (LogConfig config in configs)
                foreach (string name in config.Appenders)
                    if (!s_Appenders.ContainsKey(name))
                        throw new ArgumentException("no appender registered as " + name);
        }

        public class LogConfig
        {
            public LogConfig(bool enabled, LogLevel level, string pattern, HashSet<string> appenders) { Appenders = appenders; }

            public HashSet<string> Appenders { get; private set; }
        }
    }
}
