/*
 * Thin wrappers over Unity's Debug log, at info and warning level.
 */
using UnityEngine;

namespace ElvaRen.Framework
{
    public static class Log
    {
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// Fills args into format with string.Format first, so a bad format throws.
        /// </summary>
        public static void Info(string format, params object[] args)
        {
            Debug.Log(string.Format(format, args));
        }

        public static void Warn(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
