using System;

namespace Common.Event
{
    /// <summary>
    /// Asks the workspace list to open or select the tab of this name, showing Obj if it is new.
    /// </summary>
    public class CustomEventArgs : EventArgs
    {
        public CustomEventArgs(string disPlayName, object obj)
        {
            DisPlayName = disPlayName;
            Obj = obj;
        }

        public string DisPlayName { get; private set; }

        public object Obj { get; private set; }
    }

    /// <summary>
    /// An editor's open or close notice; Tag tells the view which editor ("over" or "").
    /// </summary>
    public class ShowEventArgs : EventArgs
    {
        public ShowEventArgs(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; private set; }
    }
}
