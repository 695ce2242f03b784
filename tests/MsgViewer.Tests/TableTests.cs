/*
 * Checks the right-hand table that fills when a tree row is clicked, reading its last printing
 * through LastShown, where row 0 is the header and cells are joined by " | ". Each test adds scans
 * through a menu and clicks a tree row. It then compares the row count, the cells and the footer's
 * file count, which must be the last line printed.
 */
using System;
using System.IO;
using Xunit;

namespace MsgViewer.Tests
{
    public class TableTests
    {
        [Fact]
        public void ClickingAFileShowsItAloneWithItsPageCount()
        {
            using (var run = new ProgramRun())
            {
                string file = run.MakeTiff("three.tiff", 3);

                string output = run.Run("menu Add Files", file, "", "click TreeOutlineView 1");

                string[] rows = ProgramRun.LastShown(output, "RPaneTable");
                Assert.Equal(2, rows.Length);
                // Cells run as number, name, page count and size in bytes, then the dates, with
                // the full path last.
                Assert.StartsWith("1 | three.tiff | 3 | " + new FileInfo(file).Length + " | ", rows[1]);
                Assert.EndsWith(" | " + file, rows[1]);
                Assert.EndsWith("FooterLabelText: Files: 1\n", output);
            }
        }

        [Fact]
        public void ClickingAFolderListsEachTiffInItWithItsPageCount()
        {
            using (var run = new ProgramRun())
            {
                run.MakeTiff("three.tiff", 3);
                run.MakeTiff("one.tiff", 1);
                // The text file must be left out, so two TIFFs give three rows counting the
                // header.
                File.WriteAllText(Path.Combine(run.Scans, "note.txt"), "not a tiff");

                string output = run.Run("menu Add Folder", run.Scans, "", "click TreeOutlineView 1");

                string[] rows = ProgramRun.LastShown(output, "RPaneTable");
                Assert.Equal(3, rows.Length);
                Assert.Contains(rows, r => r.Contains(" | three.tiff | 3 | "));
                Assert.Contains(rows, r => r.Contains(" | one.tiff | 1 | "));
                // The test fixes only the numbering, not which file comes first.
                Assert.StartsWith("1 | ", rows[1]);
                Assert.StartsWith("2 | ", rows[2]);
                Assert.EndsWith("FooterLabelText: Files: 2\n", output);
            }
        }

        [Fact]
        public void ClickingTheRootClearsTheTable()
        {
            using (var run = new ProgramRun())
            {
                run.MakeTiff("one.tiff", 1);

                // Clicking row 0, the Desktop root, after a folder was shown must leave the header
                // alone.
                string output = run.Run("menu Add Folder", run.Scans, "", "click TreeOutlineView 1", "click TreeOutlineView 0");

                Assert.Single(ProgramRun.LastShown(output, "RPaneTable"));
                Assert.EndsWith("FooterLabelText: Files: 0\n", output);
            }
        }

        [Fact]
        public void EachDateStandsUnderItsHeader()
        {
            using (var run = new ProgramRun())
            {
                string file = run.MakeTiff("one.tiff", 1);
                // Writing and access get different fixed dates so that a swapped column would
                // show; the creation date stays whatever the file system set.
                File.SetLastWriteTime(file, new DateTime(2001, 1, 1, 12, 0, 0));
                File.SetLastAccessTime(file, new DateTime(2002, 2, 2, 12, 0, 0));
                var fileInfo = new FileInfo(file);
                // The expected text comes from FileInfo in local time, formatted by
                // DateTime.ToString in this process's culture.
                string[] expected = { fileInfo.LastWriteTime.ToString(), fileInfo.CreationTime.ToString(), fileInfo.LastAccessTime.ToString() };

                string output = run.Run("menu Add Files", file, "", "click TreeOutlineView 1");

                string[] rows = ProgramRun.LastShown(output, "RPaneTable");
                // The range 4..7 takes cells 4, 5 and 6.
                Assert.Equal(new[] { "Modified Date", "Created Date", "Accessed Date" }, rows[0].Split(" | ")[4..7]);
                Assert.Equal(expected, rows[1].Split(" | ")[4..7]);
            }
        }
    }
}
