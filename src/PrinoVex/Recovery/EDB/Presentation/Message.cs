/*
 * Holds the texts the program shows, as string constants: the product name, a notice that another
 * copy is running, the end of an export, a question on closing during an export, and prompts for
 * missing input. A public constant's value is copied into every assembly that uses it when that
 * assembly is compiled, so a changed text needs those assemblies rebuilt.
 */
namespace PrinoVex.Recovery.EDB
{
    /// <summary>
    /// The texts that the program shows.
    /// </summary>
    public static class Message
    {
        public const string PRODUCT_NAME = "PrinoVex EDB Recovery";
        public const string ANOTHER_APP_RUNNING = "Another copy of PrinoVex EDB Recovery is already running.";
        public const string EXPORT_MSG = "The export has finished.";
        public const string CLOSE_EXPORT_CONFIRMATION = "An export is running. Do you want to stop it and close this window?";
        public const string STORE_NOT_READ = "The file could not be read as an Exchange database.";
        public const string OPEN_STORE_FIRST = "Open an Exchange database first.";
        public const string CHOOSE_TREE_ITEM = "Check or select a mailbox or folder in the tree first.";
        public const string SELECT_MAILBOX = "Select at least one mailbox.";
        public const string SELECT_DESTINATION = "Choose a destination folder.";
        public const string ENTER_SERVER = "Enter an Exchange server for every mailbox.";
    }
}
