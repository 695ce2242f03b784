// Stand-in for what macOS does around an AppKit program (shared/HOST.md): it loads Info.plist and the storyboard,
// connects outlets and actions, calls the lifecycle, runs the main loop, takes a person's commands from standard
// input and prints what the window shows. Not a renderer: only what the storyboard and src/ use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    internal class StoryboardLoader
    {
        internal readonly XDocument Document;
        readonly Dictionary<XElement, NSObject> objects = new Dictionary<XElement, NSObject>();

        internal StoryboardLoader(string path)
        {
            Document = XDocument.Load(path);
        }

        internal XElement ById(string id)
        {
            return Document.Descendants().First(e => (string)e.Attribute("id") == id);
        }

        // An element becomes one object: its customClass is the program's [Register] class, else "NS" + its name.
        internal NSObject ObjectFor(XElement element)
        {
            if (objects.TryGetValue(element, out NSObject obj))
            {
                return obj;
            }

            string customClass = (string)element.Attribute("customClass");
            string name = element.Name.LocalName;
            Type type = customClass != null
                ? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == customClass)
                : typeof(NSObject).Assembly.GetType("AppKit.NS" + char.ToUpper(name[0]) + name.Substring(1), true);
            obj = (NSObject)(type.GetConstructor(new[] { typeof(IntPtr) }) != null
                ? Activator.CreateInstance(type, IntPtr.Zero)
                : Activator.CreateInstance(type, true));
            objects[element] = obj;
            XElement cell = element.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("Cell"));

            switch (obj)
            {
                case NSWindow window:
                    window.Title = (string)element.Attribute("title");
                    break;
                case NSTextField field:
                    field.StringValue = (string)cell?.Attribute("title") ?? "";
                    field.Changed = false;
                    break;
                case NSPopUpButton popUp:
                    var items = cell.Descendants("menuItem").ToList();
                    popUp.Items.AddRange(items.Select(i => (string)i.Attribute("title")));
                    popUp.TitleOfSelectedItem = (string)(items.FirstOrDefault(i => (string)i.Attribute("state") == "on") ?? items[0]).Attribute("title");
                    break;
                case NSButton button:
                    button.Title = (string)cell?.Attribute("title") ?? "";
                    break;
                case NSTableColumn column:
                    column.Identifier = (string)element.Attribute("identifier");
                    column.Title = (string)element.Element("tableHeaderCell")?.Attribute("title") ?? "";
                    break;
            }

            if (obj is NSTableView table)
            {
                table.Columns.AddRange(element.Element("tableColumns").Elements().Select(c => (NSTableColumn)ObjectFor(c)));
            }

            return obj;
        }

        // The target of an action; the First Responder stands for none (the host then looks for one).
        internal NSObject Target(XElement action)
        {
            XElement target = ById((string)action.Attribute("target"));
            // When the target is the First Responder, AppKit passes the action along the responder
            // chain (views, window, window controller, application, app delegate). This returns
            // null, and Send then tries only the main content view controller and the app
            // delegate, so a handler on a sheet's controller or on a view is never reached.
            return (string)target.Attribute("sceneMemberID") == "firstResponder" ? null : ObjectFor(target);
        }

        // Makes a controller of its scene: its view, outlets (private ones too) and the actions of the scene's controls.
        internal NSObject InstantiateController(XElement element)
        {
            NSObject controller = ObjectFor(element);

            if (controller is NSViewController viewController)
            {
                viewController.View = (NSView)ObjectFor(element.Element("view"));
            }

            foreach (XElement outlet in element.Elements("connections").Elements("outlet"))
            {
                string property = (string)outlet.Attribute("property");
                NSObject value = ObjectFor(ById((string)outlet.Attribute("destination")));

                if (value is NSView view)
                {
                    view.HostName = property;
                }

                controller.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(controller, value);
            }

            foreach (XElement action in element.Ancestors("scene").First().Descendants("action"))
            {
                var control = (NSControl)ObjectFor(action.Parent.Parent);
                control.ActionSelector = (string)action.Attribute("selector");
                control.ActionTarget = Target(action);
            }

            if (controller is NSViewController loaded)
            {
                loaded.Views = objects.Values.OfType<NSView>().ToList();
            }

            // AppKit sends awakeFromNib to every object the storyboard loads; here only the
            // controller gets it.
            controller.AwakeFromNib();
            return controller;
        }
    }

    internal class ConsoleHost
    {
        static ConsoleHost current;
        readonly List<NSViewController> sheets = new List<NSViewController>();
        readonly List<KeyValuePair<string, XElement>> menu = new List<KeyValuePair<string, XElement>>();
        StoryboardLoader loader;
        NSApplicationDelegate appDelegate;
        NSViewController mainController;
        NSWindow window;
        int iOthersBusy;

        internal void Run()
        {
            current = this;
            iOthersBusy = Enumerable.Range(0, 10).Min(i =>
            {
                Thread.Sleep(1);
                return BusyThreads();
            });
            XDocument plist = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Info.plist"));
            string storyboardName = plist.Descendants("key").First(k => k.Value == "NSMainStoryboardFile").ElementsAfterSelf().First().Value;
            loader = NSStoryboard.FromName(storyboardName, null).Loader;

            XElement application = loader.Document.Descendants("application").First();
            XElement delegateOutlet = application.Elements("connections").Elements("outlet").First(o => (string)o.Attribute("property") == "delegate");
            appDelegate = (NSApplicationDelegate)loader.ObjectFor(loader.ById((string)delegateOutlet.Attribute("destination")));

            foreach (XElement action in application.Descendants("menuItem").Elements("connections").Elements("action"))
            {
                menu.Add(new KeyValuePair<string, XElement>((string)action.Parent.Parent.Attribute("title"), action));
            }

            XElement windowController = loader.ById((string)loader.Document.Root.Attribute("initialViewController"));
            window = (NSWindow)loader.ObjectFor(windowController.Element("window"));
            XElement content = windowController.Descendants("segue").First(s => (string)s.Attribute("kind") == "relationship");
            mainController = (NSViewController)loader.InstantiateController(loader.ById((string)content.Attribute("destination")));
            window.ContentViewController = mainController;
            mainController.View.Window = window;
            NSApplication.SharedApplication.KeyWindow = window;

            mainController.ViewDidLoad();
            mainController.ViewWillAppear();
            appDelegate.DidFinishLaunching(new NSNotification());
            Console.WriteLine("menu: " + string.Join(" | ", menu.Select(m => m.Key)));

            string line = "";

            while (line != null)
            {
                WaitUntilIdle();
                PrintScreen();
                line = ReadLine();

                if (line != null && !Execute(line.Trim()))
                {
                    break;
                }
            }
        }

        internal static string ReadLine()
        {
            string line = Console.In.ReadLine();

            if (line != null && Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }

            return line;
        }

        static int BusyThreads()
        {
            ThreadPool.GetMaxThreads(out int iMax, out _);
            ThreadPool.GetAvailableThreads(out int iAvailable, out _);
            return iMax - iAvailable;
        }

        // Runs what BeginInvokeOnMainThread queued until nothing is queued and no thread-pool thread is busy but
        // those that were busy before the program started (the loop's own, or a test runner's).
        void WaitUntilIdle()
        {
            while (true)
            {
                bool bBusy = ThreadPool.PendingWorkItemCount > 0 || BusyThreads() > iOthersBusy;

                if (NSObject.MainQueue.TryTake(out Action action, bBusy ? 10 : 0))
                {
                    action();
                }
                else if (!bBusy)
                {
                    return;
                }
            }
        }

        IEnumerable<NSView> LiveViews()
        {
            return sheets.AsEnumerable().Reverse().Append(mainController).SelectMany(c => c.Views);
        }

        internal static void PrintScreen()
        {
            if (current.window.TitleChanged)
            {
                current.window.TitleChanged = false;
                Console.WriteLine("window title: " + current.window.Title);
            }

            foreach (NSView view in current.LiveViews())
            {
                if (view is NSTextField field && field.Changed && view.HostName != null)
                {
                    field.Changed = false;
                    Console.WriteLine(view.HostName + ": " + field.StringValue);
                }
                else if (view is NSTableView table && table.Reloaded)
                {
                    table.Reloaded = false;
                    Console.WriteLine(view.HostName + ":");

                    foreach (string row in table.Render())
                    {
                        Console.WriteLine("  " + row);
                    }
                }
            }
        }

        // One command a line, each what a person does with the mouse (shared/HOST.md); false ends the loop.
        bool Execute(string line)
        {
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string first = rest.Split(' ')[0];
            string tail = rest.Substring(first.Length).Trim();
            bool bRow = int.TryParse(tail, out int iRow);
            NSView control = LiveViews().FirstOrDefault(v => v.HostName == first || v.HostName == rest || (v is NSButton b && b.Title == rest));

            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    return true;
                case "menu":
                    XElement action = menu.FirstOrDefault(m => string.Equals(m.Key, rest, StringComparison.OrdinalIgnoreCase)).Value;

                    if (action == null)
                    {
                        Console.WriteLine("no menu item " + rest + "; the menu: " + string.Join(" | ", menu.Select(m => m.Key)));
                    }
                    else
                    {
                        Send((string)action.Attribute("selector"), loader.Target(action), null);
                    }

                    return true;
                case "close":
                    NSButton closeButton = window.StandardWindowButton(NSWindowButton.CloseButton);

                    if (closeButton.Hidden)
                    {
                        Console.WriteLine("the close button is hidden");
                        return true;
                    }

                    closeButton.State = NSCellStateValue.On;
                    // Clicking the close button in AppKit closes the window, and by default the
                    // app keeps running after its last window closes unless the delegate asks to
                    // quit. Here only ViewWillDisappear runs and the whole run ends.
                    mainController.ViewWillDisappear();
                    closeButton.State = NSCellStateValue.Off;
                    return false;
            }

            if (control == null)
            {
                Console.WriteLine("commands: menu <item> | click <outlet or button title> [row] | check <outlet> <row> | expand <outlet> <row> | select <outlet> <item> | close");
                return true;
            }

            switch (words[0])
            {
                case "click" when control is NSTableView table && bRow:
                    table.ClickedRow = iRow;
                    SendAction((NSControl)control);
                    table.ClickedRow = -1;
                    break;
                case "click" when control is NSButton button:
                    button.Click();
                    break;
                case "click":
                    SendAction((NSControl)control);
                    break;
                case "check" when control is NSOutlineView outline && bRow && outline.ViewForItem(outline.ItemAtRow(iRow)) is NSButton checkbox:
                    checkbox.Click();
                    outline.ReloadData();
                    break;
                case "expand" when control is NSOutlineView outline && bRow:
                    outline.ExpandItem(outline.ItemAtRow(iRow), false);
                    break;
                case "select" when control is NSPopUpButton popUp && popUp.Items.Contains(tail):
                    popUp.TitleOfSelectedItem = tail;
                    Console.WriteLine(popUp.HostName + ": " + tail);
                    SendAction(popUp);
                    break;
                default:
                    Console.WriteLine("cannot " + line);
                    break;
            }

            return true;
        }

        internal static void SendAction(NSControl control)
        {
            if (control.ActionSelector != null)
            {
                current.Send(control.ActionSelector, control.ActionTarget, control);
            }
        }

        // An action goes to its target, else to the first of the key window's content view controller and the app
        // delegate that has a method with that selector.
        void Send(string selector, NSObject target, NSObject sender)
        {
            foreach (NSObject receiver in target != null ? new[] { target } : new NSObject[] { mainController, appDelegate })
            {
                MethodInfo method = receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.GetCustomAttributes<ExportAttribute>().Any(a => a.Selector == selector));

                if (method != null)
                {
                    method.Invoke(receiver, new object[] { sender });
                    return;
                }
            }
        }

        internal static void PresentSheet(NSViewController presenter, NSViewController sheet)
        {
            current.sheets.Add(sheet);
            sheet.View.Window = presenter.View.Window;
            sheet.ViewDidLoad();
            sheet.ViewWillAppear();
            Console.WriteLine("sheet:");

            foreach (NSView view in sheet.Views)
            {
                if (view is NSPopUpButton popUp)
                {
                    Console.WriteLine("  " + popUp.HostName + ": " + popUp.TitleOfSelectedItem + " (of " + string.Join(", ", popUp.Items) + ")");
                }
                else if (view is NSButton button)
                {
                    Console.WriteLine("  button " + button.Title);
                }
            }
        }

        internal static void DismissSheet(NSViewController sheet)
        {
            sheet.ViewWillDisappear();
            current.sheets.Remove(sheet);
            Console.WriteLine("sheet closed");
        }
    }
}
