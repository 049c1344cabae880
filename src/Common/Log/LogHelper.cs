using System;

namespace Common.Log
{
    /// <summary>
    /// Writes the program's log.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Writes the message as one line to the console: time, level, caption, content.
        /// </summary>
        public static void WriteLog(MsgInfo msg)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, msg.ErrLevel, msg.Caption, msg.Content);
        }
    }

    /// <summary>
    /// One log message.
    /// </summary>
    public class MsgInfo
    {
        /// <summary>
        /// What the message is about.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The message itself.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Its level.
        /// </summary>
        public ErrLevel ErrLevel { get; set; }
    }

    /// <summary>
    /// The level of a log message.
    /// </summary>
    public enum ErrLevel
    {
        /// <summary>
        /// Information.
        /// </summary>
        Info
    }
}
