// Stand-in for Xamarin.Mac's AppKit binding (macOS only, served by no registry): the types and members that src/
// calls. What a Mac shows on screen or asks with the mouse, ConsoleHost (Host.cs) prints and reads instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
    public enum NSModalResponse
    {
        Cancel = 0,
        OK = 1
    }

    public enum NSAlertButtonReturn
    {
        First = 1000,
        Second = 1001
    }

    public enum NSAlertStyle
    {
        Warning = 0,
        Informational = 1
    }

    public enum NSImageName
    {
        Caution,
        Everyone
    }

    public enum NSWindowButton
    {
        CloseButton = 0
    }

    public enum NSCellStateValue
    {
        Off = 0,
        On = 1
    }

    public enum NSButtonType
    {
        MomentaryPushIn = 7,
        Switch = 3
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Gives a new blank image whatever the name, unlike AppKit, which returns the named system
        /// image.
        /// </summary>
        public static NSImage ImageNamed(NSImageName name)
        {
            return new NSImage();
        }
    }

    public class NSView : NSObject
    {
        // The outlet name that the storyboard gives this view; the host prints and finds views by it.
        internal string HostName;

        public NSWindow Window { get; internal set; }

        public bool Hidden { get; set; }
    }

    public class NSControl : NSView
    {
        internal string ActionSelector;
        internal NSObject ActionTarget;
    }

    public class NSTextField : NSControl
    {
        string stringValue = "";
        internal bool Changed;

        public string StringValue
        {
            get
            {
                return stringValue;
            }
            set
            {
                Changed |= stringValue != value;
                stringValue = value;
            }
        }
    }

    public class NSButton : NSControl
    {
        NSButtonType buttonType = NSButtonType.MomentaryPushIn;

        public string Title { get; set; } = "";

        public NSCellStateValue State { get; set; }

        public event EventHandler Activated;

        public void SetButtonType(NSButtonType type)
        {
            buttonType = type;
        }

        // A mouse click: a checkbox flips its state, then the button tells its handlers and its action.
        internal virtual void Click()
        {
            if (buttonType == NSButtonType.Switch)
            {
                State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            }

            Activated?.Invoke(this, EventArgs.Empty);
            ConsoleHost.SendAction(this);
        }
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<string> Items = new List<string>();

        public string TitleOfSelectedItem { get; internal set; }
    }

    public class NSProgressIndicator : NSView
    {
        public bool IsDisplayedWhenStopped { get; set; } = true;

        /// <summary>
        /// Neither call shows or animates anything in this stub, whereas AppKit's indicator spins
        /// between StartAnimation and StopAnimation.
        /// </summary>
        public void StartAnimation(NSObject sender)
        {
        }

        public void StopAnimation(NSObject sender)
        {
        }
    }

    public class NSTabView : NSView
    {
    }

    public class NSTabViewItem : NSObject
    {
    }

    public class NSScrollView : NSView
    {
    }

    public class NSTextView : NSView
    {
    }

    public class NSBox : NSView
    {
    }

    public class NSSplitView : NSView
    {
    }

    public class NSTableColumn : NSObject
    {
        public string Identifier { get; set; }

        public string Title { get; set; } = "";
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView)
        {
            return 0;
        }
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return null;
        }
    }

    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        internal bool Reloaded = true;

        public NSTableViewDataSource DataSource { get; set; }

        public NSTableViewDelegate Delegate { get; set; }

        public nint ClickedRow { get; internal set; } = -1;

        /// <summary>
        /// Only sets Reloaded; Render asks the data source afresh each time it runs, so there are
        /// no cached rows to refresh.
        /// </summary>
        public void ReloadData()
        {
            Reloaded = true;
        }

        /// <summary>
        /// Does nothing here, whereas AppKit scrolls the enclosing scroll view until the row shows.
        /// </summary>
        public void ScrollRowToVisible(nint row)
        {
        }

        // The text that a cell view shows: a checkbox as [x] or [ ] before its title.
        internal static string CellText(NSView view)
        {
            if (view is NSButton button)
            {
                return (button.State == NSCellStateValue.On ? "[x] " : "[ ] ") + button.Title;
            }

            return view is NSTextField field ? field.StringValue : "";
        }

        internal virtual IEnumerable<string> Render()
        {
            yield return string.Join(" | ", Columns.Select(c => c.Title));
            nint count = DataSource == null ? 0 : DataSource.GetRowCount(this);

            for (nint row = 0; row < count; row++)
            {
                yield return string.Join(" | ", Columns.Select(c => CellText(Delegate?.GetViewForItem(this, c, row))));
            }
        }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return 0;
        }

        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            return null;
        }

        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return false;
        }
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            return null;
        }
    }

    public class NSOutlineView : NSTableView
    {
        readonly HashSet<NSObject> expanded = new HashSet<NSObject>();

        public new NSOutlineViewDataSource DataSource { get; set; }

        public new NSOutlineViewDelegate Delegate { get; set; }

        /// <summary>
        /// expandChildren is ignored, so only this item opens, whereas AppKit with true also
        /// expands every descendant; an item that is not expandable, or is already open, leaves
        /// Reloaded as it was.
        /// </summary>
        public void ExpandItem(NSObject item, bool expandChildren)
        {
            if (item != null && DataSource != null && DataSource.ItemExpandable(this, item) && expanded.Add(item))
            {
                Reloaded = true;
            }
        }

        public NSObject ItemAtRow(nint row)
        {
            var rows = VisibleRows();
            return row >= 0 && row < rows.Count ? rows[(int)row].Key : null;
        }

        // The rows on screen: the top-level items and, below each expanded item, its children; with their depth.
        internal List<KeyValuePair<NSObject, int>> VisibleRows()
        {
            var rows = new List<KeyValuePair<NSObject, int>>();
            AddRows(null, 0, rows);
            return rows;
        }

        void AddRows(NSObject parent, int depth, List<KeyValuePair<NSObject, int>> rows)
        {
            nint count = DataSource == null ? 0 : DataSource.GetChildrenCount(this, parent);

            for (nint i = 0; i < count; i++)
            {
                NSObject item = DataSource.GetChild(this, i, parent);
                rows.Add(new KeyValuePair<NSObject, int>(item, depth));

                if (expanded.Contains(item))
                {
                    AddRows(item, depth + 1, rows);
                }
            }
        }

        internal NSView ViewForItem(NSObject item)
        {
            return Delegate?.GetView(this, Columns.FirstOrDefault(), item);
        }

        internal override IEnumerable<string> Render()
        {
            var rows = VisibleRows();

            for (int row = 0; row < rows.Count; row++)
            {
                yield return row.ToString().PadLeft(3) + " " + new string(' ', 2 * rows[row].Value) + CellText(ViewForItem(rows[row].Key));
            }
        }
    }

    public class NSWindow : NSObject
    {
        readonly NSButton closeButton = new NSButton();
        string title;
        internal bool TitleChanged;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                TitleChanged |= title != value;
                title = value;
            }
        }

        public NSViewController ContentViewController { get; internal set; }

        /// <summary>
        /// Gives the one close button whatever the argument, whereas AppKit returns the button of
        /// the given kind, or null when the window lacks it.
        /// </summary>
        public NSButton StandardWindowButton(NSWindowButton button)
        {
            return closeButton;
        }
    }

    public class NSViewController : NSObject
    {
        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        // The views that the storyboard made for this controller; the host prints and finds them.
        internal List<NSView> Views = new List<NSView>();

        public NSView View { get; set; }

        public virtual NSObject RepresentedObject { get; set; }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }

        public void PresentViewControllerAsSheet(NSViewController viewController)
        {
            ConsoleHost.PresentSheet(this, viewController);
        }

        public void DismissViewController(NSViewController viewController)
        {
            ConsoleHost.DismissSheet(viewController);
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSWindow KeyWindow { get; internal set; }

        public static void Init()
        {
        }

        public static void Main(string[] args)
        {
            new ConsoleHost().Run();
        }
    }

    public class NSStoryboard : NSObject
    {
        internal readonly StoryboardLoader Loader;

        NSStoryboard(string name)
        {
            Loader = new StoryboardLoader(Path.Combine(AppContext.BaseDirectory, name + ".storyboard"));
        }

        /// <summary>
        /// The bundle argument is ignored and the storyboard is read from name.storyboard in the
        /// program's base folder, unlike AppKit, which loads the compiled storyboard from the
        /// bundle, the main one for null.
        /// </summary>
        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            return new NSStoryboard(name);
        }

        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            return Loader.InstantiateController(Loader.Document.Descendants().First(e => (string)e.Attribute("storyboardIdentifier") == identifier));
        }
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }

        /// <summary>
        /// Stored but never shown; RunModal prints only the style, message and informative text.
        /// </summary>
        public NSImage Icon { get; set; }

        public string MessageText { get; set; } = "";

        public string InformativeText { get; set; } = "";

        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            return new NSButton { Title = title };
        }

        // Prints the alert and takes a button's number or title; with no button added, "OK" alone.
        public nint RunModal()
        {
            var titles = buttons.Count == 0 ? new List<string> { "OK" } : buttons;
            ConsoleHost.PrintScreen();
            Console.WriteLine("alert (" + AlertStyle + "): " + MessageText);

            if (InformativeText != "")
            {
                Console.WriteLine("  " + InformativeText);
            }

            Console.WriteLine("  " + string.Join("  ", titles.Select((t, i) => (i + 1) + ") " + t)));

            while (true)
            {
                string answer = ConsoleHost.ReadLine();

                if (answer == null)
                {
                    return (nint)(int)NSAlertButtonReturn.First + titles.Count - 1;
                }

                int index = titles.FindIndex(t => string.Equals(t, answer.Trim(), StringComparison.OrdinalIgnoreCase));

                if (index < 0 && int.TryParse(answer, out int number) && number >= 1 && number <= titles.Count)
                {
                    index = number - 1;
                }

                if (index >= 0)
                {
                    return (nint)(int)NSAlertButtonReturn.First + index;
                }

                Console.WriteLine("  answer with a button's number or title");
            }
        }
    }

    public class NSOpenPanel : NSObject
    {
        NSUrl[] urls = new NSUrl[0];

        public static NSOpenPanel OpenPanel
        {
            get
            {
                return new NSOpenPanel();
            }
        }

        public bool CanChooseFiles { get; set; } = true;

        public bool CanChooseDirectories { get; set; }

        public bool AllowsMultipleSelection { get; set; }

        public string[] AllowedFileTypes { get; set; }

        public NSUrl[] Urls
        {
            get
            {
                return urls;
            }
        }

        // Takes one path a line up to an empty line (OK), or "cancel"; only what the panel lets a person choose is taken.
        public nint RunModal()
        {
            ConsoleHost.PrintScreen();
            Console.WriteLine("open panel: " + (CanChooseDirectories ? "folders" : "files") +
                (AllowedFileTypes == null ? "" : " of type " + string.Join(", ", AllowedFileTypes)) +
                "; one path a line, an empty line for OK, or cancel");
            var chosen = new List<NSUrl>();
            string line;

            while ((line = ConsoleHost.ReadLine()) != null && line.Trim() != "")
            {
                if (line.Trim() == "cancel")
                {
                    return (nint)(int)NSModalResponse.Cancel;
                }

                string path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(line.Trim()));
                bool bFile = CanChooseFiles && File.Exists(path) &&
                    (AllowedFileTypes == null || AllowedFileTypes.Contains(Path.GetExtension(path).TrimStart('.')));

                if ((bFile || (CanChooseDirectories && Directory.Exists(path))) && (AllowsMultipleSelection || chosen.Count == 0))
                {
                    chosen.Add(new NSUrl(path));
                }
                else
                {
                    Console.WriteLine("  cannot be chosen here: " + path);
                }
            }

            if (line == null)
            {
                return (nint)(int)NSModalResponse.Cancel;
            }

            urls = chosen.ToArray();
            return (nint)(int)NSModalResponse.OK;
        }
    }
}
