/// <summary>
/// Empty internal class; its only member is a parameterless constructor that does nothing beyond
/// the base call.
/// </summary>
internal class ILLicenseModule
{
    public ILLicenseModule() : base()
    {
    }
}
