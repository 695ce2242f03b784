// Stand-in for Xamarin.Mac's Foundation binding (macOS only, served by no registry): the members that src/ calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector)
        {
        }
    }

    public class NSObject : IDisposable
    {
        // Work that BeginInvokeOnMainThread queues; the host's main loop runs it.
        internal static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action>();

        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
        }

        public virtual void AwakeFromNib()
        {
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainQueue.Add(action);
        }

        /// <summary>
        /// Does nothing here, whereas in Xamarin.Mac Dispose releases the native Objective-C
        /// object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class NSString : NSObject
    {
        readonly string value;

        public NSString(string value)
        {
            this.value = value;
        }

        public static explicit operator NSString(string value)
        {
            return new NSString(value);
        }

        public override string ToString()
        {
            return value;
        }
    }

    public class NSUrl : NSObject
    {
        internal NSUrl(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class NSBundle : NSObject
    {
    }

    public class NSNotification : NSObject
    {
    }

    public class NSNotificationCenter : NSObject
    {
        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        readonly List<KeyValuePair<string, Action<NSNotification>>> observers = new List<KeyValuePair<string, Action<NSNotification>>>();

        public NSObject AddObserver(NSString name, Action<NSNotification> notify)
        {
            lock (observers)
            {
                observers.Add(new KeyValuePair<string, Action<NSNotification>>(name.ToString(), notify));
            }

            return new NSObject();
        }

        // Delivers the notification to its observers at once, on the posting thread.
        public void PostNotificationName(string name, NSObject obj)
        {
            // The obj argument is dropped: each observer gets a bare NSNotification with no name
            // or object, whereas Foundation's notification carries both.
            List<KeyValuePair<string, Action<NSNotification>>> matching;

            lock (observers)
            {
                matching = observers.FindAll(o => o.Key == name);
            }

            foreach (var observer in matching)
            {
                observer.Value(new NSNotification());
            }
        }
    }
}
