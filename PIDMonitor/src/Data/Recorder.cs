#region Using directives.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.ComponentModel;
using SelleZo.J1939.Data;   //  This is the reference to the Domain
using SelleZo.CAN;
using SelleZo.Utils;
using PIDMonitor.Utils;
#endregion


namespace PIDMonitor.Data
{
  /// <summary>
  /// This class stores and retrieves the recorded data for future playback.
  /// </summary>
  public class Recorder : Component
  {
    #region Component Designer generated code
    /// <summary>
    /// Deallocates resources being used by the component.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    } // end Dispose()

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.sampleTimer = new SelleZo.Utils.AdvancedTimer(this.components);
      sampleTimer.Priority = ThreadPriority.Highest;
      this.sampleTimer.Tick += new EventHandler(this.OnSample);
    }// end InitializeComponent()

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    #endregion

    #region Constructors and Destructor
    /// <summary>
    /// Creates a new instance of the Recorder class. 
    /// </summary>
    /// <param name="container">The container to hold this new Recorder class.</param>
    public Recorder(IContainer container)
    {
        // The recorder is added to the container before settings load, because the Settings
        // property resolves IPIDMonitorSettings through GetService, which needs a site.
        container.Add(this);
        this.InitializeComponent();

        dataSamples = new List<RecordingSample>();
        stopWatch = new Stopwatch();

        this.LoadUserSettings();
    }
    #endregion

    #region Methods
    /// <summary>
    /// This function loads the users settings.
    /// </summary>
    public void LoadUserSettings()
    {
      
      // Setting SamplePeriod writes straight to the timer interval.
      this.SamplePeriod = Settings.SamplePeriod;
      this.PerformLookups = Settings.PerformTextLookups;
      this.UnitsBeforeNames = Settings.UnitsBeforeNames;

        HeaderPidRefs.Clear();
        DataPidRefs.Clear();

        foreach (object ob in Settings.HeadingPIDs)
      {
        RecorderPidNameConfigElement e = (RecorderPidNameConfigElement)ob;


            // A heading parameter is kept only when its name contains the model tag matching
            // Global.ECUType (0 S3000, 1 MEFI5, 2 MEFI6, 3 A36); others are dropped silently.
            if (e.ModulePID.Contains("S3000") && (Global.ECUType == 0))
                HeaderPidRefs.Add(new ModulePidRef(e.ModulePID));            //add the PIDS in the S3000
            else if (e.ModulePID.Contains("MEFI5") && (Global.ECUType == 1))
                HeaderPidRefs.Add(new ModulePidRef(e.ModulePID));            //add the PIDS in the MEFI5
            else if (e.ModulePID.Contains("MEFI6") && (Global.ECUType == 2))
                HeaderPidRefs.Add(new ModulePidRef(e.ModulePID));            //add the PIDS in the MEFI6
            else if (e.ModulePID.Contains("A36") && (Global.ECUType == 3))
                HeaderPidRefs.Add(new ModulePidRef(e.ModulePID));            //add the PIDS in the A36
            
        
      } // end foreach ... HeadingPIDs
      foreach (object ob in Settings.RecordedPIDs)
      {
        RecorderPidNameConfigElement e = (RecorderPidNameConfigElement)ob;
        // Recorded parameters that also appear as headings are skipped, so one value is not
        // written both as a header and as a data column.
        if(  !(Settings.HeadingPIDs.Contains(e.ModulePID.ToString())) )
        {
                
                if (e.ModulePID.Contains("S3000") && (Global.ECUType == 0))
                    DataPidRefs.Add(new ModulePidRef(e.ModulePID));     //Add the PIDS in the S3000
                else if (e.ModulePID.Contains("MEFI5") && (Global.ECUType == 1))
                    DataPidRefs.Add(new ModulePidRef(e.ModulePID));     //Add the PIDS in the MEFI5
                else if (e.ModulePID.Contains("MEFI6") && (Global.ECUType == 2))
                    DataPidRefs.Add(new ModulePidRef(e.ModulePID));     //Add the PIDS in the MEFI6
                else if (e.ModulePID.Contains("A36") && (Global.ECUType == 3))
                    DataPidRefs.Add(new ModulePidRef(e.ModulePID));     //Add the PIDS in the A36
            }
            
      } // end foreach ... RecordedPIDs
      // The value buffers are replaced under the lock because the timer and receive handlers read
      // them on other threads.
      lock(this)
      {
        // Fixed size of 100: the position in HeaderPidRefs or DataPidRefs indexes these arrays, so
        // more than 100 references would overflow them on receive.
        dataValues = new object[100];
        headerValues = new object[100];
        // Samples taken with the old column layout are dropped, since their columns no longer
        // match DataPidRefs.
        dataSamples.Clear();
      } // end lock
    } // end LoadUserSettings()

    private RecorderSettings Settings
    {
      get
      {
        IPIDMonitorSettings settings = GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
        // With no settings service, defaults from a new RecorderSettings are used.
        if(settings == null)
         return new RecorderSettings();
        return settings.UserSettings.RecorderSettings;
      } // end get
    } // end Settings()


    /// <summary>
    /// Gets or sets the data connection to use as the source of recorded data. 
    /// </summary>
    [DefaultValue(null)]
    public SelleZo.J1939.Data.DataConnection Connection
    {
      get { return connection; }
      set
      {
        // The handler is detached from the old connection so replacing the connection never leaves
        // two subscriptions.
        if(this.connection != null)
        {
          this.connection.ReceivedGroupData -= new EventHandler<ReceiveDataEventArgs>(this.OnReceiveGroupData);
        }
        this.connection = value;
        if(this.connection != null)
        {
          this.connection.ReceivedGroupData += new EventHandler<ReceiveDataEventArgs>(this.OnReceiveGroupData);
        }
      } //  end set
    } // end Connection()

    /// <summary>
    /// Gets or sets the sample period (in milliseconds).
    /// </summary>
    [DefaultValue(100)]
    public int SamplePeriod
    {
      get { return sampleTimer.Interval; }
      set { sampleTimer.Interval = value; }
    } // end SamplePeriod()

    /// <summary>
    /// Gets or sets a value indicating whether to perform lookups of numeric values to text values.
    /// </summary>
    [DefaultValue(true)]
    public bool PerformLookups
    {
      get { return doLookups; }
      set { doLookups = value; }
    } // end PerformLookups()

    /// <summary>
    /// Gets or sets a value indicating whether to put a physical unity first before the name.
    /// </summary>
    [DefaultValue(false)]
    public bool UnitsBeforeNames
    {
      get { return doUnitsFirst; }
      set { doUnitsFirst = value; }
    } // end UnitsBeforeNames()

    /// <summary>
    /// Gets a reference to the list of PIDs this object is recording.
    /// </summary>
    public List<ModulePidRef> DataPidRefs
    {
      get { return dataPidRefs; }
    } // end DataPidRefs()

    /// <summary>
    /// Gets a reference to the list of recorded PIDs this object must supply as header comments.
    /// </summary>
    public List<ModulePidRef> HeaderPidRefs
    {
      get { return headerPidRefs; }
    } // end HeaderPidRefs()

    /// <summary>
    /// Gets a value indicating whether this object is currently recording.
    /// </summary>
    [Browsable(false)]
    public bool IsRecording
    {
      get { return isRecording; }
    } // end IsRecording()

    /// <summary>
    /// Gets a value indicating whether this object is currently paused.
    /// </summary>
    [Browsable(false)]
    public bool IsPaused
    {
      // Pause alone does not count as paused unless recording is also active.
      get { return isRecording && isPaused; }
    } // end IsPaused()

    private void ValidatePids()
    {
      // Start and resume fail early here, not later inside the save routine, when the connection
      // or any module or parameter is missing.
      if(connection == null)
        throw new NullReferenceException("Connection is null.");
      foreach(ModulePidRef pidRef in headerPidRefs)
      {
        ModulePidRef module = pidRef;
        if(connection.Database.TryFindModule(module.Module) == null)
          throw new Exception(string.Format("'{0}' module not found in database.", module.ToString()));
        if(connection.Database.TryFindPid(module.PidRef) == null)
          throw new Exception(string.Format("'{0}' parameter not found in database.", module.ToString()));
      }
      foreach(ModulePidRef pidRef in dataPidRefs)
      {
        ModulePidRef module = pidRef;
        if(connection.Database.TryFindModule(module.Module) == null)
          throw new Exception(string.Format("'{0}' module not found in database.", module.ToString()));
        if(connection.Database.TryFindPid(module.PidRef) == null)
          throw new Exception(string.Format("'{0}' parameter not found in database.", module.ToString()));
      }
    } // end ValidatePids()

    /// <summary>
    /// Start recording data.
    /// </summary>
    public void Start()
    {
      // Start clears earlier samples; StartOrResume alone keeps them for a resume after Pause.
      this.DiscardData();
      this.StartOrResume();
      // Reset the time so the user is presented a time of zero the first sample...
      stopWatch.Restart();
    } // end Start()

    /// <summary>
    /// Start recording or resume recording after a pause.
    /// </summary>
    public void StartOrResume()
    {
      ValidatePids();
      // A paused recording leaves the stopwatch running, so resumed timestamps continue and
      // include the time spent paused.
      if(!stopWatch.IsRunning)
      {
        stopWatch.Reset();
        stopWatch.Start();
      }
      isPaused = false;
      isRecording = true;
      sampleTimer.Enabled = true;
    } // end StartOrResume()

    /// <summary>
    /// Pause recording.
    /// </summary>
    public void Pause()
    {
      isPaused = true;
      sampleTimer.Enabled = false;
    } // end Pause()

    /// <summary>
    /// Stop recording.
    /// </summary>
    public void Stop()
    {
      isPaused = false;
      isRecording = false;
      sampleTimer.Enabled = false;
      // Reset also stops the stopwatch, so the next StartOrResume starts timing from zero.
      stopWatch.Reset();
      stopWatch.Stop();
    } // end Stop()
        
    /// <summary>
    /// Discard the data recorded so far.
    /// </summary>
    public void DiscardData()
    {
      lock (this)
      {
        dataSamples.Clear();
      } //  end lock
    } // end DiscardData()

    private void OnSample(object sender, EventArgs e)
    {
      lock (this)
      {
        if (this.dataValues != null && this.dataSamples != null)
        {
          // The array is cloned because the receive handler keeps writing into dataValues; each
          // sample must hold the values as they were at the tick.
          object[] values = (object[])dataValues.Clone();
          // Elapsed milliseconds from the stopwatch become the timestamp; a value is whatever was
          // last received, or null if nothing came yet.
          dataSamples.Add(new RecordingSample(stopWatch.ElapsedMilliseconds, values));
        }
      } // end lock
    } // end OnSample()

    private void OnReceiveGroupData(object src, ReceiveDataEventArgs e)
    {
      lock (this)
      {
        foreach (PidValue pidValue in e.PidValues)
        {
          // Incoming values are matched by source module and parameter; equality of ModulePidRef
          // decides which column they fill.
          ModulePidRef mpRef = new ModulePidRef(e.Source, new PidRef(pidValue.Pid));
          if (HeaderPidRefs.Contains(mpRef))
          {// Headers are static for the whole recording...
            // Header values are overwritten on every receive, so the file holds the latest value
            // seen before saving.
            headerValues[HeaderPidRefs.IndexOf(mpRef)] = pidValue.Value;
          }
          if (DataPidRefs.Contains(mpRef))
          {
            dataValues[DataPidRefs.IndexOf(mpRef)] = pidValue.Value;
          }
        } // end foreach
      } // end lock
    } // end OnReceiveGroupData()

    /// <summary>
    /// Save the recording so far to a file.
    /// </summary>
    /// <param name="fileName">The file to save to.</param>
    public void SaveTo(string fileName)
    {
      SaveTo(fileName, System.Text.Encoding.ASCII);
    } // end SaveTo()

    /// <summary>
    /// Save the recording so far to a file.
    /// </summary>
    /// <param name="fileName">The file to save to.</param>
    /// <param name="enc">The text encoding to use.</param>
    public void SaveTo(string fileName, Encoding enc)
    {
      // Overwrites an existing file; the using block disposes the writer even if writing throws.
      StreamWriter w = new StreamWriter(fileName, false, enc);
      // Numbers are written with a period, so a culture with a decimal comma does not split
      // them over two columns.
      System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
      using (w)
      {
         try
         {
            SaveTo(w);
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = culture;
         }
      } // end using
    } // end SaveTo()


    /// <summary>
    /// Write the recording to a text writer.
    /// </summary>
    /// <param name="writer">The text writer to write recording to.</param>
    public void SaveTo(TextWriter writer)
    {
      DateTime now = DateTime.Now;
      // The lock keeps sampling and receiving from changing samples or header values during the
      // write.
      lock(this)
      {
        writer.WriteLine("RECORDING");
        writer.WriteLine("Version 2");
        if (UnitsBeforeNames)
        {
          if (PerformLookups)
            writer.WriteLine("Format:,CSV-UBN-TXT");
          else
            writer.WriteLine("Format:,CSV-UBN");
        }
        else
        {
          if (PerformLookups)
            writer.WriteLine("Format:,CSV-TXT");
          else
            writer.WriteLine("Format:,CSV");
        } // end if UnitsBeforeNames
        writer.WriteLine("Source:,\"{0}\"", System.Reflection.Assembly.GetExecutingAssembly().FullName);
        // The "r" format writes the UTC time in RFC 1123 form, independent of local culture.
        writer.WriteLine("Date:,\"{0}\"", now.ToUniversalTime().ToString("r"));
        writer.WriteLine();

        // Write the header values into the file..
        for(int pidIndex = 0; pidIndex < headerPidRefs.Count; ++ pidIndex)
        {
          string units = string.Empty;
          Module module = connection.Database.FindModule(headerPidRefs[pidIndex].Module);
          Pid pid = connection.Database.FindPid(headerPidRefs[pidIndex].PidRef);
          if(pid.IsNumeric && (pid.Unit != null))
          {
            units = pid.Unit;
          }
          object val = headerValues[pidIndex];
          // Header values are formatted with three decimals and an empty placeholder for a missing
          // value.
          val = pid.GetDisplayString(val, PerformLookups, false, 3, "", "");
          writer.WriteLine("{0},{1},{2},{3}", module.FriendlyName, pid.Name, val, units);
        }
        writer.WriteLine();

        // Collect data about the columns of data we will have..
        Pid[] pidArray = new Pid[DataPidRefs.Count];
        // Column 0 is reserved for the time column, so these arrays hold one more slot than there
        // are data parameters.
        string[] modules = new string[1 + DataPidRefs.Count];
        string[] pidNames = new string[1 + DataPidRefs.Count];
        string[] units2 = new string[1 + DataPidRefs.Count];
        // Time special column.
        modules[0] = ""; pidNames[0] = "Time"; units2[0] = "s";
        // Fill in the other column names...
        for(int pidIndex = 0; pidIndex < DataPidRefs.Count; ++ pidIndex)
        { 
          Module module = connection.Database.FindModule(DataPidRefs[pidIndex].Module);
          pidArray[pidIndex] = connection.Database.FindPid(DataPidRefs[pidIndex].PidRef);
          string units = string.Empty;
          if(pidArray[pidIndex] != null)
            units = pidArray[pidIndex].Unit;
          modules[1 + pidIndex] = module.FriendlyName;
          // The column heading uses the configured parameter reference text, not the database
          // parameter name.
          pidNames[1 + pidIndex] = DataPidRefs[pidIndex].Pid;
          units2[1 + pidIndex] = units;
        }

        writer.WriteLine(string.Join(",", modules));
        if (UnitsBeforeNames)
        {
          writer.WriteLine(string.Join(",", units2));
          writer.WriteLine(string.Join(",", pidNames));
        }
        else
        {
          writer.WriteLine(string.Join(",", pidNames));
          writer.WriteLine(string.Join(",", units2));
        }

        // Write the recorded samples...
        for(int sampleIndex = 0; sampleIndex < dataSamples.Count; ++ sampleIndex)
        {
          string[] lineArray = new string[1 + DataPidRefs.Count];
          // Add the timestamp for the sequence into our array...
          RecordingSample sample = dataSamples[sampleIndex];
          // Milliseconds become seconds with three decimals, e.g. 12345 ms is written as 12.345.
          lineArray[0] = (sample.timestamp / 1000.0).ToString("0.000"); // This should show up as a number in the csv file.

          for(int column = 0; column < DataPidRefs.Count; ++ column)
          {
            // Sample arrays have 100 slots, but only the first DataPidRefs.Count columns are
            // written.
            lineArray[1 + column] = pidArray[column].GetDisplayString(sample.sample[column], PerformLookups, false, 3, "0", "0");
          } // end for column
          writer.WriteLine(string.Join(",", lineArray));
        } // end for sampleIndex
        // Closing here also closes a writer passed in by the caller, so it cannot be written to
        // after this call.
        writer.Close();
      } // end lock
    } // end SaveTo()
    #endregion
    #region Auxillary Types
    private class RecordingSample
    {
      public RecordingSample(long timestamp, object[] sample)
      {
        this.timestamp = timestamp;
        this.sample = sample;
      }

      public long timestamp;
      public object[] sample;
    } // end RecordingSample
    #endregion

    #region Members
    private List<RecordingSample> dataSamples;
    private List<ModulePidRef> dataPidRefs = new List<ModulePidRef>();
    private List<ModulePidRef> headerPidRefs = new List<ModulePidRef>();
    private AdvancedTimer sampleTimer;
    private object[] dataValues;
    private object[] headerValues;
    private Stopwatch stopWatch;
    private bool doLookups = true;
    private bool doUnitsFirst = false;
    private DataConnection connection;
    private bool isPaused = false;
    private bool isRecording = false;
    #endregion
  }  // end class Recorder
} // end namespace PIDMonitor.Data
