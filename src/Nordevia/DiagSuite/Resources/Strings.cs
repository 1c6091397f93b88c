namespace Nordevia.DiagSuite.Resources
{
    /// <summary>
    /// Texts shown by the program.
    /// </summary>
    public static class Strings
    {
        public static string AppName => "DiagSuite";

        /// <summary>
        /// The main window heading: "OEM_SYSTEM_TAG" stands for the system tag an OEM build puts
        /// in its place.
        /// </summary>
        public static string HeadingText => "OEM_SYSTEM_TAG Diagnostics";

        public static string AboutCopyright => "Copyright © Nordevia";

        public static string JALNOVIOHeading => "JALNOVIO";
    }
}
