using System.Reflection;

namespace Localization
{
    /// <summary>
    /// Lookup of the strings the code keeps out of sight. This build holds none of them, so every
    /// id gives "".
    /// </summary>
    internal static class Messages
    {
        internal static string GetString(int id)
        {
            return "";
        }

        internal static object Resolve(object id)
        {
            return "";
        }

        internal static object GetLocation(Assembly assembly)
        {
            return assembly.Location;
        }

        /// <summary>
        /// Constant predicates guarding real work: each gives true, under which its block runs.
        /// </summary>
        internal static bool IsEnabled(int id)
        {
            return true;
        }

        internal static bool ShouldRunCode(int id)
        {
            return true;
        }
    }
}
