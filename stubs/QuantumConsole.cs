// Stand-in for Quantum Console (QFSW.QC), a Unity asset that can't be had here: only the members that the library uses.
using System;

namespace QFSW.QC
{
    /// <summary>
    /// Names the prefix under which the console lists the commands of a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandPrefixAttribute : Attribute
    {
        public CommandPrefixAttribute(string prefix)
        {
        }
    }
}
