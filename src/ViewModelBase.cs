/*
 * Base view model that raises property-change notifications and keeps one validation message per
 * property name. SetError and ClearError use the calling member's name by default, and any change
 * to the stored errors raises a change for HasError so bindings can re-read it. The indexer gives
 * the message for a property or null, and the object-level Error is always null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WindowPositionRestore
{
    public class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local so that a handler removed between the null check
            // and the call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region inotifypropertychanged

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion inotifypropertychanged

        #region idataerrorinfo

        private Dictionary<string, string> errors = new Dictionary<string, string>();

        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// A null return means the property has no recorded error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (this.errors.ContainsKey(columnName))
                {
                    return this.errors[columnName];
                }

                return null;
            }
        }
        #endregion idataerrorinfo

        protected void SetError(string errorMessage, [CallerMemberName] string propertyName = "")
        {
            // Setting an error again for the same property replaces the earlier message.
            this.errors[propertyName] = errorMessage;
            this.RaisePropertyChanged("HasError");
        }

        protected void ClearError([CallerMemberName] string propertyName = "")
        {
            // HasError is raised only when an entry was actually removed.
            if (this.errors.ContainsKey(propertyName))
            {
                this.errors.Remove(propertyName);
                this.RaisePropertyChanged("HasError");
            }
        }
        protected void ClearErrors()
        {
            // HasError is raised even when there were no errors to clear.
            this.errors.Clear();
            this.RaisePropertyChanged("HasError");
        }

        public bool HasError
        {
            get { return this.errors.Count != 0; }
        }
    }
}
