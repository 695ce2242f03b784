/*
 * Checks two starts, each ending when standard input runs out: a plain one must show the demo
 * title, a tree holding only the Desktop root, and create the product folder; one whose config
 * file holds an unreadable line must raise the config error alert and still show the demo title.
 */
using System.IO;
using Xunit;

namespace MsgViewer.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheDemoTitleTheDesktopRootAndMakesTheProductFolder()
        {
            using (var run = new ProgramRun())
            {
                string output = run.Run();

                Assert.Contains("window title: " + Constants.PRODUCTNAMEDEMO + "\n", output);
                Assert.Equal(new[] { "0 [ ] Desktop" }, ProgramRun.LastShown(output, "TreeOutlineView"));
                Assert.True(Directory.Exists(run.ProductFolder));
            }
        }

        [Fact]
        public void AConfigThatDoesNotDecryptAlertsAndGivesTheDemoTitle()
        {
            using (var run = new ProgramRun())
            {
                Directory.CreateDirectory(Path.Combine(run.Home, Constants.PRODUCTNAMEDIR));
                File.WriteAllText(Path.Combine(run.Home, Constants.PRODUCTNAMEDIR, Constants.CONFIGFILE), "not a config line\n");

                string output = run.Run("1");

                Assert.Contains("ErrorCode008: Error in reading product config file.", output);
                Assert.Contains("window title: " + Constants.PRODUCTNAMEDEMO + "\n", output);
            }
        }
    }
}
