/*
 * Maps an integer id to a runtime type handle: one id gives the bar chart type, another gives the
 * licence provider's non-public nested validator type found by reflection, and any other id
 * throws.
 */
using System;
using System.Reflection;

namespace ChartTypeHandles
{
    /// <summary>
    /// Gives the type handle of the licensed type named by an id.
    /// </summary>
    internal static class LicenseTypeHolder
    {
        internal static RuntimeTypeHandle ResolveTypeHandle(int id)
        {
            return GetTypeHandle(id);
        }

        internal static RuntimeTypeHandle GetTypeHandle(int id)
        {
            if (id == 33554448)
                return typeof(TAUserChartControl.ChartType.TABarChart).TypeHandle;
            // If no non-public nested type has this name, GetNestedType returns null and reading
            // TypeHandle throws NullReferenceException.
            if (id == 33554459)
                return typeof(Licensing.DecryptingLicenseProvider).GetNestedType("LicenseValidator", BindingFlags.NonPublic).TypeHandle;
            throw new ArgumentOutOfRangeException("id");
        }
    }
}
