using UnityEngine;

namespace Lanbera.ObjectDataAccess
{
    /// <summary>
    /// The process an error is raised in; it is written beside the error's code.
    /// </summary>
    public enum ProcessTag
    {
        IGPSE
    }

    public static class DLogger
    {
        /// <summary>
        /// Logs one line with the code and the message through Unity's error log.
        /// </summary>
        public static void Error(int code, string message)
        {
            Debug.LogError($"Error {code}: {message}");
        }

        public static void Error(int code, string message, ProcessTag tag)
        {
            Error(code, $"[{tag}] {message}");
        }
    }
}
