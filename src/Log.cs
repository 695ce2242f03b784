using System;
using System.IO;

namespace MsgViewer
{
    /// <summary>
    /// Appends to SavingLog.txt (the export runs) and ErrorLog.txt in the product folder under the Desktop, the
    /// folder that ViewWillAppear creates and OnExportComplete opens the saving log from.
    /// </summary>
    public static class Log
    {
        static readonly object lockObj = new object();

        public static void WriteLog(string strText)
        {
            Append("SavingLog.txt", strText + Environment.NewLine);
        }

        public static void WriteErrorLog(string strText)
        {
            Append("ErrorLog.txt", DateTime.Now.ToString() + strText + Environment.NewLine);
        }

        static void Append(string strFileName, string strText)
        {
            try
            {
                string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;

                lock (lockObj)
                {
                    Directory.CreateDirectory(strFolder);
                    File.AppendAllText(strFolder + "/" + strFileName, strText);
                }
            }
            catch (Exception)
            {
                // A log that cannot be written is left out; the log is what would report it.
            }
        }
    }
}
