/*
 * Drives the Export command end to end in two ways. One test runs the built program as a child
 * process and checks that saving is refused both for an empty table and in the demo. The other
 * runs the program inside the test process, so a scripted step can set the format and post "From
 * SaveDlg" itself once per format, and then checks every report written. There the script's Action
 * steps run on the host's loop thread when it asks for its next line. The host waits until idle
 * before reading again, so the work each step starts has run before the following "Ok" is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Foundation;
using Xunit;

namespace MsgViewer.Tests
{
    public class ExportTests
    {
        [Fact]
        public void SaveIsRefusedForAnEmptyTableAndInTheDemo()
        {
            using (var run = new ProgramRun())
            {
                run.MakeTiff("one.tiff", 1);

                // The first Export comes before any folder is added, so the table is empty. The
                // second comes after a folder was added, row 1 clicked and CSV chosen, and must
                // meet the demo refusal instead.
                string output = run.Run("menu Export", "click Save", "1",
                    "menu Add Folder", run.Scans, "", "click TreeOutlineView 1", "menu Export", "select FormatPopUp CSV", "click Save", "1");

                Assert.Contains("alert (Warning): Details Missing", output);
                Assert.Contains("alert (Warning): Demo Version", output);
                Assert.DoesNotContain("Report Complete", output);
                // Only the folder the program makes at start stands on the Desktop, so neither
                // refused attempt made another folder there.
                Assert.Equal(new[] { Path.Combine(run.Desktop, "TalsaTix") }, Directory.GetDirectories(run.Desktop));
            }
        }

        /// <summary>
        /// Lines for the host's ReadLine; an Action runs on the main thread when its turn comes and reads as an
        /// empty line, so the host then runs what it started until idle.
        /// </summary>
        class ScriptReader : TextReader
        {
            readonly Queue<object> steps;

            public ScriptReader(IEnumerable<object> steps)
            {
                this.steps = new Queue<object>(steps);
            }

            /// <summary>
            /// Null once the steps run out ends the host's read loop, so the invoked entry point
            /// returns instead of waiting for more input.
            /// </summary>
            public override string ReadLine()
            {
                if (steps.Count == 0)
                {
                    return null;
                }

                object step = steps.Dequeue();

                if (step is Action action)
                {
                    // The action runs on whichever thread called ReadLine, which is the host's
                    // loop, before the empty line goes back; the host treats an empty line as a
                    // no-op.
                    action();
                    return "";
                }

                return (string)step;
            }
        }

        // Behind the demo check: the program runs in this process, and the test posts "From SaveDlg" itself.
        [Fact]
        public void ExportWritesTheReportInEachFormat()
        {
            string[] formats = { "HTML", "DOC", "DOCX", "PDF", "TXT", "PNG", "JPEG", "GIF", "CSV", "RTF" };
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            string home = Environment.GetEnvironmentVariable("HOME");
            var screen = new StringWriter();

            using (var run = new ProgramRun())
            {
                run.MakeTiff("three.tiff", 3);
                run.MakeTiff("one.tiff", 1);
                var steps = new List<object> { "menu Add Folder", run.Scans, "", "click TreeOutlineView 1" };

                foreach (string format in formats)
                {
                    steps.Add((Action)(() =>
                    {
                        // foreach gives each pass a fresh format variable, so every Action keeps
                        // its own format rather than the last one.
                        Constants.strExtType = format;
                        NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg", null);
                    }));
                    steps.Add("Ok");
                }

                try
                {
                    // HOME is set in this process because the program runs here and does not get
                    // ProgramRun's child environment; the finally block puts HOME and the console
                    // back even when the entry point throws.
                    Environment.SetEnvironmentVariable("HOME", run.Home);
                    Console.SetIn(new ScriptReader(steps));
                    Console.SetOut(screen);
                    typeof(Constants).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                finally
                {
                    Console.SetIn(input);
                    Console.SetOut(output);
                    Environment.SetEnvironmentVariable("HOME", home);
                }

                // Splitting on the alert text gives one piece more than there are matches, so ten
                // formats must give eleven pieces.
                Assert.Equal(formats.Length, screen.ToString().Split("alert (Informational): Report Complete").Length - 1);
                // ToDictionary throws on a repeated extension, so each format must have left
                // exactly one such file anywhere under the Desktop.
                var reports = Directory.GetFiles(run.Desktop, "TalsaTix.*", SearchOption.AllDirectories)
                    .ToDictionary(f => Path.GetExtension(f), f => File.ReadAllBytes(f));
                var magic = new Dictionary<string, string>
                {
                    [".doc"] = "\xD0\xCF\x11\xE0", [".docx"] = "PK", [".pdf"] = "%PDF", [".png"] = "\x89PNG",
                    [".jpeg"] = "\xFF\xD8", [".gif"] = "GIF8", [".rtf"] = "{\\rtf"
                };

                // The text-based reports must name both scanned files.
                foreach (string extension in new[] { ".html", ".csv", ".txt", ".rtf" })
                {
                    Assert.Contains("three.tiff", Encoding.UTF8.GetString(reports[extension]));
                    Assert.Contains("one.tiff", Encoding.UTF8.GetString(reports[extension]));
                }

                // Latin1 maps each byte to the char of the same value, so a report's first bytes
                // compare one for one with the expected prefix.
                foreach (var type in magic)
                {
                    Assert.Equal(type.Value, Encoding.Latin1.GetString(reports[type.Key], 0, type.Value.Length));
                }

                Assert.Contains("Report Format : GIF", File.ReadAllText(Path.Combine(run.ProductFolder, "SavingLog.txt")));
                string errorLog = Path.Combine(run.ProductFolder, "ErrorLog.txt");
                // A missing error log counts as empty.
                Assert.DoesNotContain(" in OEC0", File.Exists(errorLog) ? File.ReadAllText(errorLog) : "");
            }
        }
    }
}
