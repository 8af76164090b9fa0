using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using LanmeVia.Controls;
using SelleZo.J1939;
using SelleZo.Utils;

namespace SelleZo.AFS.FlashLoader {
    /// <summary>
    /// Wizard that reads the calibration of the A36 (engine address 0) through J1939 memory access
    /// and saves it as an Intel HEX file, the calibration file AFSImageBuilder takes
    /// </summary>
    public partial class ReadCalibrationAFSWizard : Form, IPGNFilter {
        #region Class private variables
        /// <summary>
        /// ECM type of the A36 line in the ECU list file
        /// </summary>
        private const string ECM_TYPE = "A36";
        /// <summary>
        /// Bytes asked for in each memory read request
        /// </summary>
        private const int BLOCK_SIZE = 128;

        private IConnection _connection = null;
        private bool _connectionSet = false;
        private bool _connectionPreConnected = false;
        private MemoryAccessProcessor _maProcessor = null;
        private string _errorMessage = null;
        private bool _readCompleted = false;
        private int _nextPageToShow = 0;
        #endregion

        #region Delegates
        private delegate void ActionDelegate();
        #endregion

        public ReadCalibrationAFSWizard() {
            InitializeComponent();
        }

        #region Reading Thread

        /// <summary>
        /// Runs on a thread-pool thread: reads the calibration zone block by block and writes the
        /// file only when all of it was read, so a failed read leaves no file.
        /// </summary>
        private void DoReading(object state) {
            try {
                string file = (string)state;
                int start, end;
                ReadCalibrationZone(out start, out end);

                if (_connection.IsConnected == false) {
                    _connection.Connect();
                    _connectionPreConnected = false;
                }

                HexFile hex = new HexFile();
                _maProcessor = new MemoryAccessProcessor(_connection);
                _connection.RegisterFilter(this);
                try {
                    for (int address = start; address < end; address += BLOCK_SIZE) {
                        int count = Math.Min(BLOCK_SIZE, end - address);
                        byte[] data = _maProcessor.Read((uint)address, count);
                        if (data == null || data.Length != count)
                            throw new Exception(String.Format("The A36 returned {0} bytes for the {1} asked at 0x{2:X}.", (data == null) ? 0 : data.Length, count, address));

                        hex.WriteData(address, data);
                        this.ReadActionPercent = (address + count - start) * 100 / (end - start);
                    }
                } finally {
                    _connection.UnregisterFilter(this);
                }

                this.ReadActionText = "Saving the calibration file...";
                hex.WriteFile(file);

                CompleteRead(false, null);
            } catch (Exception e) {
                CompleteRead(true, e.Message);
            }
        }

        /// <summary>
        /// Marshals to the UI thread, lets the read page be left and switches to the finish or the
        /// error page. A link this wizard opened is closed; a connection it was not given is
        /// disposed.
        /// </summary>
        private void CompleteRead(bool errorOccured, string errorMessage) {
            this.Invoke(new ActionDelegate(delegate() {
                _readCompleted = true;

                if (errorOccured) {
                    _errorMessage = errorMessage;
                    wizard.SelectedPage = this.pageError;
                } else {
                    wizard.SelectedPage = this.pageFinish;
                }

                if (_connection != null) {
                    if (_connectionPreConnected == false) {
                        _connection.Disconnect();
                    }

                    if (_connectionSet == false) {
                        IDisposable disposer = _connection as IDisposable;
                        if (disposer != null) {
                            disposer.Dispose();
                        }
                        _connection = null;
                    }
                }
            }));
        }

        bool IPGNFilter.FilterPGN(IConnection conn, IPGN pgn) {
            return _maProcessor.ProcessMessage(pgn);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calibration zone of the A36 from the ECU list file: the last two fields of its line,
        /// start and end address in hex
        /// </summary>
        private static void ReadCalibrationZone(out int start, out int end) {
            string ecuList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUList.csv");

            foreach (string data in File.ReadAllLines(ecuList)) {
                string[] line = data.Split(',');
                if (line[0] == ECM_TYPE && line.Length >= 5) {
                    start = Convert.ToInt32(line[line.Length - 2].Trim(), 16);
                    end = Convert.ToInt32(line[line.Length - 1].Trim(), 16);
                    return;
                }
            }
            throw new Exception("No calibration zone for ECM type " + ECM_TYPE + " in the ECU list file.");
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Connection on which the A36 is read; a connection already open when it is set is left
        /// open after the read.
        /// </summary>
        public IConnection Connection {
            get { return _connection; }
            set {
                if (value == null) throw new ArgumentNullException("value");

                _connection = value;
                _connectionSet = true;

                if (_connection.IsConnected) _connectionPreConnected = true;
            }
        }

        #endregion

        #region Controls Access

        private string ReadActionText {
            set {
                this.Invoke(new ActionDelegate(delegate() {
                    this.lblReadAction.Text = value;
                }));
            }
        }

        private int ReadActionPercent {
            set {
                this.Invoke(new ActionDelegate(delegate() {
                    this.progressRead.Value = value;
                }));
            }
        }

        #endregion

        #region GUI Control Events

        private void wizard_BeforeSwitchPages(object sender, Wizard.BeforeSwitchPagesEventArgs e) {
            _nextPageToShow = e.NewIndex;
        }

        private void pageSaveFile_ActivatePage(object sender, EventArgs e) {
            wizard.NextEnabled = txtHexFile.Text.Length > 0;
            wizard.BackEnabled = true;
        }

        private void pageSaveFile_BeforeDeactivatePage(object sender, CancelEventArgs e) {
            // if the back button was not pressed
            if (_nextPageToShow != 0 && txtHexFile.Text.Length == 0) {
                e.Cancel = true;
            }
        }

        private void pageRead_ActivatePage(object sender, EventArgs e) {
            this.wizard.NextEnabled = false;
            this.wizard.BackEnabled = false;
            this.wizard.CancelEnabled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoReading), txtHexFile.Text);
        }

        private void pageRead_BeforeDeactivatePage(object sender, CancelEventArgs e) {
            // Blocks every page switch until CompleteRead has run.
            e.Cancel = !_readCompleted;
        }

        private void pageError_ActivatePage(object sender, EventArgs e) {
            lblErrorDescription.Text = _errorMessage;
            wizard.NextEnabled = false;
            wizard.BackEnabled = false;
            wizard.CancelEnabled = true;
        }

        private void pageFinish_ActivatePage(object sender, EventArgs e) {
            this.wizard.NextEnabled = false;
            this.wizard.BackEnabled = false;
            this.wizard.CancelEnabled = true;
        }

        private void btnBrowse_Click(object sender, EventArgs e) {
            saveHexFile.FileName = this.txtHexFile.Text;
            if (saveHexFile.ShowDialog() == DialogResult.OK) {
                this.txtHexFile.Text = saveHexFile.FileName;
            }
        }

        private void txtHexFile_TextChanged(object sender, EventArgs e) {
            if (wizard.SelectedPage == pageSaveFile) {
                wizard.NextEnabled = txtHexFile.Text.Length > 0;
            }
        }

        #endregion
    }
}
