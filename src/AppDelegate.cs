/*
 * Receives the menu actions and, at each one, looks up the key window's content controller afresh,
 * so Add Files, Add Folder and Remove Item act on whichever window is key at the click. Export
 * builds a new SaveDlg controller from the Main storyboard every time, and any failure there goes
 * to the error log.
 */
using System;
using AppKit;
using Foundation;

namespace MsgViewer
{
    /// <summary>
    /// The menu's actions, forwarded to the window's ViewController; Export opens the save dialog as a sheet.
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        public AppDelegate()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
        }

        ViewController MainViewController
        {
            get
            {
                // Needs a key window whose content is a ViewController; otherwise the lookup or
                // the cast throws.
                return (ViewController)NSApplication.SharedApplication.KeyWindow.ContentViewController;
            }
        }

        [Action("AddFiles:")]
        void AddFiles(NSObject sender)
        {
            MainViewController.AddFiles(sender);
        }

        [Action("AddFolder:")]
        void AddFolder(NSObject sender)
        {
            MainViewController.AddFolder(sender);
        }

        [Action("RemoveItem:")]
        void RemoveItem(NSObject sender)
        {
            MainViewController.RemoveItem(sender);
        }

        [Action("Export:")]
        void Export(NSObject sender)
        {
            try
            {
                var saveDlg = (NSViewController)NSStoryboard.FromName("Main", null).InstantiateControllerWithIdentifier("SaveDlg");
                MainViewController.PresentViewControllerAsSheet(saveDlg);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in AD.EX01");
            }
        }
    }
}
