namespace Alvinix.LB
{
    /// <summary>
    /// The version of the package and its name.
    /// </summary>
    public static class Version
    {
        public const string PkgName = "LOCKBOX";
        /// <summary>
        /// This identifier is kept as a string constant and is not parsed as a number.
        /// </summary>
        public const string PkgVersion = "24R1.1.010.0002";
    }
}
