namespace MsgViewer
{
    public static class Constants
    {
        public const string PRODUCTNAMEDIR = "TiffPageCounter";
        public const string CONFIGFILE = "config.dat";
        public const string STANDARD_PRODUCTNAME = "Tiff Page Counter";
        public const string PRODUCTNAMEDEMO = "Tiff Page Counter (Demo)";
        public const string ENC_DEC_KEY = "TiffPageCounter.Config";

        // Set by ViewWillAppear: the Desktop, under which each export makes its dated folder.
        public static string savingDestPath;

        // Set to 0 by the save dialog before "From SaveDlg Prep"; FromSaveDlgPrep sets 1 to stop the export.
        public static int iContinueFlag;

        // The report format chosen in the save dialog: HTML, DOC, DOCX, PDF, TXT, PNG, JPEG, GIF, CSV or RTF.
        public static string strExtType;
    }
}
