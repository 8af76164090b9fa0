/*
 * Shows dialogs, message boxes and error reports owned by the main form, and marshals each call
 * onto the form's UI thread with Invoke, where the same interface method is entered again and runs
 * the non-marshalling branch. ShowDialog and GetDialogOwnerWindow allow a null form, while
 * ShowError and ShowMessage dereference it directly, so the form must be set through the
 * constructor or MainForm before those are called. ShowError with an exception prefers an
 * IErrorReporter found through the form as an IServiceProvider, and otherwise falls back to an
 * error box containing the exception text.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using SelleZo.Utils;

using IUserInterfaceService = PIDMonitor.Extensibility.IUserInterfaceService;

namespace PIDMonitor.Utils
{
    public class UIService : IUserInterfaceService
    {
        private Form _mainForm = null;
        
        /// <summary>
        /// The setter asserts non-null only in debug builds; a null still gets stored in other
        /// builds.
        /// </summary>
        public Form MainForm
        {
            get { return _mainForm; }
            set { Debug.Assert(value != null); _mainForm = value; }
        }

        #region IUserInterfaceService Members
        /// <summary>
        /// Leaves the form null, so MainForm has to be assigned before any ShowError or ShowMessage
        /// call.
        /// </summary>
        public UIService() {}
        public UIService(Form mainForm)
        { 
            _mainForm = mainForm;
            Debug.Assert(_mainForm != null);
        }

        DialogResult IUserInterfaceService.ShowDialog( Form dlg )
        {
            if (_mainForm != null && _mainForm.InvokeRequired)
            {
                FunctionDelegate<DialogResult> invokeDelegate = delegate() {return ((IUserInterfaceService)this).ShowDialog(dlg);};
                // Invoke blocks the calling thread until the dialog on the UI thread closes, then
                // returns that dialog's result.
                return (DialogResult)_mainForm.Invoke( invokeDelegate );
            }
            else
            {
                // Assigning dlg.Site to be the same for form will allow the form to share the same container as the main form.
                // This gives the dialog access to all of the services supplied by the container.
                ISite siteFromForm = null;
                if (_mainForm != null)
                {
                    // The form itself is tried as the site first, then its Site property; with
                    // neither, the dialog keeps its own site.
                    siteFromForm = _mainForm as ISite;
                    if (siteFromForm == null) 
                    {
                        siteFromForm = _mainForm.Site;
                    }
                }
                if( siteFromForm != null)
                {
                    dlg.Site = siteFromForm; 
                }


                // Only an explicitly Manual position is kept; every other start position is
                // replaced by centering on the owner.
                if ( dlg.StartPosition != FormStartPosition.Manual ) 
                    dlg.StartPosition = FormStartPosition.CenterParent;	

                return dlg.ShowDialog( _mainForm ); 
            }
        }

        IWin32Window IUserInterfaceService.GetDialogOwnerWindow()
        {
            // Yields null while no form has been set.
            return _mainForm as IWin32Window;
        }

        void IUserInterfaceService.ShowError(string message)
        {
            // Throws NullReferenceException if no form has been set.
            if (_mainForm.InvokeRequired)
            {
                ProcedureDelegate invokeDelegate = delegate() { ((IUserInterfaceService)this).ShowError(message); };
                _mainForm.Invoke(invokeDelegate);
            }
            else
            {
                MessageBox.Show(_mainForm, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void IUserInterfaceService.ShowError(Exception except)
        {
            ((IUserInterfaceService)this).ShowError(except, "An error has occured");
        }

        void IUserInterfaceService.ShowError(Exception except, string message)
        {
            if (_mainForm.InvokeRequired)
            {
                ProcedureDelegate invokeDelegate = delegate() { ((IUserInterfaceService)this).ShowError(except, message); };
                _mainForm.Invoke(invokeDelegate);
            }
            else
            {   // Try to find error reponsitory service
                IErrorReporter service = null;
                // The reporter is looked up only when the form implements IServiceProvider;
                // otherwise the message box fallback is used.
                IServiceProvider provider = _mainForm as IServiceProvider;
                if (provider != null)
                    service = provider.GetService(typeof(IErrorReporter)) as IErrorReporter;
                if (service != null)
                {
                    service.ReportError(message, except);
                }
                else
                {
                    ((IUserInterfaceService)this).ShowError(message + ":\n" + except.ToString());
                }
            }
        }

        DialogResult IUserInterfaceService.ShowMessage(string message)
        {
            if (_mainForm.InvokeRequired)
            {
                FunctionDelegate<DialogResult> invokeDelegate = delegate() { return ((IUserInterfaceService)this).ShowMessage(message); };
                return (DialogResult)_mainForm.Invoke(invokeDelegate);
            }
            else
            {
                return MessageBox.Show(_mainForm, message);
            }

        }

        /// <summary>
        /// This public method is the interface's implementation of the two-argument overload, so
        /// the re-entry through the interface cast on the UI thread runs this same method.
        /// </summary>
        public DialogResult ShowMessage(string message, string caption)
        {
            if (_mainForm.InvokeRequired)
            {
                FunctionDelegate<DialogResult> invokeDelegate = delegate() { return ((IUserInterfaceService)this).ShowMessage(message, caption); };
                return (DialogResult)_mainForm.Invoke(invokeDelegate);
            }
            else
            {
                return MessageBox.Show(_mainForm, message, caption);
            }
        }

        /// <summary>
        /// Follows the same pattern as the two-argument overload, passing the caller's button set
        /// through, and returns which button was pressed.
        /// </summary>
        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            if (_mainForm.InvokeRequired)
            {
                FunctionDelegate<DialogResult> invokeDelegate = delegate() { return ((IUserInterfaceService)this).ShowMessage(message, caption, buttons); };
                return (DialogResult)_mainForm.Invoke(invokeDelegate);
            }
            else
            {
                return MessageBox.Show(_mainForm, message, caption, buttons);
            }

        }
        #endregion
    }
}
