using System;
using UnityEngine;

namespace TelraTix
{
    public class Logger
    {
        /// <summary>
        /// RELEASE 에서는 Log()도 찍지 않는다
        /// </summary>
        public static void Log(object message)
        {
#if DEBUG_LOG
            if (message == null)
                return;

            Debug.Log(DateTime.Now.ToLongTimeString() + "]   [" + message.ToString());
#endif
        }

        /// <summary>
        /// RELEASE 에서도 Log()를 찍는다
        /// </summary>
        public static void LogRelease(object message)
        {
            if (message == null)
                return;

            Debug.Log(DateTime.Now.ToLongTimeString() + "]   [" + message.ToString());
        }

        /// <summary>
        /// RELEASE 에서도 LogError()를 찍는다
        /// </summary>
        public static void LogError(object message)
        {
            if (message == null)
                return;

            Debug.LogError(DateTime.Now.ToLongTimeString() + "]   [" + message.ToString());
        }


        /// <summary>
        /// RELEASE 에서도 LogWarning()를 찍는다
        /// </summary>
        public static void LogWarning(object message)
        {
            if (message == null)
                return;

            Debug.LogWarning(DateTime.Now.ToLongTimeString() + "]   [" + message.ToString());
        }
    }
}
