using System;

namespace Common
{
    public class EventHandlerArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// The program's message line: ShowMessage hands the text to whoever listens (the shell).
    /// </summary>
    public class CustomShowMessage
    {
        public delegate void ShowMessageEventHandler(object sender, EventHandlerArgs e);

        public static event ShowMessageEventHandler ShowMessageEvent;

        public static void ShowMessage(object sender, EventHandlerArgs e)
        {
            ShowMessageEventHandler handler = ShowMessageEvent;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
