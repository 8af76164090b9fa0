using System;
using System.Windows.Forms;

namespace PIDMonitor.Extensibility
{
    /// <summary>
    /// This service provide access to the main PIDMonitor user interface.
    /// </summary>
    public interface IUserInterfaceService
    {
        /// <summary>
        /// Displays a modal dialog.
        /// </summary>
        /// <param name="dlg">Dialog to display</param>
        /// <returns>Dialog results code.</returns>
        DialogResult ShowDialog(Form dlg);

        /// <summary>
        /// Gets a wrapper around the main PIDMonitor window that provides an
        /// IWin32Window interface suitable as a parameter for ShowDialog()
        /// or MessageBox.Show().
        /// </summary>
        /// <returns>Returns an IWin32Window refering to PIDMonitor's main window.</returns>
        IWin32Window GetDialogOwnerWindow();

        /// <summary>
        /// This method displays an error dialog in the standard PIDMonitor look and feel.
        /// It should be called instead of MessageBox.Show(), directly.
        /// </summary>
        /// <param name="message">Eror message to display.</param>
        void ShowError(string message);

        /// <summary>
        /// This method displays an error dialog in the standard PIDMonitor look and feel.
        /// It displays error information from a C# exception.
        /// It should be called instead of MessageBox.Show(), directly.
        /// </summary>
        /// <param name="except">The exception to display diagnostic information about.</param>
        void ShowError(Exception except);

        /// <summary>
        /// This method displays an error dialog in the standard PIDMonitor look and feel.
        /// It displays error information from a C# exception plus an additional
        /// error message.
        /// It should be called instead of MessageBox.Show(), directly.
        /// </summary>
        /// <param name="except">The exception to display diagnostic information about.</param>
        /// <param name="message">Eror message to display.</param>
        void ShowError(Exception except, string message);

        /// <summary>
        /// This method displays a standard PIDMonitor message box.  It can be used
        /// in place of System.Windows.Forms.MessageBox.Show() to provide the same
        /// look and feel and parent window behavior as PIDMonitor itself.
        /// <param name="message">Message to actually display.</param>
        /// </summary>
        DialogResult ShowMessage(string message);

        /// <summary>
        /// This method displays a standard PIDMonitor message box.  It can be used
        /// in place of System.Windows.Forms.MessageBox.Show() to provide the same
        /// look and feel and parent window behavior as PIDMonitor itself.
        /// <param name="message">Message to actually display.</param>
        /// <param name="caption">A title to display in the message box caption.</param>
        /// </summary>
        DialogResult ShowMessage(string message, string caption);

        /// <summary>
        /// This method displays a standard PIDMonitor message box.  It can be used
        /// in place of System.Windows.Forms.MessageBox.Show() to provide the same
        /// look and feel and parent window behavior as PIDMonitor itself.
        /// <param name="message">Message to actually display.</param>
        /// <param name="caption">A title to display in the message box caption.</param>
        /// <param name="buttons">An enumeration value indicating which buttons to display.</param>
        /// </summary>
        DialogResult ShowMessage(string message, string caption, 
                                             MessageBoxButtons buttons);
    }
}
