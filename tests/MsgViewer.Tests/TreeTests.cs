/*
 * Checks the folder tree on the left through its last printed rows. Each row is a row number, two
 * more spaces of indent per level, a check box, and then either the full path of a file or the
 * name of a folder. Scans are added by a menu command followed by their paths and an empty line.
 * check ticks a row's box, and Remove answered with Yes takes the ticked rows out.
 */
using System.IO;
using Xunit;

namespace MsgViewer.Tests
{
    public class TreeTests
    {
        [Fact]
        public void AddFilesPutsEachFileUnderTheRoot()
        {
            using (var run = new ProgramRun())
            {
                string first = run.MakeTiff("a.tiff", 1);
                string second = run.MakeTiff("b.tiff", 1);

                // Two paths before the empty line must add both files under the root, in that
                // order.
                string output = run.Run("menu Add Files", first, second, "");

                Assert.Equal(new[] { "0 [ ] Desktop", "1   [ ] " + first, "2   [ ] " + second }, ProgramRun.LastShown(output, "TreeOutlineView"));
            }
        }

        [Fact]
        public void ALoneFileAlreadyAddedAlertsAndIsNotAddedTwice()
        {
            using (var run = new ProgramRun())
            {
                string file = run.MakeTiff("a.tiff", 1);

                // Adding the same path a second time must alert and leave a single row for it.
                string output = run.Run("menu Add Files", file, "", "menu Add Files", file, "", "1");

                Assert.Contains("alert (Warning): Already Exists", output);
                Assert.Equal(new[] { "0 [ ] Desktop", "1   [ ] " + file }, ProgramRun.LastShown(output, "TreeOutlineView"));
            }
        }

        [Fact]
        public void AddFolderShowsItsSubfolderTreeAndAnswersAgainAfterTheScan()
        {
            using (var run = new ProgramRun())
            {
                Directory.CreateDirectory(Path.Combine(run.Scans, "sub", "deeper"));

                // Row 2 is sub, and expanding it shows deeper. A second Add Folder of the same
                // path, made after the first scan, must still get the Already Exists alert.
                string output = run.Run("menu Add Folder", run.Scans, "", "expand TreeOutlineView 2", "menu Add Folder", run.Scans, "", "1");

                Assert.Equal(new[] { "0 [ ] Desktop", "1   [ ] scans", "2     [ ] sub", "3       [ ] deeper" }, ProgramRun.LastShown(output, "TreeOutlineView"));
                Assert.Contains("alert (Warning): Already Exists", output);
            }
        }

        [Fact]
        public void RemoveTakesTheCheckedFileOutSoItCanBeAddedAgain()
        {
            using (var run = new ProgramRun())
            {
                string first = run.MakeTiff("a.tiff", 1);
                string second = run.MakeTiff("b.tiff", 1);

                // Checking row 1 ticks the first file; after Yes only the second remains, and
                // adding the first again puts it after the second.
                string output = run.Run("menu Add Files", first, second, "", "check TreeOutlineView 1", "menu Remove", "Yes", "menu Add Files", first, "");

                Assert.Contains("alert (Warning): Remove Confirmation", output);
                // The tree printed just before the next echoed "> " input line must already lack
                // the removed file, so the removal shows at once and not only after the re-add.
                Assert.Contains("TreeOutlineView:\n    0 [ ] Desktop\n    1   [ ] " + second + "\n>", output);
                Assert.Equal(new[] { "0 [ ] Desktop", "1   [ ] " + second, "2   [ ] " + first }, ProgramRun.LastShown(output, "TreeOutlineView"));
            }
        }

        [Fact]
        public void RemovingAFolderTakesItsSubtreeAndClearsTheTableThatShowsIt()
        {
            using (var run = new ProgramRun())
            {
                run.MakeTiff("a.tiff", 1);
                Directory.CreateDirectory(Path.Combine(run.Scans, "sub", "deeper"));

                // Row 1 is the scans folder both when clicked and when checked. Removing it must
                // drop sub and deeper with it and leave the table with its header only.
                string output = run.Run("menu Add Folder", run.Scans, "", "click TreeOutlineView 1", "check TreeOutlineView 1", "menu Remove", "Yes");

                Assert.Equal(new[] { "0 [ ] Desktop" }, ProgramRun.LastShown(output, "TreeOutlineView"));
                Assert.Single(ProgramRun.LastShown(output, "RPaneTable"));
            }
        }

        [Fact]
        public void RemoveWithNothingCheckedSaysNoSelection()
        {
            using (var run = new ProgramRun())
            {
                string file = run.MakeTiff("a.tiff", 1);

                // With no row checked, Remove must warn instead of asking for confirmation.
                string output = run.Run("menu Add Files", file, "", "menu Remove", "1");

                Assert.Contains("alert (Warning): No Selection", output);
                Assert.DoesNotContain("Remove Confirmation", output);
                Assert.Equal(new[] { "0 [ ] Desktop", "1   [ ] " + file }, ProgramRun.LastShown(output, "TreeOutlineView"));
            }
        }
    }
}
