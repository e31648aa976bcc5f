// Stand-in for the Unity engine, which can't be had here: only the members that the library uses.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a static method that Unity calls when it loads the runtime; here the caller plays Unity's part.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the message as one line to standard error.
        /// </summary>
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
