// Stand-in for the IntelliLock licensing SDK: only the enums the licence provider uses.
namespace IntelliLock.Licensing
{
    public enum LicenseStatus
    {
        Undefined,
        Licensed,
        EvaluationMode,
        EvaluationExpired,
        InvalidSignature,
        LicenseFileNotFound,
    }

    public enum LicenseLocation
    {
        Undefined,
        HDD,
        ExternalAssembly,
        Registry,
    }
}
