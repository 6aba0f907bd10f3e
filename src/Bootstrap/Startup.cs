using System.Runtime.CompilerServices;

namespace Bootstrap
{
    /// <summary>
    /// Makes sure the licence provider's static set-up has run before a licensed or licensing class
    /// is used. The runtime runs a class constructor once, so repeated calls cost nothing.
    /// </summary>
    internal static class Startup
    {
        internal static void Initialize()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Licensing.DecryptingLicenseProvider).TypeHandle);
        }

        /// <summary>
        /// Called first in the constructors of the product classes.
        /// </summary>
        internal static void Acknowledge()
        {
            Initialize();
        }
    }
}
