using System.Linq;

namespace PdfSafeClientGui
{
    /// <summary>
    /// Holds the server addresses and file names the updater and the feedback and log senders are
    /// built from.
    /// </summary>
    class CommonDef
    {
        // Update url list will pick from this dir, and the sign tool ver info from this dir.
        public static string UpdateUrlDir = "https://download.pdfsafe-vendor.example/files/";
        /// <summary>
        /// This is a plain HTTP copy of the directory above. It must list the same files, because
        /// the update file names are added to both.
        /// </summary>
        public static string UpdateHttpUrlDir = "http://download.pdfsafe-vendor.example/files/";

        // Use to receive feedback from sign tool, the url is the receiver
        public static string FeedbackUrl = "https://mon.pdfsafe-vendor.example/receiveFeedback";

        // Log server to receive log from client
        public static string LogUrl = "https://mon.pdfsafe-vendor.example/receiveLog";

        // Use to check sign tool update file from server
        public static string UpdateConfigFileUrl = UpdateUrlDir + "PDFSignTool.update.xml.txt";
        /// <summary>
        /// This is built from UpdateHttpUrlDir when the class loads, so changing the directory at
        /// run time does not change this value.
        /// </summary>
        public static string UpdateConfigFileHttpUrl = UpdateHttpUrlDir + "PDFSignTool.update.xml.txt";

        // Sign tool install file name
        public static string RawInstallFilename = "PDFSignTool.exe";

        // XML version info description element tag name
        public static string Xml_Cfg_File_Ver_Desp = "desp-cn";
    }
}
