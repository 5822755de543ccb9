namespace PrinoVex.Recovery.EDB
{
    /// <summary>
    /// Fixed values of this edition of the program.
    /// </summary>
    public static class ConfigurationManager
    {
        /// <summary>
        /// The main window's title, naming the edition.
        /// </summary>
        public const string Title = "PrinoVex EDB Recovery - EML";

        /// <summary>
        /// The start of the name of the dated folder that an export writes into.
        /// </summary>
        public const string ExportDirectoryName = "EML_Export";
    }
}
