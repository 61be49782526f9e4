using System;

namespace ValraNia.Log
{
    /// <summary>
    /// Error log of the driver, written to standard error.
    /// </summary>
    public static class LogUtils
    {
        /// <summary>
        /// Writes one line: the time, the message and the exception.
        /// </summary>
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} ERROR {1}: {2}: {3}", DateTime.Now, message, ex.GetType().FullName, ex.Message);
        }
    }
}
