using System;
using System.ComponentModel;

using SelleZo.J1939;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Flashes a MEFI image into the controller and reports the progress of the flashing.
    /// </summary>
    public class MeFIFlashLoader : System.ComponentModel.Component, IProgressIndicator
    {
        #region Progress indicator implementation
        public event EventHandler PrimaryActionProgressChanged;

        public event EventHandler PrimaryActionTextChanged;

        private string _primaryActionText;

        [Browsable(false)]
        public string PrimaryActionText {
            get {
                lock (this) {
                    return this._primaryActionText;
                }
            }
            set {
                lock (this) {
                    this._primaryActionText = value;
                    if (!(this.PrimaryActionTextChanged == null)) {
                        this.PrimaryActionTextChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        private int _primaryActionProgress;

        [Browsable(false)]
        public int PrimaryActionProgress {
            get {
                lock (this) {
                    return this._primaryActionProgress;
                }
            }
            set {
                lock (this) {
                    this._primaryActionProgress = value;
                    if (!(this.PrimaryActionProgressChanged == null)) {
                        this.PrimaryActionProgressChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        // The MEFI wizard shows only the primary action, so the secondary progress and text of
        // the boot commander are not kept.
        void IProgressIndicator.SetProgress(int progress) {
        }

        void IProgressIndicator.SetPrimaryProgress(int progress) {
            this.PrimaryActionProgress = progress;
        }

        void IProgressIndicator.SetInfoText(string info) {
        }
        #endregion

        /// <summary>
        /// Flashes the ECU using the specified image.
        /// </summary>
        /// <param name="image">Image to flash to the ECU.</param>
        /// <param name="conn">The connection on which the ECU is.</param>
        /// <param name="pw">The ECU's unlock key, 8 hex characters.</param>
        public void FlashImage(MeFIImage image, IConnection conn, string pw)
        {
            bool closeAfterProcess = false;
            if ((conn == null) || (image == null))
                throw new ArgumentNullException();
            if (!conn.IsConnected)
            {
                closeAfterProcess = true;
                conn.Connect();
            }
            try
            {
                using (PGNInterceptorFilter observer = new PGNInterceptorFilter(conn))
                {
                    BootCommander bootCmdProcessor = new BootCommander(conn, this);

                    // Forward the boot loader's answers to the boot commander.
                    observer.ReceivedPGN += delegate(object src, ReceiveEventArgs e)
                    {
                        bootCmdProcessor.ProcessMessage(e.PGN);
                    };

                    PrimaryActionText = RES.ACTION_PROGRAMING;
                    PrimaryActionProgress = 0;
                    bootCmdProcessor.ProgramFlash(image, pw);
                    PrimaryActionProgress = 100;
                }
            }
            finally
            {
                if (closeAfterProcess)
                    conn.Disconnect();
            }
        }
    }
}
