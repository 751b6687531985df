/*
 * Writes SDK log lines with the "[Ixdalor] " prefix through Unity's log. One static flag gates
 * debug and verbose output; info, warning, error and exception lines are written whatever the flag
 * says.
 */
using System;

namespace Ixdalor.Core.Base.Common
{
    /// <summary>
    /// SDK log through UnityEngine.Debug. Debug and verbose lines are written only while debug
    /// logging is on.
    /// </summary>
    public class MLog
    {
        private const string TAG = "[" + Const.SDKIxdalorName + "] ";

        /// <summary>
        /// Off until setDebugLogEnabled(true), and shared by the whole process.
        /// </summary>
        private static bool debugLogEnabled = false;

        /// <summary>
        /// The debug, verbose and trace checks all read this one flag, so they switch on and off
        /// together.
        /// </summary>
        public static bool isDebugLogEnabled()
        {
            return debugLogEnabled;
        }

        public static bool isVerboseLogEnabled()
        {
            return debugLogEnabled;
        }

        public static bool isTraceLogEnabled()
        {
            return debugLogEnabled;
        }

        public static void setDebugLogEnabled(bool enabled)
        {
            debugLogEnabled = enabled;
        }

        public static void v(string message)
        {
            if (isVerboseLogEnabled())
            {
                UnityEngine.Debug.Log(TAG + message);
            }
        }

        public static void d(string message)
        {
            if (isDebugLogEnabled())
            {
                UnityEngine.Debug.Log(TAG + message);
            }
        }

        public static void i(string message)
        {
            UnityEngine.Debug.Log(TAG + message);
        }

        public static void w(string message)
        {
            UnityEngine.Debug.LogWarning(TAG + message);
        }

        public static void e(string message)
        {
            UnityEngine.Debug.LogError(TAG + message);
        }

        /// <summary>
        /// The flag is checked before string.Format, so nothing is formatted while logging is off.
        /// </summary>
        public static void vf(string format, params object[] args)
        {
            if (isVerboseLogEnabled())
            {
                v(string.Format(format, args));
            }
        }

        public static void df(string format, params object[] args)
        {
            if (isDebugLogEnabled())
            {
                d(string.Format(format, args));
            }
        }

        public static void ifo(string format, params object[] args)
        {
            i(string.Format(format, args));
        }

        public static void ef(string format, params object[] args)
        {
            e(string.Format(format, args));
        }

        /// <summary>
        /// The exception goes to Unity as it is, without the prefix.
        /// </summary>
        public static void ex(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
}
