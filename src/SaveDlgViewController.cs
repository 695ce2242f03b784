using System;
using AppKit;
using Foundation;

namespace MsgViewer
{
    /// <summary>
    /// The save dialog: the report format and Save or Cancel. Save asks the main controller through
    /// "From SaveDlg Prep", which sets Constants.iContinueFlag to 1 to refuse, and starts the export through
    /// "From SaveDlg" only while the flag stays 0.
    /// </summary>
    [Register("SaveDlgViewController")]
    public class SaveDlgViewController : NSViewController
    {
        public SaveDlgViewController(IntPtr handle) : base(handle)
        {
        }

        [Outlet]
        NSPopUpButton FormatPopUp { get; set; }

        [Action("SaveClick:")]
        void SaveClick(NSObject sender)
        {
            try
            {
                Constants.strExtType = FormatPopUp.TitleOfSelectedItem;
                Constants.iContinueFlag = 0;
                DismissViewController(this);

                NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg Prep", null);

                if (Constants.iContinueFlag == 0)
                {
                    NSNotificationCenter.DefaultCenter.PostNotificationName("From SaveDlg", null);
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in SD.SC01");
            }
        }

        [Action("CancelClick:")]
        void CancelClick(NSObject sender)
        {
            DismissViewController(this);
        }
    }
}
