/*
 * Drives a macOS window that lists TIFF files with their page counts and exports that list as a
 * report. Files and folders picked through open panels become nodes under a synthetic root in the
 * outline view, and a background worker walks each chosen folder to build its subfolder nodes.
 * Clicking a node starts a worker that counts each TIFF's pages, either with Magick.NET or with an
 * external identify process, and queues rows to the main thread; the tableWorker field lets only
 * the latest click's rows into the table. Two notifications first check the export, then start a
 * worker that writes the table rows into a dated folder in the chosen format. Shared state lives
 * in fields: inputList for duplicate checks, node State values for removal, and counters that the
 * footer reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;
using AppKit;
using Foundation;
using ImageMagick;
using Aspose.Words;

namespace MsgViewer
{
    [Register("ViewController")]
    public class ViewController : NSViewController
    {
        /// <summary>
        /// Synthetic root of the outline. Every added file or top-level folder becomes a direct
        /// child of it, and subfolders nest below their folder. RefreshTree expands this root and
        /// its direct children.
        /// </summary>
        protected Node nodeTree;
        /// <summary>
        /// Data source built on nodeTree in AwakeFromNib. The outline reads the tree through it, so
        /// changes to nodeTree show only after RefreshTree reloads the view.
        /// </summary>
        TreeDataSource treeDataSourceObj;
        /// <summary>
        /// Holds TableList, which is both the rows shown in RPaneTable and the rows every export
        /// format reads. TableList is changed by the click handler, by DeleteNodes and by calls
        /// that the listing workers queue to the main thread.
        /// </summary>
        TableDataSource tableDataSourceObj;
        // The listing worker started by the last click; only its rows reach the table.
        BackgroundWorker tableWorker;
        /// <summary>
        /// Guard against a second Add Folder while one is running. It is 1 from the start of
        /// AddFolder until FillDataForTree, or one of AddFolder's early exits, sets it back to 0.
        /// </summary>
        int AddFolderFlag;
        /// <summary>
        /// Set by ViewWillDisappear. The next ViewWillAppear clears it and returns at once, so the
        /// title and folder setup run only on appearances that don't follow a disappearance.
        /// </summary>
        bool downFlag;
        /// <summary>
        /// Full paths of every added file and top-level folder, compared by exact string equality
        /// to refuse duplicates. Subfolders found by AddSubDir are not entered, so a subfolder of
        /// an added folder can still be added on its own.
        /// </summary>
        public List<string> inputList = new List<string>();
        public List<int> removeList = new List<int>();
        private NSWindow window;
        public List<string> inputListFin = new List<string>();
        public List<string> inputListFinRoot = new List<string>();
        public List<int> TotFilesPerFolderCountList = new List<int>();

        /// <summary>
        /// The urls chosen in the last Add Folder panel. They reach FillDataForTree through this
        /// field because its worker is started without an argument.
        /// </summary>
        NSUrl[] folderUrls;
        /// <summary>
        /// Raised by DeleteNodes for each marked node it meets. RemoveItem only checks whether it
        /// is still 0, to decide on the No Selection alert.
        /// </summary>
        int removeFlag;

        /// <summary>
        /// Index of the last clicked row that started a listing, which is row 1 or above.
        /// </summary>
        int curSelectedRow;
        /// <summary>
        /// Starts empty, so before any click no removed node matches it and the export log prints
        /// an empty source path.
        /// </summary>
        string curSelectedRowName;
        /// <summary>
        /// Set to 1 by DeleteNodes after each removal. RemoveItem keeps calling DeleteNodes from
        /// the root while it is 1, so removal goes on until a whole pass removes nothing.
        /// </summary>
        int deleteFlag;
        /// <summary>
        /// Set when the Tab22 stop dialog is confirmed with Ok.
        /// </summary>
        bool bStopFlag;
        /// <summary>
        /// Rows written by the running export. The worker raises it once per row, and a queued
        /// UpdateExportText reads it when it runs, so the footer can show a number slightly ahead
        /// of the call that queued it.
        /// </summary>
        int iTotExportedCount;
        /// <summary>
        /// Dated folder for the current export. FromSaveDlg sets it before starting the worker, the
        /// report files go inside it, and both completion methods pass it to the shell to open it.
        /// </summary>
        string strDestPath;
        /// <summary>
        /// Home folder of the current user, set in ViewWillAppear.
        /// </summary>
        string strConfigBasePath;
        /// <summary>
        /// Folder under the home folder in which ReadEntryFromConfigFile looks for the config file.
        /// It is set in ViewWillAppear, so a config read needs ViewWillAppear to have run first.
        /// </summary>
        string CONFIGFILEPATH;
        /// <summary>
        /// Value of the PType: entry. "2" selects the standard title, and every other value gets
        /// the demo title. "1" also makes FromSaveDlgPrep show the demo alert and the export log
        /// record a demo line.
        /// </summary>
        string strProductType;

        /// <summary>
        /// Recreated at the end of each ViewWillAppear that does not return early.
        /// </summary>
        Tab22TableDataSource Tab22DataSourceObj;

        int iFileCount;
        int iFileCountForDispaly;
        /// <summary>
        /// Files counted so far by the folder listing. It is reset to 0 when a listing starts and
        /// shown by UpdateFileLoadingText.
        /// </summary>
        int iDisplayCount;

        public ViewController(IntPtr handle) : base(handle)
        {
        }

        #region Override Methods
        /// <summary>
        /// Builds the tree and table data sources before the view loads. The outline view gets its
        /// data source and a delegate bound to that same TreeDataSource object, so both work on the
        /// one nodeTree.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            downFlag = false;

            try
            {
                //on start, load data from the tree
                // The synthetic root is created here, before the data source is handed it:
                // AwakeFromNib runs before ViewDidLoad.
                nodeTree = new Node("Desktop", "DesktopRoot", "", 0, 0);
                treeDataSourceObj = new TreeDataSource(nodeTree); //fill the root node in the tree
                TreeOutlineView.DataSource = treeDataSourceObj;
                TreeOutlineView.Delegate = new TreeDelegate(treeDataSourceObj);

                // Created empty. RPaneTable is not attached to it until the first RefreshTable
                // call.
                tableDataSourceObj = new TableDataSource();
                AddFolderFlag = 0;
            }
            catch (Exception ex)
            {
                // Every catch in this class formats the exception and writes it to the error log
                // with a short tag naming the method and the step, so a logged tag locates the
                // failing spot.
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.AFN01");
            }
        }

        /// <summary>
        /// Subscribes this controller to the two export notifications, each in its own try so that
        /// one failure doesn't stop the other. It then detaches the root and marks it State 1.
        /// </summary>
        public override void ViewDidLoad()
        {
            try
            {
                // Observer for "From SaveDlg", which creates the dated folder and starts the
                // export worker.
                NSNotificationCenter.DefaultCenter.AddObserver((NSString)"From SaveDlg", FromSaveDlg);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.VDL01");
            }

            try
            {
                // Observer for "From SaveDlg Prep", which checks that there are rows to export and
                // whether the demo limit applies.
                NSNotificationCenter.DefaultCenter.AddObserver((NSString)"From SaveDlg Prep", FromSaveDlgPrep);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.VDL0202");
            }

            // A null Parent marks nodeTree as the top of the tree. DeleteNodes reads Parent only
            // for marked nodes other than the root.
            nodeTree.Parent = null;
            nodeTree.State = 1;
            curSelectedRow = 0;
            curSelectedRowName = "";
            deleteFlag = 0;
            curSelectedRowName = "";
            base.ViewDidLoad();
        }

        #endregion

        #region Override events
        // This event used for close window and kill application
        public override void ViewWillDisappear()
        {
            try
            {
                // The process is killed outright when the window's close button reports State On.
                // Otherwise only downFlag is set, so the next ViewWillAppear returns early.
                if (View.Window.StandardWindowButton(NSWindowButton.CloseButton).State == NSCellStateValue.On)
                {
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.VWD01");
            }

            downFlag = true;
        }

        /// <summary>
        /// On appearances that don't follow a disappearance, reads the product type, sets the
        /// window title, makes sure the product folder exists under the Desktop and recreates the
        /// Tab22 data source.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            try
            {
                // This return leaves the whole method, not just this try, so the folder creation
                // and the Tab22 data source below are skipped as well.
                if (downFlag == true)
                {
                    downFlag = false;
                    return;
                }

                strConfigBasePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);  // Home folder
                CONFIGFILEPATH = strConfigBasePath + "/" + Constants.PRODUCTNAMEDIR;  // Home/product folder

                // With no config file, ReadEntryFromConfigFile returns "1", so a fresh install
                // gets the demo title here. A file that lacks the entry yields "", which also
                // leads to the demo title.
                strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
                if (strProductType == "2")
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                }
                else
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.VWA01");
            }

            // Desktop/TalsaTix/product directory creation
            try
            {
                // This local hides the strDestPath field; only FromSaveDlg sets that field.
                string strDestPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Desktop dir
                // Constants.savingDestPath is the Desktop itself, not the product folder.
                // FromSaveDlg puts each export's dated folder directly under it, and the
                // completion dialogs name it to the user.
                Constants.savingDestPath = strDestPath;

                // The product folder built here is also where the page counters copy their
                // temporary TIFF and where the completion dialogs look for SavingLog.txt.
                strDestPath = strDestPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;

                // CreateDirectory also makes any missing parent folders and does nothing when the
                // folder exists, so this check only skips a call that would have no effect.
                if (!Directory.Exists(strDestPath))
                {
                    Directory.CreateDirectory(strDestPath);
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.VWA03");
            }

            Tab22DataSourceObj = new Tab22TableDataSource();
        }
        #endregion

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        #region Tree functions

        /// <summary>
        /// Reloads the outline from nodeTree, then expands the root and its direct children. The
        /// false argument keeps deeper folders collapsed until the user opens them. Workers queue
        /// this call through BeginInvokeOnMainThread because it touches the view.
        /// </summary>
        public void RefreshTree()  //To refresh the tree 
        {
            try
            {
                TreeOutlineView.ReloadData();
                TreeOutlineView.ExpandItem(nodeTree, false);

                if (nodeTree.HasChildren)
                {
                    foreach (Node node in nodeTree.NodeList)
                    {
                        TreeOutlineView.ExpandItem(node, false);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RT01");
            }
        }

        #endregion

        #region Adding Files and Folders
        // To rebuild tree
        public void AddFiles(NSObject sender)
        {
            // Lets the user pick one or more .tiff files and adds each new path as a file node
            // under the root. Cancel does nothing; any result other than OK or Cancel shows the
            // error alert.
            try
            {
                //Display the OpenFolder Dialog 
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;

                try
                {
                    // Files only, several at once, restricted to the tiff type.
                    dlg.CanChooseFiles = true;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = false;
                    dlg.AllowedFileTypes = new string[] { "tiff" };
                    result = dlg.RunModal();
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.AF01");

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    }.RunModal();
                    return;
                }

                if (result == (int)NSModalResponse.OK)
                {
                    NSUrl[] urls = dlg.Urls;

                    // An OK result with no urls is handled like a failure: the error alert shows
                    // and nothing is added.
                    if (urls.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AF02");

                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding file(s). Please try again.",
                            MessageText = "Error"
                        }.RunModal();
                        return;
                    }

                    foreach (NSUrl url in urls)
                    {
                        string strFileName = url.Path;

                        // A duplicate path is skipped without a message when several files were
                        // picked; only a one-file selection gets the Already Exists alert.
                        if (FindFileInInputList(strFileName) == true)
                        {
                            if (urls.Length == 1)
                            {
                                new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "Selected file(s) already exists. Please select some other file(s).",
                                    MessageText = "Already Exists"
                                }.RunModal();
                            }
                        }
                        else
                        {
                            // The path is recorded before the node is made, so a later pick of the
                            // same file is refused even if adding the node fails.
                            inputList.Add(strFileName);

                            // The full path is passed in both of the first two places.
                            // TreeOutlineViewClick later hands a file node's Name, and a folder
                            // node's FullName, to the listing worker as the path.
                            Node obj = new Node(strFileName, strFileName, "", 2, 1);

                            if (obj == null)
                            {
                                Log.WriteErrorLog("obj is Null in VC.AF03");
                            }
                            else
                            {
                                // Files always hang directly off the root, never inside an added
                                // folder node, even when the file lies inside that folder on disk.
                                obj.Parent = nodeTree;  // default is root node
                                obj.State = 1;
                                nodeTree.NodeList.Add(obj);
                            }

                            // The outline reloads once for each file added, so picking many files
                            // reloads it many times.
                            RefreshTree();
                        }
                    }
                }
                else if (result != (int)NSModalResponse.Cancel)
                {
                    // Reached for any result other than OK or Cancel.
                    Log.WriteErrorLog("result = 0 in VC.AF04");

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    }.RunModal();
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.AF05");
            }
        }

        /// <summary>
        /// Returns true when any entry equals fileName exactly, using string ==, which is ordinal
        /// and case-sensitive. An empty list gives false, and the whole list is walked even after a
        /// match.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            bool retVal;

            try
            {
                retVal = false;

                if (inputList.Count == 0)
                {
                    retVal = false;
                }

                inputList.ForEach(delegate (string item)
                {
                    if (fileName == item)
                        retVal = true;
                });

                return retVal;
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FFIIL01");
                return false;
            }
        }

        /// <summary>
        /// Removes the first entry equal to fileName and returns true, or returns false when
        /// nothing matches. A failure inside is logged and also returns false.
        /// </summary>
        public bool RemoveItemFromInputList(string fileName)
        {
            bool findFlag;

            try
            {
                bool retVal = false;

                findFlag = false;

                if (inputList.Count == 0)
                {
                    retVal = false;
                }

                inputList.ForEach(delegate (string item)
                {
                    if (fileName == item)
                        findFlag = true;
                });

                if (findFlag)
                {
                    // List.Remove deletes only the first match. Both add paths refuse duplicates,
                    // so that is the only entry for the path.
                    inputList.Remove(fileName);
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                return retVal;
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FFIIL01");
                return false;
            }
        }
        #endregion

        #region Adding folder
        /// <summary>
        /// Shows a folder panel and hands the chosen folders to FillDataForTree on a
        /// BackgroundWorker. A call made while AddFolderFlag is 1 returns at once, so only one
        /// folder add runs at a time.
        /// </summary>
        public void AddFolder(NSObject sender)
        {
            try
            {
                if (AddFolderFlag == 1)
                {
                    return;
                }

                AddFolderFlag = 1;

                //Display the OpenFolder Dialog 
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;

                try
                {
                    // Folders only, several at once.
                    dlg.CanChooseFiles = false;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = true;
                    result = dlg.RunModal();
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.AFOL01");

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding folder(s). Please try again.",
                        MessageText = "Error"
                    }.RunModal();

                    AddFolderFlag = 0;
                    return;
                }

                if (result == (int)NSModalResponse.OK)
                {
                    // The progress bar and the Loading text stay up until FillDataForTree queues
                    // HideProgressBar and ResetFooterStatus.
                    ShowProgressBar();
                    FooterLabelText.StringValue = "Loading";
                    // Stored in the field because FillDataForTree reads it on the worker. A second
                    // Add Folder can't overwrite it while AddFolderFlag is 1.
                    folderUrls = dlg.Urls;

                    if (folderUrls.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AFOL02");

                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding folder(s). Please try again.",
                            MessageText = "Error"
                        }.RunModal();

                        AddFolderFlag = 0;
                        HideProgressBar();
                        FooterLabelText.StringValue = " ";
                        return;
                    }

                    // The method returns here with AddFolderFlag still 1; the worker clears it
                    // when it finishes or fails.
                    var processChildData = new BackgroundWorker();
                    processChildData.DoWork += new DoWorkEventHandler(FillDataForTree);
                    processChildData.RunWorkerAsync();
                    return;
                }

                // Cancel falls through to the reset at the end; any other result shows the error
                // alert first.
                if (result != (int)NSModalResponse.Cancel)
                {
                    Log.WriteErrorLog("result = 0 in VC.AFOL04");

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    }.RunModal();

                    AddFolderFlag = 0;
                    return;
                }

                AddFolderFlag = 0;
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.AFOL05");

                // Any exception here also clears the guard, so Add Folder can be used again.
                AddFolderFlag = 0;
            }
        }

        /// <summary>
        /// FillDataForTree calls this through BeginInvokeOnMainThread, because AppKit alerts have
        /// to run on the main thread.
        /// </summary>
        public void AddFolderAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Selected folder(s) already exists. Please select some other folder(s).",
                    MessageText = "Already Exists"
                }.RunModal();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.AFOLA01");
            }
        }

        /// <summary>
        /// Worker body for Add Folder. For each chosen url it skips or stops on duplicates, records
        /// the path in inputList, builds a node with its whole subfolder tree through AddSubDir,
        /// then attaches that node to the root and queues an outline reload. Files inside the
        /// folders don't become nodes; they are listed only when a folder is clicked.
        /// </summary>
        public void FillDataForTree(object sender, DoWorkEventArgs e)
        {
            try
            {
                foreach (NSUrl url in folderUrls)
                {
                    string strFileName = url.Path;
                    string strFileName2 = strFileName;
                    bool bAlreadyAdded = FindFileInInputList(strFileName);

                    // The "already exists" alert appears only when a single folder was chosen.
                    // With several folders selected, one already added is skipped without an
                    // alert, as Add Files does.
                    if (bAlreadyAdded && folderUrls.Length == 1)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            AddFolderAlert();
                        });

                        // Returning here drops any later urls, but only a one-url selection can
                        // reach this branch.
                        AddFolderFlag = 0;

                        BeginInvokeOnMainThread(() =>
                        {
                            HideProgressBar();
                        });

                        BeginInvokeOnMainThread(() =>
                        {
                            ResetFooterStatus();
                        });

                        return;
                    }

                    if (bAlreadyAdded)
                    {
                        continue;
                    }

                    //To compute folder name & root name
                    string strFileNameSel = "";
                    // strFileNameSel becomes the last path segment after at most one trailing
                    // slash is dropped. For example, "/Volumes/Data/Scans/" loses its final slash,
                    // LastIndexOf then finds the slash before "Scans", and the segment is "Scans".
                    // "/Volumes/Data/Scans" gives the same result.
                    int startIndex = strFileName.Length;
                    int iIndex = strFileName.LastIndexOf("/", StringComparison.CurrentCulture);  // Searches backward
                    startIndex = strFileName.Length;

                    if (iIndex == startIndex - 1)  // Checking is it last character / for a 
                    {
                        strFileName = strFileName.Remove(iIndex, 1);  // Remove the last / character
                        iIndex = strFileName.LastIndexOf("/", StringComparison.CurrentCulture);
                    }

                    // A path with no slash at all leaves the segment empty.
                    if (iIndex != -1)  // If / found then get folder name otherwise folder name will be by default empty
                    {
                        strFileNameSel = strFileName.Substring(iIndex + 1);  // Get folder name
                        strFileName.Substring(0, iIndex);  // Get root folder path ; not using root variable
                    }

                    // The untrimmed path goes into inputList, so duplicate checks compare the text
                    // exactly as the panel returned it.
                    inputList.Add(strFileName2);

                    // The display name comes from DirectoryInfo, and the segment computed above
                    // goes in third place. AddSubDir builds each child's segment from this
                    // segment, not from the full path.
                    Node obj = new Node(new DirectoryInfo(strFileName2).Name, strFileName2, strFileNameSel, 1, 0);

                    if (obj == null)
                    {
                        Log.WriteErrorLog("obj is Null in VC.AFOL03");
                        AddFolderFlag = 0;

                        BeginInvokeOnMainThread(() =>
                        {
                            HideProgressBar();
                        });

                        FooterLabelText.StringValue = " ";
                        return;
                    }

                    obj.Parent = nodeTree;  // default is root node
                    obj.State = 1;
                    // Subfolders are filled in before this node joins nodeTree, so the reloads
                    // that AddSubDir queues in the meantime don't show this folder yet.
                    AddSubDir(strFileName2, obj, strFileNameSel);
                    nodeTree.NodeList.Add(obj);

                    // One reload per added folder, queued after its subtree is complete.
                    BeginInvokeOnMainThread(() =>
                    {
                        RefreshTree();
                    });
                }

                // The guard is released only once every chosen folder has been added.
                AddFolderFlag = 0;

                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FDFT01");
                AddFolderFlag = 0;

                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });
            }
        }

        /// <summary>
        /// Adds every subfolder of dir under nn, recursively and depth first. Each child's segment
        /// is the parent's segment plus "/" and the child's name: with root "Scans", a subfolder
        /// Batch gets "Scans/Batch", and its own subfolder Old gets "Scans/Batch/Old". Files are
        /// not read here.
        /// </summary>
        public void AddSubDir(string dir, Node nn, string root)
        {
            try
            {
                string[] dirs;

                // Each call lists one level and recursion covers the rest. A folder that can't be
                // read throws, the error is logged in that call, and the folder stays in the tree
                // as a node without children while its parent carries on.
                dirs = Directory.GetDirectories(dir, "*.*", SearchOption.TopDirectoryOnly);

                if (dirs.Length == 0)
                {
                    return;
                }

                foreach (string curdir in dirs)
                {
                    var dirInfo = new DirectoryInfo(curdir);
                    string root2 = root + "/" + dirInfo.Name;
                    Node obj = new Node(dirInfo.Name, curdir, root2, 1, 0);

                    if (obj == null)
                    {
                        Log.WriteErrorLog(" Memory allocation error in VC.ASD01 for " + curdir);
                        return;
                    }

                    obj.State = 1;
                    obj.Parent = nn;

                    // A reload is queued for every subfolder found, so a large tree queues many
                    // outline reloads.
                    BeginInvokeOnMainThread(() =>
                    {
                        RefreshTree();
                    });

                    // The child's own subtree is filled before the child is attached to nn, so
                    // each node's NodeList is complete by the time it appears in its parent.
                    AddSubDir(curdir, obj, root2);
                    nn.NodeList.Add(obj);
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.ASD02");
            }
        }

        #endregion

        #region Table Functions

        /// <summary>
        /// Attaches tableDataSourceObj with a new TableDelegate on every call, then reloads. The
        /// folder listing calls this after every row, so each row creates a fresh delegate.
        /// </summary>
        public void RefreshTable()  //To refresh the table 
        {
            try
            {
                RPaneTable.DataSource = tableDataSourceObj;
                RPaneTable.Delegate = new TableDelegate(tableDataSourceObj);
                RPaneTable.ReloadData();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RT01");
            }
        }

        /// <summary>
        /// Queued at the end of a folder listing. It scrolls to the last row and shows the row
        /// count of TableList as it stands when the call runs.
        /// </summary>
        public void ShowLastLineInTable()
        {
            try
            {
                RPaneTable.ScrollRowToVisible(tableDataSourceObj.TableList.Count - 1);
                FooterLabelText.StringValue = "Files: " + tableDataSourceObj.TableList.Count.ToString();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.SLLIT01");
            }
        }

        /// <summary>
        /// Shows iDisplayCount as read when this call runs. The folder worker raises the field
        /// before queueing the call, so the number can run ahead of the rows already shown.
        /// </summary>
        public void UpdateFileLoadingText()
        {
            try
            {
                FooterLabelText.StringValue = "Loading : " + iDisplayCount.ToString();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.UFUT01");
            }
        }

        /// <summary>
        /// Reads iTotExportedCount when it runs, while the export worker keeps raising it row by
        /// row.
        /// </summary>
        public void UpdateExportText()
        {
            try
            {
                FooterLabelText.StringValue = "Exporting data : " + iTotExportedCount.ToString();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.UET01");
            }
        }

        public void ResetExportText()
        {
            try
            {
                FooterLabelText.StringValue = "Export Complete";
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RET01");
            }
        }

        /// <summary>
        /// Clears the footer to a single space, the same text ResetFooterStatus sets.
        /// </summary>
        public void RestLoadingText()
        {
            try
            {
                FooterLabelText.StringValue = " ";
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RLT01");
            }
        }

        /// <summary>
        /// Worker body for a click on a file node: counts the file's pages and replaces the table
        /// with one row for that file. The path arrives in e.Argument, and sender is the
        /// BackgroundWorker that the queued table change compares with tableWorker.
        /// </summary>
        public void DisplayFileInTable(object sender, DoWorkEventArgs e)
        {
            try
            {
                string strFileName = (string)e.Argument;

                try
                {
                    // Even queueing the progress bar is wrapped in its own try, so a failure there
                    // doesn't stop the page count.
                    BeginInvokeOnMainThread(() =>
                    {
                        ShowProgressBar();
                    });
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFIT01");
                }

                var fileInfo = new FileInfo(strFileName);
                // Reading Length throws when the file no longer exists. The outer catch then stops
                // the progress bar, and the table keeps the empty state the click left it in.
                _ = fileInfo.Length / 1024;
                int iRes = 0;
                // "1" is the page text that remains if starting identify throws before any output
                // is read.
                string strCnt = "1";

                // The number parsed here picks the page-counting path below. On a Mac, characters 5
                // and 6 of the OS version string are read as an integer; elsewhere the version string
                // is not a Mac's, and Magick.NET counts the pages.
                var osVer = OperatingSystem.IsMacOS() ? Int32.Parse(Environment.OSVersion.ToString().Substring(5, 2)) : 18;

                // To support all versions of Mac
                string strSavingPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Desktop dir
                strSavingPath = strSavingPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;

                if (osVer < 18)
                {
                    // Older versions of Mac
                    ProcessStartInfo startInfo = new ProcessStartInfo()
                    {
                        CreateNoWindow = false,
                        UseShellExecute = false,
                        FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/identify",
                        WindowStyle = ProcessWindowStyle.Hidden,
                    };

                    // One fixed name is reused, so any earlier copy is deleted first; File.Copy
                    // without overwrite would otherwise throw on the existing file.
                    string strTstFile = strSavingPath + "/tmp.tiff";

                    if (File.Exists(strFileName))
                    {
                        if (File.Exists(strTstFile))
                        {
                            File.Delete(strTstFile);
                        }

                        File.Copy(strFileName, strTstFile);
                    }

                    // identify prints "%p " once per page, so the output is one space-separated
                    // token per page. Splitting on spaces leaves one empty trailing item, hence
                    // Length - 1. For example, "0 1 2 " splits into 4 items, giving 3 pages. The
                    // arguments go as a list, so a path with spaces stays one argument.
                    startInfo.ArgumentList.Add("-format");
                    startInfo.ArgumentList.Add("%p ");
                    startInfo.ArgumentList.Add(strTstFile);

                    // Standard output is redirected so the page tokens can be read back from the
                    // process.
                    startInfo.RedirectStandardOutput = true;

                    try
                    {
                        using (Process Proc1 = Process.Start(startInfo))
                        {
                            // The process has exited before the output is read. The format string
                            // contains no newline, so the first line holds every page token.
                            Proc1.WaitForExit();

                            strCnt = Proc1.StandardOutput.ReadLine();
                            string[] strArray1;

                            strArray1 = strCnt.Split(" ");
                            int iTot = 1;

                            if (strArray1 != null)
                            {
                                iTot = strArray1.Length - 1;
                            }
                            else
                            {
                                iTot = 1;
                            }

                            strCnt = iTot.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFIT02");
                    }

                    // The copy is removed whether or not counting worked; a failed delete is only
                    // logged.
                    try
                    {
                        File.Delete(strTstFile);
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFIT0201");
                    }
                }
                else
                {
                    // Newer versions of Mac
                    using (var imgColl = new MagickImageCollection())
                    {
                        // Read loads every frame of the TIFF as one image per page, so Count is
                        // the page count; the whole file is decoded. A file Magick.NET cannot read
                        // throws into the outer catch, so no row is added and the table stays
                        // empty.
                        imgColl.Read(strFileName);  // Read tiff file for getting pages
                        iRes = imgColl.Count;
                        strCnt = iRes.ToString();
                    }
                }

                // A single-file selection always replaces the table with exactly one row, numbered
                // "1". Size is the raw byte length, and the dates use the current culture's default
                // format, in the headers' order: modified, created, accessed. The export headers say
                // "Bytes" to match.
                Table row = new Table("1", fileInfo.Name, strCnt, fileInfo.Length.ToString(),
                    fileInfo.LastWriteTime.ToString(), fileInfo.CreationTime.ToString(), fileInfo.LastAccessTime.ToString(), fileInfo.FullName);

                // The table is changed on the main thread, and only by the listing last started.
                BeginInvokeOnMainThread(() =>
                {
                    if (sender == tableWorker)
                    {
                        tableDataSourceObj.TableList.Clear();
                        tableDataSourceObj.TableList.Add(row);
                    }
                });

                // Only the row change checks tableWorker. The footer text, the reload and the
                // progress-bar stop below run for any worker, including one that a newer click has
                // replaced.
                BeginInvokeOnMainThread(() =>
                {
                    ShowFooterStatus();
                });

                BeginInvokeOnMainThread(() =>
                {
                    RefreshTable();
                });

                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
            }
            catch (Exception ex)
            {
                // On failure only the progress bar is stopped; the footer keeps the Loading...
                // text the click set.
                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFIT03");
            }
        }

        /// <summary>
        /// Fixed at one file, matching the single row that DisplayFileInTable adds.
        /// </summary>
        public void ShowFooterStatus()
        {
            try
            {
                FooterLabelText.StringValue = "Files: 1";
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.SFS01");
            }
        }

        /// <summary>
        /// Clears the footer to a single space. It is used after folder adds, after exports and
        /// when the shown node is removed.
        /// </summary>
        public void ResetFooterStatus()
        {
            try
            {
                FooterLabelText.StringValue = " ";
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RFS01");
            }
        }

        /// <summary>
        /// Worker body for a click on a folder node. It lists the folder's TIFF files one at a
        /// time, counts each file's pages the same way as DisplayFileInTable and queues one
        /// numbered row per file.
        /// </summary>
        public void DisplayFolderFileInTable(object sender, DoWorkEventArgs e)
        {
            try
            {
                string fileNameFull = (string)e.Argument;

                try
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        ShowProgressBar();
                    });
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFFIT01");
                }

                // Only files directly in the folder whose names match *.tiff are listed, so files
                // in subfolders and names ending in .tif are left out. The enumeration is lazy, so
                // a folder that can't be read fails inside the loop and lands in the outer catch.
                IEnumerable<string> files = Directory.EnumerateFiles(fileNameFull, "*.tiff");

                // To support all versions of Mac
                string strSavingPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Desktop dir
                strSavingPath = strSavingPath + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;

                // TableList is changed only on the main thread, through queued calls, and only
                // while this worker is the listing last started; a reload is queued after each row.
                int iSlNo = 1;
                // Reset before the first queued footer update, so a new listing counts from 0.
                iDisplayCount = 0;

                BeginInvokeOnMainThread(() =>
                {
                    if (sender == tableWorker)
                    {
                        tableDataSourceObj.TableList.Clear();
                    }

                    UpdateFileLoadingText();
                });

                foreach (string fileName in files)
                {
                    var fileInfo = new FileInfo(fileName);
                    _ = fileInfo.Length / 1024;
                    int iRes = 0;
                    string strCnt = "1";

                    // The version is read again for every file, with the same rule as in
                    // DisplayFileInTable.
                    var osVer = OperatingSystem.IsMacOS() ? Int32.Parse(Environment.OSVersion.ToString().Substring(5, 2)) : 18;

                    if (osVer < 18)
                    {
                        // Older versions of Mac
                        ProcessStartInfo startInfo = new ProcessStartInfo()
                        {
                            CreateNoWindow = false,
                            UseShellExecute = false,
                            FileName = "/usr/local/Cellar/imagemagick/7.0.9-2/bin/identify",
                            WindowStyle = ProcessWindowStyle.Hidden,
                        };

                        // Same fixed temporary name and product folder as DisplayFileInTable, so
                        // the old copy is deleted first for the same reason.
                        string strTstFile = strSavingPath + "/tmp.tiff";

                        if (File.Exists(fileName))
                        {
                            if (File.Exists(strTstFile))
                            {
                                File.Delete(strTstFile);
                            }

                            File.Copy(fileName, strTstFile);
                        }

                        // Same arguments and page arithmetic as in DisplayFileInTable. For
                        // example, output "0 1 " splits into 3 items, which gives 2 pages.
                        startInfo.ArgumentList.Add("-format");
                        startInfo.ArgumentList.Add("%p ");
                        startInfo.ArgumentList.Add(strTstFile);

                        startInfo.RedirectStandardOutput = true;

                        try
                        {
                            using (Process Proc1 = Process.Start(startInfo))
                            {
                                Proc1.WaitForExit();

                                strCnt = Proc1.StandardOutput.ReadLine();
                                string[] strArray1;

                                strArray1 = strCnt.Split(" ");
                                int iTot = 1;

                                if (strArray1 != null)
                                {
                                    iTot = strArray1.Length - 1;
                                }
                                else
                                {
                                    iTot = 1;
                                }

                                strCnt = iTot.ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFFIT02");
                        }

                        // The copy is removed after each file, and a failed delete is only logged.
                        try
                        {
                            File.Delete(strTstFile);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFFIT0201");
                        }
                    }
                    else
                    {
                        // Newer versions of Mac
                        using (var imgColl1 = new MagickImageCollection())
                        {
                            // A file Magick.NET fails to read throws to the outer catch, which
                            // ends the whole listing. Rows queued before it stay, but
                            // ShowLastLineInTable is never queued, so the footer keeps its last
                            // Loading count.
                            imgColl1.Read(fileName);  // Read tiff file for getting pages
                            iRes = imgColl1.Count;
                            strCnt = iRes.ToString();
                        }
                    }

                    // Raised on the worker before the footer update is queued.
                    iDisplayCount++;

                    BeginInvokeOnMainThread(() =>
                    {
                        UpdateFileLoadingText();
                    });

                    // iSlNo numbers rows 1, 2, 3 in the order the enumeration returns files, which
                    // is not a sorted order. Pages is the strCnt text.
                    Table row = new Table(iSlNo.ToString(), fileInfo.Name, strCnt,fileInfo.Length.ToString(),
                    fileInfo.LastWriteTime.ToString(), fileInfo.CreationTime.ToString(), fileInfo.LastAccessTime.ToString(), fileInfo.FullName);

                    BeginInvokeOnMainThread(() =>
                    {
                        if (sender == tableWorker)
                        {
                            tableDataSourceObj.TableList.Add(row);
                        }

                        // RefreshTable runs after every row, whether or not the row was kept, so a
                        // replaced worker still triggers reloads.
                        RefreshTable();
                    });

                    iSlNo++;
                }

                // Queued after all rows, so the count it shows includes every row queued before
                // it.
                BeginInvokeOnMainThread(() =>
                {
                    ShowLastLineInTable();
                });

                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });
            }
            catch (Exception ex)
            {
                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.DFFIT03");
            }
        }

        #endregion

        #region Remove Items
        /// <summary>
        /// Removes every node marked State 2 from the tree after an optional confirmation. It calls
        /// DeleteNodes from the root until a pass removes nothing, then sets every node back to
        /// State 1 and reloads the outline.
        /// </summary>
        public void RemoveItem(NSObject sender)
        {
            try
            {
                bool bFlag = false;
                // bFlag becomes true if any node in the tree has State 2; the confirmation is
                // asked only in that case.
                CheckForDeleteNodeSelection(nodeTree, ref bFlag);

                if (bFlag)
                {
                    var alert1 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Are you sure, you want to remove the selected item(s) from tree control.",
                        MessageText = "Remove Confirmation"
                    };

                    alert1.AddButton("Yes");
                    alert1.AddButton("No");

                    // The second button is No. It returns before anything is removed, and the
                    // State 2 marks stay in place.
                    if (alert1.RunModal() == (int)NSAlertButtonReturn.Second)
                    {
                        return;
                    }
                }

                removeFlag = 0;
                deleteFlag = 1;

                // Passes repeat because a removal changes the very list a pass is walking; a fresh
                // pass from the root picks up the marks that remain.
                while (deleteFlag == 1)
                {
                    deleteFlag = 0;
                    DeleteNodes(nodeTree);
                }

                // removeFlag is still 0 only when no node had State 2, which is also the case in
                // which no confirmation was asked.
                if (removeFlag == 0)
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Please select onr or more items to remove.",
                        MessageText = "No Selection"
                    }.RunModal();
                }

                // Every node is set back to State 1, including a marked root, which DeleteNodes
                // never removes.
                ResetNodes(nodeTree);
                RefreshTree();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.TOVC01");
            }
        }

        /// <summary>
        /// Depth-first search for any State 2 node. It stops descending at a marked node, since
        /// that node's children can't change the answer.
        /// </summary>
        public void CheckForDeleteNodeSelection(Node node, ref bool bFlag)
        {
            try
            {
                if (node.State == 2)
                {
                    bFlag = true;
                    return;
                }

                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        CheckForDeleteNodeSelection(childNode, ref bFlag);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.CFDNS01");
            }
        }

        /// <summary>
        /// One removal pass over the subtree at node. A marked node other than the root is looked
        /// up in its parent's list, and the first marked sibling with the same Name is removed at
        /// its index. Its path leaves inputList, deleteFlag is set and the tree reloads. Children
        /// are visited afterwards, including those of a node just removed.
        /// </summary>
        public void DeleteNodes(Node node)
        {
            try
            {
                if (node.State == 2)
                {
                    removeFlag = removeFlag + 1;

                    // The root, whose FullName is DesktopRoot, is counted but never removed.
                    if ((node.State == 2) && (node.FullName != "DesktopRoot"))
                    {
                        // nodeIndex counts every sibling visited, marked or not, so it equals the
                        // match's position when the loop breaks.
                        int nodeIndex = 0;

                        if (removeList.Count > 0)
                        {
                            removeList.Clear();
                        }

                        foreach (Node childNode in node.Parent.NodeList)
                        {
                            if (childNode.State == 2)
                            {
                                removeFlag = removeFlag + 1;

                                // Siblings are matched by Name. Normally this finds node itself,
                                // but an earlier marked sibling with the same Name would be the
                                // one removed.
                                if ((childNode.State == 2) && (node.Name == childNode.Name))
                                {
                                    // Removing the node whose contents are on screen empties the
                                    // table and the footer. Clearing tableWorker makes any listing
                                    // still running for that node drop its rows.
                                    if (node.FullName == curSelectedRowName)
                                    {
                                        tableWorker = null;
                                        tableDataSourceObj.TableList.Clear();
                                        RPaneTable.ReloadData();
                                        ResetFooterStatus();
                                    }

                                    // Only the removed node's own path leaves inputList; its
                                    // subfolders' paths were never entered.
                                    RemoveItemFromInputList(node.FullName);
                                    node.Parent.NodeList.RemoveAt(nodeIndex);
                                    deleteFlag = 1;
                                    RefreshTree();
                                    // break stops the sibling scan right after RemoveAt changed
                                    // the list.
                                    break;
                                }
                            }

                            nodeIndex = nodeIndex + 1;
                        }
                    }
                }

                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        DeleteNodes(childNode);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.DN01");
            }
        }

        /// <summary>
        /// Sets State 1 on node and, recursively, on every node below it.
        /// </summary>
        public void ResetNodes(Node node)
        {
            try
            {
                node.State = 1;

                if (node.HasChildren)
                {
                    foreach (Node childNode in node.NodeList)
                    {
                        ResetNodes(childNode);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RN01");
            }
        }

        #endregion

        public void ShowStatus(string text)
        {
            StatusText.StringValue = text;
        }

        /// <summary>
        /// The text argument is ignored; the status field is always emptied.
        /// </summary>
        public void HideStatus(string text)
        {
            StatusText.StringValue = "";
        }

        /// <summary>
        /// With IsDisplayedWhenStopped false, the indicator is visible only while it animates, so
        /// HideProgressBar only has to stop it.
        /// </summary>
        public void ShowProgressBar()
        {
            try
            {
                MainProgressBar.IsDisplayedWhenStopped = false;
                MainProgressBar.StartAnimation(this);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.SPB01");
            }
        }

        public void HideProgressBar()
        {
            try
            {
                MainProgressBar.StopAnimation(this);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.HPB01");
            }
        }

        /// <summary>
        /// Rereads the product type from the config file and sets the window title from it, as
        /// ViewWillAppear does. It relies on CONFIGFILEPATH, which ViewWillAppear sets.
        /// </summary>
        public void PostActivation()
        {
            strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");

            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.PA01");
                }
            }
            else
            {
                try
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.PA02");
                }
            }
        }   //to set app title

        /// <summary>
        /// Writes through View.Window. If the view is not in a window this throws, and the error is
        /// only logged.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.Title = strTitle;
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.SetWindowTitle func");
            }
        }

        /// <summary>
        /// Returns the text after the key on the first decrypted line that contains strDataToRead,
        /// or "" when no line does. It returns "1" when the file is missing, or when reading fails
        /// after an alert. Each line of the file is decrypted on its own with Security.Decrypt.
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string strReturnVal = "";

            try
            {
                string strLocalFileName;
                // The file sits in the product folder under the home folder, at the path
                // ViewWillAppear built.
                strLocalFileName = CONFIGFILEPATH + "/" + strFileName;

                if (File.Exists(strLocalFileName))
                {
                    using (var streamReader = new StreamReader(new FileStream(strLocalFileName, FileMode.Open, FileAccess.Read)))
                    {
                        string strLines;

                        while ((strLines = streamReader.ReadLine()) != null)
                        {
                            string strDecString;
                            strDecString = Security.Decrypt(strLines, Constants.ENC_DEC_KEY);

                            if (strDecString.Contains(strDataToRead))
                            {
                                // Substring drops as many leading characters as the key has, which
                                // leaves the value when the line starts with the key. For example,
                                // a decrypted line "PType:2" with key "PType:" gives "2".
                                strReturnVal = strDecString.Substring(strDataToRead.Length);
                                // Only the first matching line counts; later lines with the same
                                // key are ignored.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    return "1";
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in RConfig");

                // A read or decrypt failure shows a modal alert, so this method is meant for the
                // main thread.
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "ErrorCode008: Error in reading product config file. ",
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                }.RunModal();

                // Falling back to "1" means a failed read counts as the demo product for both the
                // title and the export checks.
                strReturnVal = "1";
            }

            return strReturnVal;
        }

        #region Export Functions

        /// <summary>
        /// Pre-export checks for the "From SaveDlg Prep" notification. Each failed check sets
        /// Constants.iContinueFlag to 1 and shows an alert; checks that pass leave the flag as it
        /// was, since nothing here resets it.
        /// </summary>
        public void FromSaveDlgPrep(NSNotification notification)
        {
            try
            {
                // An empty table ends the method after its alert, so the demo check below runs
                // only when there are rows.
                if (tableDataSourceObj.TableList.Count <= 0)
                {
                    Constants.iContinueFlag = 1;

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Select File/Folder (s) from left panel and then try to export the details.",
                        MessageText = "Details Missing"
                    }.RunModal();

                    return;
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FSDP01");
            }

            try
            {
                // Only product type "1" triggers the demo alert, and a missing config file also
                // produces "1".
                if (strProductType == "1")
                {
                    Constants.iContinueFlag = 1;

                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Exort option is not available in demo version. Please buy licensed version to export data",
                        MessageText = "Demo Version"
                    }.RunModal();
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FSDP02");
            }
        }

        /// <summary>
        /// Creates this export's folder, hides the close button and starts bkThreadSavingTiffReport
        /// on a BackgroundWorker. Each step has its own try, so the worker starts even if the
        /// folder could not be made.
        /// </summary>
        public void FromSaveDlg(NSNotification notification)
        {
            try
            {
                var dt = DateTime.Now;
                // Index 15 of the current culture's DateTime patterns names the folder, so the
                // name depends on the user's culture. Exports whose formatted times are equal
                // share one folder, and the report file in it is overwritten.
                string strDateTime = dt.GetDateTimeFormats()[15];
                strDestPath = Constants.savingDestPath + "/" + strDateTime;
                Directory.CreateDirectory(strDestPath);
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FSD01");
            }

            try
            {
                // The close button stays hidden while the export runs; both completion methods
                // show it again.
                HideXButton();
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.FSD02");
            }

            var exportWorker = new BackgroundWorker();
            exportWorker.DoWork += new DoWorkEventHandler(bkThreadSavingTiffReport);
            exportWorker.RunWorkerAsync();
        }

        //#################################################################################
        void bkThreadSavingTiffReport(object sender, DoWorkEventArgs eArgs)
        {
            // Export worker. It writes a log header, builds the report from
            // tableDataSourceObj.TableList in the format named by Constants.strExtType, writes it
            // into strDestPath, logs the outcome and queues a completion dialog. ret becomes 1
            // when a write fails, which changes only the log line.
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread01");
            }

            try
            {
                Log.WriteLog("Saving Type : Tiff Page Counter Report");
                Log.WriteLog("\n");
                Log.WriteLog("Report Format : " + Constants.strExtType);
                Log.WriteLog("\n");

                // ret stays 0 unless a write fails. A strExtType that matches none of the blocks
                // below writes no file and still leaves ret at 0.
                int ret = 0;
                // Reset for each export, so the footer counts only this run's rows.
                iTotExportedCount = 0;

                BeginInvokeOnMainThread(() =>
                {
                    ShowProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportText();
                });

                // Each format has its own block, and the names differ, so at most one block runs.
                // Every format except CSV builds the same HTML table first.
                if (Constants.strExtType == "HTML")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        // The report file name is fixed, so a second export into the same dated
                        // folder overwrites it.
                        string strSavingPath = strDestPath + "/TalsaTix.html";

                        // The three strings make up the style block, the heading and the header
                        // row. The header order matches the order of the Table constructor
                        // arguments used by both listing workers.
                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        // TableList is read here on the worker thread, as it stands when the
                        // export starts.
                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            // UTF8.GetBytes adds no byte-order mark. The whole HTML is written in
                            // one call, which replaces any file of that name.
                            File.WriteAllBytes(strSavingPath, Encoding.UTF8.GetBytes(strRow));
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread04");
                            ret = 1;
                        }

                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread05");
                        ret = 1;
                    }
                }

                // This block and the DOCX, PDF, TXT, PNG, JPEG, GIF and RTF blocks hand the same
                // HTML to Aspose.Words, which loads it from a stream and saves it in the
                // SaveFormat the block names.
                if (Constants.strExtType == "DOC")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.doc";

                        // This header differs from the other blocks' only in its table font style.
                        strRow = "<html><head><style> table {font - family: arial, font-size:10px, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";
                            
                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            // The StreamWriter has flushed its bytes into the MemoryStream, which
                            // leaves the stream position at the end. The stream is rewound, since
                            // Aspose.Words reads the HTML from the current position.
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            // Aspose.Words loads the HTML from the rewound stream, and Save
                            // converts it to the Word binary format in the .doc file.
                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Doc);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread06");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread07");
                        ret = 1;
                    }
                }

                // Same as the DOC block, but saved as SaveFormat.Docx into a .docx file.
                if (Constants.strExtType == "DOCX")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.docx";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            // Same stream steps as the DOC block: write, flush, rewind, then load.
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Docx);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread08");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread09");
                        ret = 1;
                    }
                }

                // Same HTML, saved by Aspose.Words with SaveFormat.Pdf into a .pdf file.
                if (Constants.strExtType == "PDF")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.pdf";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Pdf);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread10");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread11");
                        ret = 1;
                    }
                }

                // SaveFormat.Text writes the document's text, so the file holds the cell contents
                // rather than the HTML markup built here.
                if (Constants.strExtType == "TXT")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.txt";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Text);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread12");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread13");
                        ret = 1;
                    }
                }

                // The image blocks render the loaded document as a picture through Aspose.Words;
                // this one uses SaveFormat.Png.
                if (Constants.strExtType == "PNG")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.png";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Png);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread14");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread15");
                        ret = 1;
                    }
                }

                // Same as the PNG block, with SaveFormat.Jpeg and a .jpeg name.
                if (Constants.strExtType == "JPEG")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.jpeg";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Jpeg);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread16");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread17");
                        ret = 1;
                    }
                }

                // Same as the PNG block, with SaveFormat.Gif and a .gif name.
                if (Constants.strExtType == "GIF")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.gif";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Gif);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread18");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread19");
                        ret = 1;
                    }
                }

                // The only format written without Aspose.Words: a header line, then one quoted
                // line per row.
                if (Constants.strExtType == "CSV")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.csv";

                        string strHeaders = "\"No\",\"File Name\",\"Pages\",\"File Size (Bytes)\",\"Modified Date\",\"Created Date\",\"Accessed Date\",\"File Path\"";

                        // WriteAllText with Encoding.UTF8 starts the file with a byte-order mark
                        // and replaces any existing file; the rows are appended after it.
                        File.WriteAllText(strSavingPath, strHeaders, Encoding.UTF8);

                        char qu = '"';
                        char co = ',';
                        string row = "";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            row = string.Empty;

                            // Every field is wrapped in double quotes, and a quote inside a file
                            // name or path is doubled.
                            row += qu.ToString() + itm.FirstColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.SecondColumn.Replace("\"", "\"\"") + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.ThirdColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.ForthColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.FifthColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.SixthColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.SeventhColumn + qu.ToString() + co.ToString();
                            row += qu.ToString() + itm.EightColumn.Replace("\"", "\"\"") + qu.ToString();

                            // Each row is preceded by CRLF, so the file has no line break after
                            // its last row. For rows A and B the file reads: header, CRLF, A,
                            // CRLF, B.
                            File.AppendAllText(strSavingPath, "\r\n");
                            // Each AppendAllText call opens and closes the file again, writing
                            // UTF-8 without a second byte-order mark.
                            File.AppendAllText(strSavingPath, row);
                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread20");
                        ret = 1;
                    }
                }

                // Same HTML, saved by Aspose.Words with SaveFormat.Rtf into a .rtf file.
                if (Constants.strExtType == "RTF")
                {
                    try
                    {
                        string strRow = string.Empty;
                        string strMessageBody = string.Empty;
                        string strSavingPath = strDestPath + "/TalsaTix.rtf";

                        strRow = "<html><head><style> table {font - family: arial, sans - serif; border - collapse: collapse;  width: 100 %; }  td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; }";
                        strRow += "td, th { border: 1px solid #dddddd; text-align: left; padding: 8px; } tr:nth-child(even) { background-color: #dddddd; } </style> </head> <body> ";
                        strRow += "<h2>Tiff Report</h2> <table> <tr> <th>No</th> <th>File Name</th> <th>Pages</th> <th>File Size (Bytes)</th> <th>Modified Date</th>  <th>Created Date</th>  <th>Accessed Date</th>  <th>File Path</th> </tr>";

                        foreach (Table itm in tableDataSourceObj.TableList)
                        {
                            strRow += "<tr> <td>";
                            strRow += itm.FirstColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SecondColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ThirdColumn;
                            strRow += "</td> <td>";
                            strRow += itm.ForthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.FifthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SixthColumn;
                            strRow += "</td> <td>";
                            strRow += itm.SeventhColumn;
                            strRow += "</td> <td>";
                            strRow += itm.EightColumn;
                            strRow += "</td> </tr>";

                            iTotExportedCount++;

                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportText();
                            });
                        }

                        strRow += "</table> </body> </html>";

                        try
                        {
                            MemoryStream stream = new MemoryStream();
                            StreamWriter writer = new StreamWriter(stream);
                            writer.Write(strRow);
                            writer.Flush();
                            stream.Position = 0;

                            Document doc = new Document(stream);
                            doc.Save(strSavingPath, SaveFormat.Rtf);
                        }
                        catch (Exception ex)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread21");
                            ret = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread22");
                        ret = 1;
                    }
                }

                // The progress bar and the footer are reset whatever ret is.
                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });

                // The source logged is the last clicked node, and the destination is the Desktop
                // base rather than the dated folder.
                Log.WriteLog("Source Path :" + curSelectedRowName);
                Log.WriteLog("\n");
                Log.WriteLog("Destination Path :" + Constants.savingDestPath);
                Log.WriteLog("\n");

                // Product type "1" takes precedence: the demo line is logged even though the
                // report was written above.
                if (strProductType == "1")
                {
                    Log.WriteLog("Report can not be exported in demo version.");
                }
                else if (ret == 1)
                {
                    Log.WriteLog("Report exportation failed.");
                }
                else
                {
                    Log.WriteLog("Report was exported successfully.");
                }

                Log.WriteLog("\n");
                Log.WriteLog("----------------------------------------------");

                // OnExportComplete is queued whatever ret is. Only an exception that reaches the
                // outer catch leads to OnExportCompleteInCaseOfError.
                BeginInvokeOnMainThread(() =>
                {
                    OnExportComplete();
                });
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread78");

                BeginInvokeOnMainThread(() =>
                {
                    HideProgressBar();
                });

                BeginInvokeOnMainThread(() =>
                {
                    ResetFooterStatus();
                });

                BeginInvokeOnMainThread(() =>
                {
                    OnExportCompleteInCaseOfError();
                });
            }
        }

        /// <summary>
        /// Runs on the main thread after an export. It shows the close button again, offers to open
        /// the log, then opens the dated export folder through the shell.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();

                var alert1 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Tiff file processing is completed successfully. Please check destination folder " + Constants.savingDestPath,
                    Icon = NSImage.ImageNamed(NSImageName.Everyone),
                    MessageText = "Report Complete"
                };

                alert1.AddButton("Ok");
                alert1.AddButton("Cancel");

                // Ok, the first button, opens SavingLog.txt from the product folder, and Cancel
                // skips it. Either way the export folder is opened next.
                if (alert1.RunModal() == (int)NSAlertButtonReturn.First)
                {
                    string logFileName;
                    logFileName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Desktop dir
                    logFileName = logFileName + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";

                    try
                    {
                        // With UseShellExecute, the path goes to the system's default handler, so
                        // the text file opens in its default app.
                        System.Diagnostics.Process.Start(new ProcessStartInfo(logFileName) { UseShellExecute = true });

                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in OEC01");
                    }
                }

                try
                {
                     // strDestPath is the dated folder from FromSaveDlg, so this shows where the
                     // report was written.
                     System.Diagnostics.Process.Start(new ProcessStartInfo(strDestPath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in OEC02");
                }

            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in OEC03");
            }
        }

        /// <summary>
        /// Error counterpart of OnExportComplete. It shows the Aborted text and handles the buttons
        /// the same way, opening the log and the folder as there.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();

                var alert1 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Tiff file processing is not complete due to some error. Please check destination folder " + Constants.savingDestPath,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted"
                };

                alert1.AddButton("Ok");
                alert1.AddButton("Cancel");

                if (alert1.RunModal() == (int)NSAlertButtonReturn.First)
                {
                    string logFileName;
                    logFileName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);  // Desktop dir
                    logFileName = logFileName + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";

                    try
                    {
                        System.Diagnostics.Process.Start(new ProcessStartInfo(logFileName) { UseShellExecute = true });

                    }
                    catch (Exception ex)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strErrorMessage + " in OECICOE01");
                    }
                }

                try
                {
                    System.Diagnostics.Process.Start(new ProcessStartInfo(strDestPath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    string strErrorMessage = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorMessage + " in OECICOE02");
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in OECICOE03");
            }
        }

        /// <summary>
        /// Hides the window's standard close button. This throws when the view is not in a window,
        /// and FromSaveDlg logs that.
        /// </summary>
        public void HideXButton()
        {
            NSButton closeButton = View.Window.StandardWindowButton(NSWindowButton.CloseButton);
            closeButton.Hidden = true;
        }

        /// <summary>
        /// Shows the close button again; both completion methods call this first.
        /// </summary>
        public void ShowXButton()
        {
            NSButton closeButton = View.Window.StandardWindowButton(NSWindowButton.CloseButton);
            closeButton.Hidden = false;
        }

        #endregion

        #region Outlets

        [Outlet]
        NSTableColumn Col1 { get; set; }

        [Outlet]
        NSTableColumn Col2 { get; set; }

        [Outlet]
        NSTableColumn Col3 { get; set; }

        [Outlet]
        NSTableColumn Col4 { get; set; }

        [Outlet]
        NSTableColumn Col5 { get; set; }

        [Outlet]
        NSTableColumn Col6 { get; set; }

        [Outlet]
        NSTableColumn Col7 { get; set; }

        [Outlet]
        NSTableColumn Col8 { get; set; }

        [Outlet]
        NSTabView DownPaneTab { get; set; }

        /// <summary>
        /// Footer text that shows Loading counts, file counts and export progress.
        /// </summary>
        [Outlet]
        NSTextField FooterLabelText { get; set; }

        [Outlet]
        NSView LeftPane { get; set; }

        [Outlet]
        NSScrollView LeftPaneTree { get; set; }

        [Outlet]
        NSScrollView MailBodyLabel { get; set; }

        [Outlet]
        NSTextView MailBodyTextView { get; set; }

        [Outlet]
        NSBox MainBox { get; set; }

        /// <summary>
        /// The spinner that ShowProgressBar starts and HideProgressBar stops.
        /// </summary>
        [Outlet]
        NSProgressIndicator MainProgressBar { get; set; }

        [Outlet]
        NSProgressIndicator ProgressBar { get; set; }

        [Outlet]
        NSTextField ProgressStatusText { get; set; }

        [Outlet]
        NSView RightPane { get; set; }

        /// <summary>
        /// The right-hand table that RefreshTable attaches to tableDataSourceObj.
        /// </summary>
        [Outlet]
        NSTableView RPaneTable { get; set; }

        [Outlet]
        NSSplitView SplitView { get; set; }

        /// <summary>
        /// Text field written by ShowStatus and HideStatus.
        /// </summary>
        [Outlet]
        NSTextField StatusText { get; set; }

        [Outlet]
        NSTabViewItem Tab1 { get; set; }

        [Outlet]
        NSTabViewItem Tab11 { get; set; }

        [Outlet]
        NSTextField Tab1Att { get; set; }

        [Outlet]
        NSTextField Tab1Bcc { get; set; }

        [Outlet]
        NSBox Tab1Body { get; set; }

        [Outlet]
        NSTextField Tab1BodyLabel { get; set; }

        [Outlet]
        NSTextField Tab1Cc { get; set; }

        [Outlet]
        NSTextField Tab1Date { get; set; }

        [Outlet]
        NSTextField Tab1From { get; set; }

        [Outlet]
        NSTextField Tab1Sub { get; set; }

        [Outlet]
        NSTextField Tab1To { get; set; }

        [Outlet]
        NSTabViewItem Tab2 { get; set; }

        [Outlet]
        NSTabViewItem Tab22 { get; set; }

        [Outlet]
        NSButton Tab22StopButton { get; set; }

        [Outlet]
        NSTableView Tab22Table { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn1 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn2 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn3 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn4 { get; set; }

        [Outlet]
        NSTabViewItem Tab3 { get; set; }

        [Outlet]
        NSTabViewItem Tab4 { get; set; }

        [Outlet]
        NSTabView TabView { get; set; }

        [Outlet]
        NSTableColumn TreeColumn1 { get; set; }

        /// <summary>
        /// Outline that shows nodeTree; TreeOutlineViewClick reads its ClickedRow.
        /// </summary>
        [Outlet]
        NSOutlineView TreeOutlineView { get; set; }

        [Outlet]
        NSProgressIndicator WaitCursor { get; set; }

        #endregion

        /// <summary>
        /// Action for the Tab22 stop button. Ok, the first button, sets bStopFlag; Cancel leaves it
        /// as it was.
        /// </summary>
        [Action("Tab22StopClick:")]
        void Tab22StopClick(NSObject sender)
        {
            try
            {
                var alert1 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Are you sure, you want to stop ?",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Abort"
                };

                alert1.AddButton("Ok");
                alert1.AddButton("Cancel");

                if (alert1.RunModal() == (int)NSAlertButtonReturn.First)
                {
                    bStopFlag = true;
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.T22SC01");
            }
        }

        /// <summary>
        /// Action for clicks in the outline. It clears the table, remembers the clicked node,
        /// starts a listing worker for it and records that worker in tableWorker.
        /// </summary>
        [Action("TreeOutlineViewClick:")]
        void TreeOutlineViewClick(NSObject sender)
        {
            try
            {
                // ClickedRow is -1 when the click hits no row. Row 0 is handled the same way, so
                // it never starts a listing.
                nint r = TreeOutlineView.ClickedRow;

                if (r <= 0)
                {
                    FooterLabelText.StringValue = "Files: 0";
                    // With tableWorker cleared, rows still queued by a running listing fail their
                    // check and are dropped.
                    tableWorker = null;
                    tableDataSourceObj.TableList.Clear();
                    RPaneTable.ReloadData();
                    return;
                }

                curSelectedRow = (int)r;

                FooterLabelText.StringValue = "Loading...";
                // The table is emptied at once, so the old rows vanish before the worker's own
                // clear arrives.
                tableDataSourceObj.TableList.Clear();  // To clear data of RPaneTable
                RPaneTable.ReloadData();

                // curSelectedRowName holds the FullName of the clicked node. DeleteNodes compares
                // it with the removed node's FullName, and the export log prints it as the source path.
                Node selectedNode = (Node)TreeOutlineView.ItemAtRow(r);
                curSelectedRowName = selectedNode.FullName;

                // itemFlag 2 runs the single-file listing with the node's Name as the path, and
                // itemFlag 1 runs the folder listing with FullName. Any other value starts
                // nothing, and tableWorker keeps pointing at the previous listing.
                if (selectedNode.itemFlag == 2)
                {
                    var processChildData = new BackgroundWorker();
                    processChildData.DoWork += new DoWorkEventHandler(DisplayFileInTable);
                    // tableWorker is replaced before the worker starts, and from then on only this
                    // worker's rows are accepted.
                    tableWorker = processChildData;
                    processChildData.RunWorkerAsync(selectedNode.Name);
                }
                else if (selectedNode.itemFlag == 1)
                {
                    var processChildData = new BackgroundWorker();
                    processChildData.DoWork += new DoWorkEventHandler(DisplayFolderFileInTable);
                    tableWorker = processChildData;
                    processChildData.RunWorkerAsync(selectedNode.FullName);
                }
            }
            catch (Exception ex)
            {
                string strErrorMessage = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.TOVC01");
            }
        }

        /// <summary>
        /// Disposes the managed wrapper of every outlet that is set and clears the property, so
        /// later code sees null rather than a disposed object.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (Col1 != null)
            {
                Col1.Dispose();
                Col1 = null;
            }

            if (Col2 != null)
            {
                Col2.Dispose();
                Col2 = null;
            }

            if (Col3 != null)
            {
                Col3.Dispose();
                Col3 = null;
            }

            if (Col4 != null)
            {
                Col4.Dispose();
                Col4 = null;
            }

            if (Col5 != null)
            {
                Col5.Dispose();
                Col5 = null;
            }

            if (Col6 != null)
            {
                Col6.Dispose();
                Col6 = null;
            }

            if (Col7 != null)
            {
                Col7.Dispose();
                Col7 = null;
            }

            if (Col8 != null)
            {
                Col8.Dispose();
                Col8 = null;
            }

            if (DownPaneTab != null)
            {
                DownPaneTab.Dispose();
                DownPaneTab = null;
            }

            if (FooterLabelText != null)
            {
                FooterLabelText.Dispose();
                FooterLabelText = null;
            }

            if (LeftPane != null)
            {
                LeftPane.Dispose();
                LeftPane = null;
            }

            if (LeftPaneTree != null)
            {
                LeftPaneTree.Dispose();
                LeftPaneTree = null;
            }

            if (MailBodyLabel != null)
            {
                MailBodyLabel.Dispose();
                MailBodyLabel = null;
            }

            if (MailBodyTextView != null)
            {
                MailBodyTextView.Dispose();
                MailBodyTextView = null;
            }

            if (MainBox != null)
            {
                MainBox.Dispose();
                MainBox = null;
            }

            if (ProgressBar != null)
            {
                ProgressBar.Dispose();
                ProgressBar = null;
            }

            if (ProgressStatusText != null)
            {
                ProgressStatusText.Dispose();
                ProgressStatusText = null;
            }

            if (RightPane != null)
            {
                RightPane.Dispose();
                RightPane = null;
            }

            if (RPaneTable != null)
            {
                RPaneTable.Dispose();
                RPaneTable = null;
            }

            if (SplitView != null)
            {
                SplitView.Dispose();
                SplitView = null;
            }

            if (StatusText != null)
            {
                StatusText.Dispose();
                StatusText = null;
            }

            if (Tab1 != null)
            {
                Tab1.Dispose();
                Tab1 = null;
            }

            if (Tab11 != null)
            {
                Tab11.Dispose();
                Tab11 = null;
            }

            if (Tab1Att != null)
            {
                Tab1Att.Dispose();
                Tab1Att = null;
            }

            if (Tab1Bcc != null)
            {
                Tab1Bcc.Dispose();
                Tab1Bcc = null;
            }

            if (Tab1Body != null)
            {
                Tab1Body.Dispose();
                Tab1Body = null;
            }

            if (Tab1BodyLabel != null)
            {
                Tab1BodyLabel.Dispose();
                Tab1BodyLabel = null;
            }

            if (Tab1Cc != null)
            {
                Tab1Cc.Dispose();
                Tab1Cc = null;
            }

            if (Tab1Date != null)
            {
                Tab1Date.Dispose();
                Tab1Date = null;
            }

            if (Tab1From != null)
            {
                Tab1From.Dispose();
                Tab1From = null;
            }

            if (Tab1Sub != null)
            {
                Tab1Sub.Dispose();
                Tab1Sub = null;
            }

            if (Tab1To != null)
            {
                Tab1To.Dispose();
                Tab1To = null;
            }

            if (Tab2 != null)
            {
                Tab2.Dispose();
                Tab2 = null;
            }

            if (Tab22 != null)
            {
                Tab22.Dispose();
                Tab22 = null;
            }

            if (Tab22StopButton != null)
            {
                Tab22StopButton.Dispose();
                Tab22StopButton = null;
            }

            if (Tab22Table != null)
            {
                Tab22Table.Dispose();
                Tab22Table = null;
            }

            if (Tab22TableColumn1 != null)
            {
                Tab22TableColumn1.Dispose();
                Tab22TableColumn1 = null;
            }

            if (Tab22TableColumn2 != null)
            {
                Tab22TableColumn2.Dispose();
                Tab22TableColumn2 = null;
            }

            if (Tab22TableColumn3 != null)
            {
                Tab22TableColumn3.Dispose();
                Tab22TableColumn3 = null;
            }

            if (Tab22TableColumn4 != null)
            {
                Tab22TableColumn4.Dispose();
                Tab22TableColumn4 = null;
            }

            if (Tab3 != null)
            {
                Tab3.Dispose();
                Tab3 = null;
            }

            if (Tab4 != null)
            {
                Tab4.Dispose();
                Tab4 = null;
            }

            if (TabView != null)
            {
                TabView.Dispose();
                TabView = null;
            }

            if (TreeColumn1 != null)
            {
                TreeColumn1.Dispose();
                TreeColumn1 = null;
            }

            if (TreeOutlineView != null)
            {
                TreeOutlineView.Dispose();
                TreeOutlineView = null;
            }

            if (WaitCursor != null)
            {
                WaitCursor.Dispose();
                WaitCursor = null;
            }

            // MainProgressBar is released last. After that, ShowProgressBar and HideProgressBar
            // throw and only log the error.
            if (MainProgressBar != null)
            {
                MainProgressBar.Dispose();
                MainProgressBar = null;
            }
        }
    }
}
