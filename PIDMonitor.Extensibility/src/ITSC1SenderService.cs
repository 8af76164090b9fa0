namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// This service provides control over the J1939/TSC1 message that
	/// PIDMonitor sends to vehicle control stations.
	/// </summary>
	public interface ITSC1SenderService
	{
		/// <summary>
		/// The mode picks what the TSC1 message controls; the setpoints are plain ints with no
		/// range checked here.
		/// </summary>
		void SetTSC1Mode( TSC1ControlMode mode );
		void SetTSC1SpeedSetpoint( int speed );
		void SetTSC1TorqueSetpoint( int torque );
	}

	public enum TSC1ControlMode
	{
		Disable,
		Speed,
		Torque,
		SpeedTorqueLimit
	}
}
