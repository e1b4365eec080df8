/*
 * Fixed message texts held as static read-only strings; only one of them is a format template that
 * needs an argument.
 */
namespace WelvoLio
{
    /// <summary>
    /// Messages the driver web API and the UI give back.
    /// </summary>
    public static class LCExtensionErrorStrings
    {
        public static readonly string DeviceNotLicencedError = "This driver is not licensed.";
        /// <summary>
        /// A format template: string.Format must get at least one argument for {0}, or it throws
        /// FormatException.
        /// </summary>
        public static readonly string HttpPostRequestError = "The request body could not be read: {0}";
        public static readonly string UnhandledError = "The request could not be handled.";
        public static readonly string areatileName = "Loading area";
        public static readonly string RequiredAuthInterfaceNotImplementedError = "The driver does not implement the required auth interface.";
    }
}
