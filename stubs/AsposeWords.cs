// Stand-in for Aspose.Words (served only with a paid licence): a Document made from the HTML that src/ writes,
// saved by handing the conversion to LibreOffice (Debian's libreoffice-writer-nogui and libreoffice-draw-nogui),
// and GIF through LibreOffice's PNG and Magick.NET.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using ImageMagick;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Doc,
        Docx,
        Pdf,
        Text,
        Png,
        Jpeg,
        Gif,
        Rtf
    }

    public class Document
    {
        readonly string html;

        // Reads the document from where the stream stands, as Aspose.Words does.
        public Document(Stream stream)
        {
            html = new StreamReader(stream).ReadToEnd();
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            string[] filters = { "doc", "docx", "pdf", "txt:Text (encoded):UTF8", "png", "jpg", "png", "rtf" };
            string filter = filters[(int)saveFormat];
            string workDir = Path.Combine(Path.GetTempPath(), "words-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workDir);

            try
            {
                string htmlPath = Path.Combine(workDir, "document.html");
                File.WriteAllText(htmlPath, html, Encoding.UTF8);

                // A profile of its own per call keeps saves that run at once apart.
                var startInfo = new ProcessStartInfo("soffice")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };

                foreach (string argument in new[] { "-env:UserInstallation=file://" + workDir + "/profile", "--headless",
                    "--infilter=HTML (StarWriter)", "--convert-to", filter, "--outdir", workDir, htmlPath })
                {
                    startInfo.ArgumentList.Add(argument);
                }

                using (Process process = Process.Start(startInfo))
                {
                    string strOutput = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    string converted = Path.Combine(workDir, "document." + filter.Split(':')[0]);

                    if (!File.Exists(converted))
                    {
                        throw new IOException("LibreOffice did not convert the document to " + saveFormat + ": " + strOutput);
                    }

                    if (saveFormat == SaveFormat.Gif)
                    {
                        using (var image = new MagickImage(converted))
                        {
                            image.Write(fileName, MagickFormat.Gif);
                        }
                    }
                    else
                    {
                        File.Copy(converted, fileName, true);
                    }
                }
            }
            finally
            {
                Directory.Delete(workDir, true);
            }
        }
    }
}
