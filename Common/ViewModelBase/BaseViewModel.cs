using System;
using System.ComponentModel;
using System.Windows.Input;
using Common.Command;
using Common.Event;

namespace Common.ViewModelBase
{
    /// <summary>
    /// Base of every view model: change notification, the tab's display name and close request,
    /// the error line of a form, and the notices a page raises to open or close its editor.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        private string _disPlayName;
        private string _errorTip;
        private RelayCommand _closeCommand;

        /// <summary>
        /// Public delegate fields, so an owner can test them for null or assign them directly.
        /// </summary>
        public EventHandler<ShowEventArgs> NotfityViewEvent;
        public EventHandler<ShowEventArgs> NotfityOpenWindowEvent;
        public EventHandler<ShowEventArgs> NotfityCloseWindowEvent;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler RequestClose;

        public string DisPlayName
        {
            get { return _disPlayName; }
            set
            {
                _disPlayName = value;
                RaisePropertyChanged("DisPlayName");
            }
        }

        public string ErrorTip
        {
            get { return _errorTip; }
            set
            {
                _errorTip = value;
                RaisePropertyChanged("ErrorTip");
            }
        }

        /// <summary>
        /// The close button of a tab: raises RequestClose for the workspace list.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(param => OnRequestClose())); }
        }

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            OnDispose();
        }

        public virtual void OnDispose()
        {
        }

        protected virtual void OnNotfityViewEvent(ShowEventArgs e)
        {
            Raise(NotfityViewEvent, e);
        }

        protected virtual void OnNotfityOpenWindowEvent(ShowEventArgs e)
        {
            Raise(NotfityOpenWindowEvent, e);
        }

        protected virtual void OnNotfityCloseWindowEvent(ShowEventArgs e)
        {
            Raise(NotfityCloseWindowEvent, e);
        }

        private void Raise(EventHandler<ShowEventArgs> handler, ShowEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
