using System;
using System.Windows.Input;

namespace GalleNia {
    /// <summary>
    /// Relay Command
    /// Basically a System.Windows.Input.ICommand implementation. Has been defined
    /// to relay methods from a view model to a view as a command. Sort of an event
    /// on the view model that allows it to indirectly affect the view.
    /// </summary>
    public class RelayCmd : ICommand {
        #region Fields
        private readonly Action<object> m_DoExec;
        private readonly Predicate<object> m_CanExec;
        #endregion

        #region Constructors
        public RelayCmd(Action<object> doExec) : this(doExec, null) { }
        /// <summary>
        /// A null doExec fails here, so Execute never has to check it. A null canExec leaves the
        /// command always enabled.
        /// </summary>
        public RelayCmd(Action<object> doExec, Predicate<object> canExec) {
            if (doExec == null)
                throw new ArgumentNullException("doExec");

            m_DoExec = doExec;
            m_CanExec = canExec;
        }
        #endregion

        #region ICommand Definitions
        public bool CanExecute(object parameter) {
            return m_CanExec == null ? true : m_CanExec(parameter);
        }

        public void Execute(object parameter) {
            m_DoExec(parameter);
        }

        /// <summary>
        /// Passing handlers to CommandManager.RequerySuggested lets WPF ask CanExecute again
        /// whenever it re-queries its commands.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion
    }
}
