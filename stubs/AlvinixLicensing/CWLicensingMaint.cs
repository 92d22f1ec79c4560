// Stand-in for the licensing module (namespace AlvinixLicensing), the maker's licence server.
// This stand-in always refuses: CheckLicense returns false for every graph, package and version,
// and nothing (no setting, data, argument or environment) may make it accept.
namespace AlvinixLicensing
{
    public static class CWLicensingMaint
    {
        /// <summary>Asks the licence server whether the package is licensed: always refused.</summary>
        public static bool CheckLicense(PX.Data.PXGraph graph, string package, string version) => false;
    }
}
