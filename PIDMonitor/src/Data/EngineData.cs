/*
 * Keeps the latest engine and ECU identity values reported over a J1939 data connection and
 * publishes them as read-only properties for listing and plotting. Setting Connection subscribes
 * OnReceivedGroupData to the connection's ReceivedGroupData event. Each call checks the source
 * address and group name and copies values from fixed slots of e.PidValues into private fields.
 * For the engine address, identity groups first set the process-wide Global.ECUType from ID
 * prefixes; after that, shared groups are read for every family and a family-specific switch reads
 * the rest, so one value can come from different groups on different families. The IDataService
 * and IPlotInfoService members find properties through their IsData, Plottable, per-family and
 * UseAxis attributes, and ShouldPlot reads the same global ECUType, so plotting follows whichever
 * family the handler detected.
 */
using System;
using System.Collections.Generic;

namespace PIDMonitor.Data
{
    /// <summary>
    /// Each DefineAxis gives an axis key, a unit label, a minimum and a maximum, and GetAxes turns
    /// every one of them into an AxisDef. Properties point at an axis only through the key string
    /// in UseAxis, so renaming a key here means changing each matching UseAxis string as well. For
    /// example, "torque" spans -100 to 500 Nm and is shared by ActualEngineTorque and
    /// ActualVehicleTorque, so both plot on one scale. A key used in UseAxis must match one defined
    /// here for the two sides to pair up.
    /// </summary>
    [DefineAxis("torque", "Nm", -100.0, 500.0)] // Torque requested and estimated Nm, ActualEngineTorque
    [DefineAxis("batt", "V", 0.0, 18.00)] // batttery voltage and sensor supply voltage (for throttle sensors)
    [DefineAxis("press1", "kPaa", 0.0, 500.0)] // FuelPressure
    [DefineAxis("temp", "°C", -40.0, 120.0)] // oil and water temp
    [DefineAxis("gps", "g/sec", 0.0, 325.0)] // FuelMassFlwRate
    [DefineAxis("5V", "V", 0.0, 10.0)] // throttle, rear O2 sensor voltages
    [DefineAxis("%abs", "%", 0.0, 100.0)] // absolute percentage 0 - 100, e.g. throttle pos, rear O2 heater duty cycle
    [DefineAxis("%corr", "%", -25.0, 25.0)] // O2 sensor, injection correction +- some percentage, e.g. rear O2 correction
    [DefineAxis("%rel", "%", -125.0, 125.0)] // relative percentages e.g. ActualEngineTorquePercent
    [DefineAxis("O2V", "V", 0.0, 1.0)] // O2V
    [DefineAxis("kgph1", "kg/hr", 0.0, 200.0)]//AirFlow
    [DefineAxis("kgph2", "kg/hr", 0.0, 15.0)]//FuelFlow
    [DefineAxis("rpm", "rpm", 0.0, 3000.0)]//engine speeds    
    [DefineAxis("degBTDC", "°bTDC", -100.0, 500.0)]//ignition timing    
    [DefineAxis("press2", "kPag", 0.0, 500.0)]//oil pressure    
    [DefineAxis("press3", "kPaa", 0.0, 100.0)]//air pressure    
    [DefineAxis("ms", "ms", 0.0, 50.0)]//injection time    
    class EngineData : System.ComponentModel.Component, PIDMonitor.Extensibility.IDataService, PIDMonitor.Extensibility.IPlotInfoService
    {
        /// <summary>
        /// Calls ResetData so that string fields start as empty strings rather than null before any
        /// message arrives. No connection is attached yet, so values stay at these defaults until
        /// Connection is set.
        /// </summary>
        public EngineData()
        {
            ResetData();
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the reset has already run when the
        /// component joins the container. After Add, the container holds this component and
        /// disposes it together with its other components.
        /// </summary>
        public EngineData(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }
        /// <summary>
        /// Resets all data
        /// </summary>
        public void ResetData()
        {
            // Sets numeric fields to 0, string fields to empty and the two ID arrays to null. It
            // changes neither the connection nor the global ECUType. After a reset the handler
            // therefore keeps routing messages by the family it found earlier and does not return
            // to the identification step.
            engineSpeed = 0.0;
            desiredEngineSpeed = 0.0;
            actualEngineTorquePercent = 0.0;
            requestedEngineTorque = 0.0;
            coolantTemp = 0.0;
            engFuelTemp = 0.0;
            airTemp = 0.0;
            oilPressure = 0.0;
            manifoldPressure = 0.0;
            manifoldPressureHD = 0.0;
            oxySensorBank1 = 0.0;
            oxySensorBank2 = 0.0;
            lambdaFeedbackBank1 = 0.0;
            lambdaFeedbackBank2 = 0.0;
            bLMBank1 = 0.0;
            bLMBank2 = 0.0;
            fuelPressure = 0.0;
            fuelAbsolutePressure = 0.0;
            // Empty strings match the DefaultValue("") declared on these string properties, so a
            // property grid treats freshly reset text values as defaults.
            lambdaControlModeBank1 = string.Empty;
            lambdaControlModeBank2 = string.Empty;
            injTimeBank1 = 0.0;
            injTimeBank2 = 0.0;
            fuelFlow = 0.0;
            airFlow = 0.0;
            engineLoad = 0.0;
            actualIngnitionAdvance = 0.0;
            desiredIgnitionAdvance = 0.0;
            batteryVoltage = 0.0;
            torqueControlMode = string.Empty;
            actualEngineTorque = 0.0;
            actualVehicleTorque = 0.0;
            pedalPosition = 0.0;
            pedalSensor1Voltage = 0.0;
            pedalSensor2Voltage = 0.0;
            throttlePosition = 0.0;
            throttleSensor1Voltage = 0.0;
            throttleSensor2Voltage = 0.0;
            powerSupply1Voltage = 0.0;
            powerSupply2Voltage = 0.0;
            totalHours = 0.0;
            totalRevs = 0.0;
            rearO2Voltage = 0.0;
            rearO2HeaterDutyCycle = 0.0;
            rearO2ControlState = string.Empty;
            rearO2ControlCorrection = 0.0;
            softwareID = string.Empty;
            // Null matches DefaultValue(null) on ComponentID. Readers of ComponentID and EcuId
            // must allow for null until the matching identity group has arrived.
            componentID = null;
            engineSize = 0.0;
            fuelType = string.Empty;
            fuelTypes = string.Empty;
            calibrationVersion = string.Empty;
            ecuId = null;
            actualFCVDutyCycle = 0.0;
            certVersion = string.Empty;
            hardwareVersion = 0.0;
            airMassFlow = 0.0;
            longTermFuelTrimB1 = 0.0;
            longTermFuelTrimB2 = 0.0;
            shortTermFuelTrimB1 = 0.0;
            shortTermFuelTrimB2 = 0.0;
            oxyClosedLoopB1 = string.Empty;
            oxyClosedLoopB2 = string.Empty;
            reqEngineControlMode = string.Empty;
            engSpeedGovernerGainAdjust = 0.0;
            sensorSupplyVoltage1 = 0.0;
            sensorSupplyVoltage2 = 0.0;
            fuelMassFlowRate = 0.0;
            torqueLimitFeature = string.Empty;
            engFuelActuator1Control = 0.0;
            dualFuelMode = string.Empty;
            fuelPress = 0.0;
            fuelTemp = 0.0;
            calibrationID = string.Empty;
            camWAngle = 0.0;
            ignitionCycleCounter = 0.0;
            ecapTargetDeltaPressure = 0.0;
        }
        /// <summary>
        /// Gets or sets the J1939 connection from where to receive data
        /// </summary>
        [System.ComponentModel.DefaultValue(null), System.ComponentModel.Category("J1939")]
        public SelleZo.J1939.Data.DataConnection Connection
        {
            get
            { return this.connection; }
            set
            {
                // Detaches from the old connection first, so it stops updating these values after
                // the switch.
                if (this.connection != null)
                    this.connection.ReceivedGroupData -= new EventHandler<SelleZo.J1939.Data.ReceiveDataEventArgs>(OnReceivedGroupData);
                // When the same connection is assigned again, the removal above and the addition
                // below cancel out. A handler for the same target and method counts as equal for
                // removal, so the handler is never attached twice.
                this.connection = value;
                // A null value leaves the component with no event source, and the values stay as
                // they were last received.
                if (this.connection != null)
                    this.connection.ReceivedGroupData += new EventHandler<SelleZo.J1939.Data.ReceiveDataEventArgs>(OnReceivedGroupData);
            }
        }
        /// <summary>
        /// The attributes on each value property drive the services further down. Plottable makes a
        /// property visible to GetParametereAxis and is required by ShouldPlot. The S3000, MEFI5,
        /// MEFI6 and A36 markers decide ShouldPlot once a family is known. UseAxis names a
        /// DefineAxis key. IsData puts the property into GetValueNames. DefaultValue and Category
        /// serve the property grid. Engine speed comes from EEC1 slot 3 for every identified
        /// family.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("rpm"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double EngineSpeed
        {
            get { return this.engineSpeed; }
        }
        /// <summary>
        /// Taken from EEC3 slot 1 for every identified family, and drawn on the same rpm axis as
        /// EngineSpeed (0 to 3000).
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("rpm"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double DesiredEngineSpeed
        {
            get { return this.desiredEngineSpeed; }
        }
        /// <summary>
        /// Read from EEC1 slot 2. On MEFI5 and MEFI6 the raw value 130 is shown as 0. Plotted on
        /// the %rel axis, which runs from -125 to 125.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("%rel"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ActualEngineTorquePercent
        {
            get { return this.actualEngineTorquePercent; }
        }
        /// <summary>
        /// Backed by the field requestedEngineTorque, which EEC1 slot 1 fills. The MEFI rule that
        /// turns 130 into 0 applies to it as well.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("%rel"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double RequestedEngineTorquePercent
        {
            get { return this.requestedEngineTorque; }
        }
        /// <summary>
        /// Coolant temperature is read from ET1 slot 0 for every identified family and plotted on
        /// the temp axis, which runs from -40 to 120 °C.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double CoolantTemp
        {
            get { return this.coolantTemp; }
        }
        /// <summary>
        /// Read from ET1 slot 1. It has no S3000Plottable marker, so ShouldPlot returns false for
        /// it once the family is S3000, even though the value is still updated.
        /// </summary>
        [Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double EngFuelTemp
        {
            get { return this.engFuelTemp; }
        }
        /// <summary>
        /// Both branches of the InletExhaustConditions1 case fill this from slot 1, so every family
        /// gets air temperature from that group.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double AirTemp
        {
            get { return this.airTemp; }
        }
        /// <summary>
        /// Read from EFLP1 slot 1 for every identified family. Plotted on press2, a gauge-pressure
        /// axis from 0 to 500 kPag.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("press2"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double OilPressure
        {
            get { return this.oilPressure; }
        }
        /// <summary>
        /// On non-A36 families this comes from InletExhaustConditions1 slot 2. On A36 it is a copy
        /// of ManifoldPressureHD from InletExhaustConditions2. Both are plotted on press3, 0 to 100
        /// kPaa.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("press3"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ManifoldPressure
        {
            get { return this.manifoldPressure; }
        }
        /// <summary>
        /// Only A36 fills this. It carries IsData but not Plottable, so GetValue returns it,
        /// ShouldPlot returns false for it and GetParametereAxis throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ManifoldPressureHD
        {
            get { return this.manifoldPressureHD; }
        }        
        /// <summary>
        /// On S3000 and A36 this comes from HEGO slot 0. On MEFI5 and MEFI6 it comes from
        /// PreCatO2SensorBank1 slot 1. Plotted on the O2V axis from 0 to 1 V.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("O2V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double OxySensorBank1
        {
            get { return this.oxySensorBank1; }
        }
        /// <summary>
        /// Only the HEGO group fills this, so it is only updated on S3000 and A36. Those are also
        /// the only two families whose plot markers it carries.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("O2V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double OxySensorBank2
        {
            get { return this.oxySensorBank2; }
        }
        /// <summary>
        /// Three sources: S3000 reads it directly from ClosedLoopFuelControl, MEFI families compute
        /// it from the short-term correction and BLM, and A36 copies the short-term trim into it.
        /// It has no A36Plottable marker, so on A36 it is not plotted even though it is filled.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double LambdaFeedbackBank1
        {
            get { return this.lambdaFeedbackBank1; }
        }
        /// <summary>
        /// Filled by ClosedLoopFuelControl on S3000 and by the bank 2 trim copy on A36. The MEFI
        /// PreCatO2SensorBank2 case stores nothing here.
        /// </summary>
        [Plottable, S3000Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double LambdaFeedbackBank2
        {
            get { return this.lambdaFeedbackBank2; }
        }
        /// <summary>
        /// Read from PreCatO2SensorBank1 slot 2 on MEFI families. On A36 it holds a copy of the
        /// long-term trim. The MEFI correction formula for LambdaFeedbackBank1 divides by this
        /// value plus 100.
        /// </summary>
        [Plottable, MEFI5Plottable, MEFI6Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double BLMBank1
        {
            get { return this.bLMBank1; }
        }
        /// <summary>
        /// Only the A36 bank 2 trim copy writes this. It is listed as data but never plotted.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double BLMBank2
        {
            get { return this.bLMBank2; }
        }
        /// <summary>
        /// A string value. GetValue rejects it because only double properties pass, but
        /// GetValueNames still lists it. S3000, MEFI and A36 each write it from a different group.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string LambdaControlModeBank1
        {
            get { return this.lambdaControlModeBank1; }
        }
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string LambdaControlModeBank2
        {
            get { return this.lambdaControlModeBank2; }
        }

        /// <summary>
        /// Filled from a different group depending on the family (see EngineFuelParams,
        /// CanisterPurge and DaqPacket0). It carries MEFI5Plottable, while InjTimeBank2 does not,
        /// because EngineFuelParams, the only bank 2 source, is skipped for MEFI5.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("ms"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double InjTimeBank1
        {
            get { return this.injTimeBank1; }
        }
        /// <summary>
        /// Read from EngineFuelParams slot 1 on S3000, MEFI6 and A36. Plotted on the ms axis from 0
        /// to 50 ms.
        /// </summary>
        [Plottable, S3000Plottable, MEFI6Plottable, A36Plottable, UseAxis("ms"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double InjTimeBank2
        {
            get { return this.injTimeBank2; }
        }
        /// <summary>
        /// On S3000 and A36 this comes from EngineFuelParams slot 2. On MEFI5 it comes from
        /// FuelConsumption. On MEFI6 both groups write it, so whichever of the two arrived last is
        /// the value shown.
        /// </summary>
        [Plottable, S3000Plottable, MEFI6Plottable, A36Plottable, UseAxis("kgph2"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double FuelFlow
        {
            get { return this.fuelFlow; }
        }
        /// <summary>
        /// Read from EngineFuelParams slot 3 on S3000, MEFI6 and A36. Plotted on kgph1 (0 to 200
        /// kg/hr), the same axis as AirMassFlow.
        /// </summary>
        [Plottable, S3000Plottable, MEFI6Plottable, UseAxis("kgph1"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double AirFlow
        {
            get { return this.airFlow; }
        }

        /// <summary>
        /// EEC2 slot 4 fills this only on S3000 and A36, so on MEFI families it stays at its reset
        /// value.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double EngineLoad
        {
            get { return this.engineLoad; }
        }

        /// <summary>
        /// Read from IT6 slot 1 for every identified family. Plotted on the degBTDC axis from -100
        /// to 500.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("degBTDC"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ActualIngnitionAdvance
        {
            get { return this.actualIngnitionAdvance; }
        }
        /// <summary>
        /// IT6 slot 0 fills this only on S3000 and A36, which are also the only families whose plot
        /// markers it carries.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("degBTDC"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double DesiredIgnitionAdvance
        {
            get { return this.desiredIgnitionAdvance; }
        }
        /// <summary>
        /// VehicleElectricalPotential slot 2 on A36, slot 0 on other families. Plotted on the batt
        /// axis from 0 to 18 V.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("batt"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double BatteryVoltage
        {
            get { return this.batteryVoltage; }
        }
        /// <summary>
        /// A string copied from EEC1 slot 0 on every identified family. It is not plottable and
        /// GetValue rejects it.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string TorqueControlMode
        {
            get { return this.torqueControlMode; }
        }

        /// <summary>
        /// On S3000 and A36 this comes from EngineTorque slot 2. On MEFI5 and MEFI6 it comes from
        /// EngineTorqueData slot 1. Each family reads a different group, so the two never overwrite
        /// each other.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("torque"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ActualEngineTorque
        {
            get { return this.actualEngineTorque; }
        }
        /// <summary>
        /// Read from EngineTorque slot 1, only on S3000 and A36.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("torque"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ActualVehicleTorque
        {
            get { return this.actualVehicleTorque; }
        }
        /// <summary>
        /// Read from EEC2 slot 3 for every identified family. Plotted on %abs from 0 to 100.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double PedalPosition
        {
            get { return this.pedalPosition; }
        }
        /// <summary>
        /// On S3000 and A36 this comes from ThrottleVoltages slot 2. On MEFI families it comes from
        /// PedalVoltages slot 0. Plotted on the 5V axis, which runs from 0 to 10 V.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double PedalSensor1Voltage
        {
            get { return this.pedalSensor1Voltage; }
        }
        /// <summary>
        /// ThrottleVoltages slot 3 on S3000 and A36, PedalVoltages slot 1 on MEFI families.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double PedalSensor2Voltage
        {
            get { return this.pedalSensor2Voltage; }
        }

        /// <summary>
        /// Read from FuelEconomy slot 0 for every identified family.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ThrottlePosition
        {
            get { return this.throttlePosition; }
        }
        /// <summary>
        /// On S3000 and A36 this comes from ThrottleVoltages slot 0. On MEFI families it comes from
        /// TPSVoltages slot 0.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ThrottleSensor1Voltage
        {
            get { return this.throttleSensor1Voltage; }
        }
        /// <summary>
        /// ThrottleVoltages slot 1 on S3000 and A36, TPSVoltages slot 1 on MEFI families.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ThrottleSensor2Voltage
        {
            get { return this.throttleSensor2Voltage; }
        }
        /// <summary>
        /// EFLP1 slot 0 on non-A36 families. On A36 it is the GaseousFuelPressure value copied from
        /// FuelAbsolutePressure. Plotted on press1 from 0 to 500 kPaa.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("press1"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double FuelPressure
        {
            get { return this.fuelPressure; }
        }
        /// <summary>
        /// Only A36 fills this. Its marker set matches: Plottable and A36Plottable only.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("press1"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double FuelAbsolutePressure
        {
            get { return this.fuelAbsolutePressure; }
        }

        /// <summary>
        /// Read from SystemVoltages slot 0, which only the S3000 switch handles.
        /// </summary>
        [Plottable, S3000Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double PowerSupply1Voltage
        {
            get { return this.powerSupply1Voltage; }
        }
        [Plottable, S3000Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double PowerSupply2Voltage
        {
            get { return this.powerSupply2Voltage; }
        }
        /// <summary>
        /// Read from EngineHoursRevs slot 0 for every identified family. It is data only and not
        /// plotted.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double TotalHours
        {
            get { return this.totalHours; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double TotalRevs
        {
            get { return this.totalRevs; }
        }
        /// <summary>
        /// On S3000 and A36 this comes from RO2 slot 0. On MEFI families it comes from RearO2 slot
        /// 0. Plotted on O2V from 0 to 1 V.
        /// </summary>
        [Plottable, S3000Plottable, MEFI5Plottable, MEFI6Plottable, A36Plottable, UseAxis("O2V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double RearO2Voltage
        {
            get { return this.rearO2Voltage; }
        }
        /// <summary>
        /// Read from RO2 slot 1 on S3000 and A36. Plotted on %abs from 0 to 100.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double RearO2HeaterDutyCycle
        {
            get { return this.rearO2HeaterDutyCycle; }
        }
        /// <summary>
        /// A string from RO2 slot 2 on S3000 and A36.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string RearO2ControlState
        {
            get { return this.rearO2ControlState; }
        }
        /// <summary>
        /// Read from RO2 slot 3 on S3000 and A36. Plotted on %corr from -25 to 25.
        /// </summary>
        [Plottable, S3000Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double RearO2ControlCorrection
        {
            get { return this.rearO2ControlCorrection; }
        }
        /// <summary>
        /// Read from EngineGasFlowRate slot 1, only on A36.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("kgph1"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double AirMassFlow
        {
            get { return this.airMassFlow; }
        }

        /// <summary>
        /// The A36 EngineExhaustO2FuelTrimB1 group fills this and also copies it into BLMBank1. The
        /// four fuel trim properties here all plot on %corr from -25 to 25.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double LongTermFuelTrimB1
        {
            get { return this.longTermFuelTrimB1; }
        }
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double LongTermFuelTrimB2
        {
            get { return this.longTermFuelTrimB2; }
        }
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ShortTermFuelTrimB1
        {
            get { return this.shortTermFuelTrimB1; }
        }
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ShortTermFuelTrimB2
        {
            get { return this.shortTermFuelTrimB2; }
        }
        /// <summary>
        /// A string from slot 2 of the A36 bank 1 trim group. The same string is copied into
        /// LambdaControlModeBank1.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string OxyClosedLoopB1
        {
            get { return this.oxyClosedLoopB1; }
        }
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string OxyClosedLoopB2
        {
            get { return this.oxyClosedLoopB2; }
        }
        /// <summary>
        /// A string from GeneratorControl1 slot 0, only on A36.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string ReqEngineControlMode
        {
            get { return this.reqEngineControlMode; }
        }
        /// <summary>
        /// Read from GeneratorControl1 slot 1 on A36 and plotted on %corr.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double EngSpeedGovernerGainAdjust
        {
            get { return this.engSpeedGovernerGainAdjust; }
        }
        /// <summary>
        /// Read from SensorSupplyVoltage slot 0 on A36. Plotted on the batt axis (0 to 18 V), not
        /// the 5V axis.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("batt"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double SensorSupplyVoltage1
        {
            get { return this.sensorSupplyVoltage1; }
        }
        [Plottable, A36Plottable, UseAxis("batt"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double SensorSupplyVoltage2
        {
            get { return this.sensorSupplyVoltage2; }
        }
        /// <summary>
        /// Written in three ways. During identification it is stored raw. On S3000 it is refreshed
        /// raw. On A36 it is rebuilt from split parts of the received string.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string SoftwareID
        {
            get { return this.softwareID; }
        }
        /// <summary>
        /// Returns the stored array itself, so a caller that changes an element changes the stored
        /// value. It is null until a ComponentIDGroup message has been handled.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(null), System.ComponentModel.Category("ECU Identity")]
        public string[] ComponentID
        {
            get { return this.componentID; }
        }
        /// <summary>
        /// S3000 reads this directly from S3000_DM19 slot 3. A36 computes it from three digits of
        /// CalibrationID in A36_DM19.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("ECU Identity")]
        public double EngineSize
        {
            get { return this.engineSize; }
        }
        /// <summary>
        /// S3000 takes this from S3000_DM19 slot 4, A36 from A36_DM19 slot 3. MEFI families get the
        /// same string as DualFuelMode through FuelPressTempData.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string FuelType
        {
            get { return this.fuelType; }
        }
        /// <summary>
        /// A string from EEC14 slot 1, only on A36.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string FuelTypes
        {
            get { return this.fuelTypes; }
        }
        /// <summary>
        /// Read from EEC14 slot 0 on A36. Listed under ECU Identity, but it is plottable on gps, 0
        /// to 325 g/sec.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("gps"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("ECU Identity")]
        public double FuelMassFlowRate
        {
            get { return this.fuelMassFlowRate; }
        }
        /// <summary>
        /// S3000 reads this from S3000_DM19 slot 1 and MEFI families from MEFI_DM19 slot 1.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string CalibrationVersion
        {
            get { return this.calibrationVersion; }
        }
        /// <summary>
        /// Same ownership as ComponentID: the getter returns the stored array, which some handlers
        /// also change in place.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(null), System.ComponentModel.Category("ECU Identity")]
        public string[] EcuId
        {
            get { return this.ecuId; }
        }
        /// <summary>
        /// Read from DaqPacket0 slot 0 on MEFI families. On MEFI6 the same reading also becomes
        /// InjTimeBank1.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ActualFCVDutyCycle
        {
            get { return this.actualFCVDutyCycle; }
        }
        /// <summary>
        /// A single character taken from CalibrationID in A36_DM19, stored as a string.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string CertVersion
        {
            get { return this.certVersion; }
        }
        /// <summary>
        /// Derived from two characters of CalibrationID in A36_DM19. When the ID has 15 or fewer
        /// characters it is 0.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(null), System.ComponentModel.Category("ECU Identity")]
        public double HardwareVersion
        {
            get { return this.hardwareVersion; }
        }
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string TorqueLimitFeature
        {
            get { return this.torqueLimitFeature; }
        }
        /// <summary>
        /// Read from EngineThrottleFuelActuatorControl slot 0, only on A36.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double EngFuelActuator1Control
        {
            get { return this.engFuelActuator1Control; }
        }
        /// <summary>
        /// Read from FuelPressTempData slot 3 on MEFI families. The same assignment also sets
        /// FuelType to this value.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Engine Data")]
        public string DualFuelMode
        {
            get { return this.dualFuelMode; }
        }
        /// <summary>
        /// Read from FuelPressTempData slot 5 on MEFI families. It is a separate field from
        /// FuelPressure, which comes from EFLP1 or GaseousFuelPressure.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double FuelPress
        {
            get { return this.fuelPress; }
        }
        /// <summary>
        /// Read from FuelPressTempData slot 7 on MEFI families.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double FuelTemp
        {
            get { return this.fuelTemp; }
        }
        /// <summary>
        /// The raw string from A36_DM19 slot 1. EngineSize, CertVersion and HardwareVersion are all
        /// cut from fixed positions of it.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("ECU Identity")]
        public string CalibrationID
        {
            get { return this.calibrationID; }
        }
        /// <summary>
        /// Read from DaqPacket1 slot 0 on MEFI families.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double CAMWAngle
        {
            get { return this.camWAngle; }
        }
        /// <summary>
        /// Read from DM20 slot 0, only on A36. Grouped under Misc in the property grid.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Misc")]
        public double IgnitionCycleCounter
        {
            get { return this.ignitionCycleCounter; }
        }
        /// <summary>
        /// The ECAP_ values are filled only from messages at source address 235, and only while the
        /// global CanModule is ECAP. This one is ECAPMON1 slot 0. They carry A36Plottable, so
        /// ShouldPlot returns false for them on S3000 and MEFI families.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("press3"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_TargetDeltaPressure
        {
            get { return this.ecapTargetDeltaPressure; }
        }
        /// <summary>
        /// Read from ECAPMON1 slot 1 and plotted on %abs.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_TargetPosition
        {
            get { return this.ecapTargetPosition; }
        }
        /// <summary>
        /// Read from ECAPMON1 slot 2. It shares the press3 axis with ECAP_TargetDeltaPressure, so
        /// target and measured values line up on one scale.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("press3"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MeasuredDeltaPressure
        {
            get { return this.ecapMeasuredDeltaPressure; }
        }
        /// <summary>
        /// Read from ECAPMON1 slot 3 and plotted on %abs alongside ECAP_TargetPosition.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("%abs"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MeasuredPosition
        {
            get { return this.ecapMeasuredPosition; }
        }
        [Plottable, A36Plottable, UseAxis("A"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MotorCurrent
        {
            get { return this.ecapMotorCurrent; }
        }
        /// <summary>
        /// Read from ECAPMON2 slot 1. It is data only and not plotted.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MotorCurrentMax
        {
            get { return this.ecapMotorCurrentMax; }
        }
        /// <summary>
        /// Read from ECAPMON2 slot 2 and plotted on %corr.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("%corr"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MotorDutyCycle
        {
            get { return this.ecapMotorDutyCycle; } 
        }
        [Plottable, A36Plottable, UseAxis("count"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MotorSpan
        {
            get { return this.ecapMotorSpan; }
        }
        /// <summary>
        /// Read from ECAPMON2 slot 4 and plotted on press3.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("press3"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_PressSensorCorr
        {
            get { return this.ecapPressSensorCorr; }
        }
        /// <summary>
        /// A string from ECAPMON2 slot 5. GetValue rejects it because its type is string.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_OperatingMode
        {
            get { return this.ecapOperatingMode; }
        }
        /// <summary>
        /// The sixteen ECAP_Fault properties are strings taken in order from ECAPDIAG slots 0 to
        /// 15. This first one is slot 0. They are listed as data but are neither plottable nor
        /// readable through GetValue.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultUnderVOverTHall
        {
            get { return this.ecapFaultUnderVOverTHall; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultShortGndSpplyWndng
        {
            get { return this.ecapFaultShortGndSpplyWndng; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultMotorStuckUnresp
        {
            get { return this.ecapFaultMotorStuckUnresp; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultZeroTO
        {
            get { return this.ecapFaultZeroTO; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultSpanLow
        {
            get { return this.ecapFaultSpanLow; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultSpanHigh
        {
            get { return this.ecapFaultSpanHigh; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultAddressStrapChanged
        {
            get { return this.ecapFaultAddressStrapChanged; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultDeltaPPlausMax
        {
            get { return this.ecapFaultDeltaPPlausMax; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultDeltaPPlausMin
        {
            get { return this.ecapFaultDeltaPPlausMin; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultOverV
        {
            get { return this.ecapFaultOverV; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultUnderV
        {
            get { return this.ecapFaultUnderV; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultCommandTO
        {
            get { return this.ecapFaultCommandTO; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultCommandMax
        {
            get { return this.ecapFaultCommandMax; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultDeltaPAboveControl
        {
            get { return this.ecapFaultDeltaPAboveControl; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultDeltaPBelowControl
        {
            get { return this.ecapFaultDeltaPBelowControl; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_FaultCalMismatch
        {
            get { return this.ecapFaultCalMismatch; }
        }
        /// <summary>
        /// Read from ECAPDIAG slot 16 and plotted on the 5V axis.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("5V"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_KeyPowerVoltage
        {
            get { return this.ecapKeyPowerVoltage; }
        }
        /// <summary>
        /// Read from ECAPDIAG slot 17 and plotted on temp from -40 to 120 °C.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_MotorTemp
        {
            get { return this.ecapMotorTemp; }
        }
        /// <summary>
        /// A string from ECAPDIAG slot 18.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_MotorTempStatus
        {
            get { return this.ecapMotorTempStatus; }
        }
        /// <summary>
        /// Backed by the field majorVersion, which has no ecap prefix, and filled from ECAPVER slot
        /// 0. The three version parts are kept as separate strings.
        /// </summary>
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_MajorVersion
        {
            get { return this.majorVersion; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_IntVersion
        {
            get { return this.intVersion; }
        }
        [IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public string ECAP_MinorVersion
        {
            get { return this.minorVersion; }
        }
        /// <summary>
        /// The six FUELINFO2 values are filled in slot order 0 to 5 from messages at address 235.
        /// This one is slot 0.
        /// </summary>
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineFuelFlowRate1
        {
            get { return this.engineFuelFlowRate1; }
        }
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineFuelFlowRate2
        {
            get { return this.engineFuelFlowRate2; }
        }
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineFuelValve1Position
        {
            get { return this.engineFuelValve1Position; }
        }
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineFuelValve2Position
        {
            get { return this.engineFuelValve2Position; }
        }
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineReqFuelValve1Pos
        {
            get { return this.engineReqFuelValve1Pos; }
        }
        [Plottable, A36Plottable, UseAxis("temp"), IsData, System.ComponentModel.DefaultValue(0.0), System.ComponentModel.Category("Engine Data")]
        public double ECAP_EngineReqFuelValve2Pos
        {
            get { return this.engineReqFuelValve2Pos; }
        }
        #region Private data
        /// <summary>
        /// Changed only through the Connection setter, which keeps the event subscription in step
        /// with this field.
        /// </summary>
        SelleZo.J1939.Data.DataConnection connection = null;
        /// <summary>
        /// The value fields below are written only by ResetData and OnReceivedGroupData, and each
        /// is read back through its matching get-only property.
        /// </summary>
        double engineSpeed;//rpm r
        double desiredEngineSpeed;//rpm r
        double actualEngineTorquePercent;//r
        /// <summary>
        /// Holds the value published as RequestedEngineTorquePercent.
        /// </summary>
        double requestedEngineTorque;//r
        double coolantTemp;
        double engFuelTemp;
        double airTemp;
        double oilPressure;
        double manifoldPressure;
        double manifoldPressureHD;
        double oxySensorBank1;
        double oxySensorBank2;
        double lambdaFeedbackBank1;
        double lambdaFeedbackBank2;
        double bLMBank1;
        double bLMBank2;
        /// <summary>
        /// FuelPressure and FuelAbsolutePressure are separate from fuelPress, which only the MEFI
        /// FuelPressTempData group fills.
        /// </summary>
        double fuelPressure;//kPa
        double fuelAbsolutePressure;//kPa
        string lambdaControlModeBank1;
        string lambdaControlModeBank2;
        double injTimeBank1;//ms
        double injTimeBank2;//ms
        double fuelFlow;//kg/h
        double airFlow;//kg/h
        double engineLoad;
        double actualIngnitionAdvance;//Deg.BTDC
        double desiredIgnitionAdvance;//Deg.BTDC
        double batteryVoltage;//V
        string torqueControlMode;
        double actualEngineTorque;//Nm r
        double actualVehicleTorque;//Nm r
        double pedalPosition;
        double pedalSensor1Voltage;//V
        double pedalSensor2Voltage;//V
        double throttlePosition;
        double throttleSensor1Voltage;//V
        double throttleSensor2Voltage;//V
        double powerSupply1Voltage;//V
        double powerSupply2Voltage;//V
        double rearO2Voltage;//V
        double rearO2HeaterDutyCycle;
        string rearO2ControlState;
        double rearO2ControlCorrection;//%
        double totalHours;
        double totalRevs;
        string softwareID;
        /// <summary>
        /// Null until a ComponentIDGroup message arrives. It may then hold the array taken straight
        /// from the message.
        /// </summary>
        string[] componentID;
        double engineSize;
        string fuelType;
        string fuelTypes;
        string calibrationVersion;
        string[] ecuId;
        double actualFCVDutyCycle;
        string certVersion;
        double hardwareVersion;
        double airMassFlow;
        double longTermFuelTrimB1;
        double longTermFuelTrimB2;
        double shortTermFuelTrimB1;
        double shortTermFuelTrimB2;
        string oxyClosedLoopB1;
        string oxyClosedLoopB2;
        string reqEngineControlMode;
        double engSpeedGovernerGainAdjust;
        double sensorSupplyVoltage1;//V
        double sensorSupplyVoltage2;//V
        double fuelMassFlowRate;//g/sec
        string torqueLimitFeature;
        double engFuelActuator1Control;
        string dualFuelMode;
        double fuelPress;//kPa
        double fuelTemp;
        string calibrationID;
        double camWAngle;
        double ignitionCycleCounter;
        /// <summary>
        /// The ECAP and FUELINFO2 fields start at the language defaults, 0 for doubles and null for
        /// strings, until a message from address 235 fills them.
        /// </summary>
        double ecapTargetDeltaPressure;
        double ecapTargetPosition;
        double ecapMeasuredDeltaPressure;
        double ecapMeasuredPosition;
        double ecapMotorCurrent;
        double ecapMotorCurrentMax;
        double ecapMotorDutyCycle;
        double ecapMotorSpan;
        double ecapPressSensorCorr;
        string ecapOperatingMode;
        string ecapFaultUnderVOverTHall;
        string ecapFaultShortGndSpplyWndng;
        string ecapFaultMotorStuckUnresp;
        string ecapFaultZeroTO;
        string ecapFaultSpanLow;
        string ecapFaultSpanHigh;
        string ecapFaultAddressStrapChanged;
        string ecapFaultDeltaPPlausMax;
        string ecapFaultDeltaPPlausMin;
        string ecapFaultOverV;
        string ecapFaultUnderV;
        string ecapFaultCommandTO;
        string ecapFaultCommandMax;
        string ecapFaultDeltaPAboveControl;
        string ecapFaultDeltaPBelowControl;
        string ecapFaultCalMismatch;
        double ecapKeyPowerVoltage;
        double ecapMotorTemp;
        string ecapMotorTempStatus;
        string majorVersion;
        string intVersion;
        string minorVersion;
        double engineFuelFlowRate1;
        double engineFuelFlowRate2;
        double engineFuelValve1Position;
        double engineFuelValve2Position;
        double engineReqFuelValve1Pos;
        double engineReqFuelValve2Pos;

        /// <summary>
        /// receives the group data from the connection
        /// </summary>
        /// <param name="src">the data connection</param>
        /// <param name="e"></param>
        void OnReceivedGroupData(object src, SelleZo.J1939.Data.ReceiveDataEventArgs e)
        {
            // Only the A36 SoftwareIDGroup case assigns and reads this.
            string swId;// Hold the SOFTWARE ID strings for later usage
            // check that it is an engine address
            if (e.Source.Address == SelleZo.J1939.Address.Engine0)
            {
                // While the family is still -1, only the identity groups are examined and every
                // other group is ignored. As soon as one of them sets the family, the
                // family-specific switch further down runs in the same call, so the identifying
                // message is also parsed there.
                if (SelleZo.CAN.Global.ECUType == -1) // ECU type not yet identified
                {
                    // A group name not listed here matches no case and changes nothing, so the
                    // family stays -1 until an identity group sets it.
                    switch (e.Group.Name)
                    {
                        case "ECUID":
                            {
                                // The asserts only run in debug builds. In a release build, a
                                // group laid out differently from these indices is read from the
                                // wrong slot without any warning.
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECUId");
                                {
                                    // The value must be a string array. The as cast gives null for
                                    // any other type, and the indexing below would then throw. The
                                    // array is used as received, not copied.
                                    ecuId = e.PidValues[0].Value as string[];
                                    // Needs at least four entries in the ECUID array, and five
                                    // when the A36B branch clears ecuId[4].
                                    string ecuName = ecuId[3];
                                    // Example: a fourth entry of 20 characters whose characters at
                                    // indexes 9 to 13 read MEFI6 sets the family to MEFI6. A
                                    // 13-character entry skips this test and can only match
                                    // through the A36B prefix below.
                                    if (ecuName.Length >= 14)
                                    {
                                        // Takes the five characters at positions 9 to 13. The
                                        // length check above guarantees there are 14 characters.
                                        string ecuModel = ecuId[3].Substring(9, 5);
                                        // If neither model matches, the family stays -1 unless the
                                        // A36B test below sets it.
                                        if (ecuModel == "MEFI5")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.MEFI5;
                                        else if (ecuModel == "MEFI6")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.MEFI6;
                                    }
                                    // This test runs after the MEFI model test. A name starting
                                    // with A36B therefore ends up as AFS even if positions 9 to 13
                                    // also matched a MEFI model.
                                    if (ecuName.Length >= 4)
                                    {
                                        if (ecuName.Substring(0, 4) == "A36B")
                                        {
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.A36;
                                            // This writes into the array taken from the message,
                                            // so the message's own value object sees the blank as
                                            // well.
                                            ecuId[4] = string.Empty;
                                        }
                                    }
                                }
                            }
                            break;
                        case "SoftwareIDGroup":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "SoftwareID");
                                {
                                    // ValueAsString may return null. The null check below keeps
                                    // that case from throwing at Substring.
                                    softwareID = e.PidValues[1].ValueAsString;
                                    // A null or short software ID leaves the family unidentified,
                                    // so a later identity message can still decide it.
                                    if (softwareID != null && softwareID.Length >= 3)
                                    {
                                        // Example: a software ID beginning "GFI" sets S3000 and
                                        // one beginning "A36" sets A36. Any other prefix, or a
                                        // string shorter than three characters, leaves the family
                                        // at -1.
                                        string prefix = softwareID.Substring(0, 3);
                                        if (prefix == "GFI")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.S3000;
                                        else if (prefix == "A36")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.A36;
                                    }
                                }
                            }
                            break;
                        case "ComponentIDGroup":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ComponentID");
                                {
                                    componentID = e.PidValues[0].Value as string[];
                                    // The first component ID entry must be non-null. Its first
                                    // three characters pick the family in the same way as the
                                    // software ID prefix.
                                    if (componentID[0].Length >= 3)
                                    {
                                        // Here the A36 family is chosen by the prefix "AFS", not
                                        // "A36" as in the software ID. Example: a first entry
                                        // beginning "AFS" sets A36.
                                        string prefix = componentID[0].Substring(0, 3);
                                        if (prefix == "GFI")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.S3000;
                                        else if (prefix == "AFS")
                                            SelleZo.CAN.Global.ECUType = (int)SelleZo.CAN.Global.ECUtypes.A36;
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Groups in this switch are handled for any identified family. Some cases then
                    // narrow the assignment by family, because other families publish the same
                    // value in a family-specific group.
                    switch (e.Group.Name)
                    {
                        case "EngineTorque":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "VehicleTorqueNM");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "EngineTorqueNM");
                                // Newton-metre torque is taken from this group only for S3000 and
                                // AFS. MEFI families get the engine torque from EngineTorqueData.
                                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000 ||
                                    SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                {
                                    actualVehicleTorque = e.PidValues[1].ValueAsDouble;
                                    actualEngineTorque = e.PidValues[2].ValueAsDouble;
                                }
                            }
                            break;
                        case "EEC1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "EngineTorqueMode");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "TorqueRequest");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "TorqueActual");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "EngineSpeed");
                                {
                                    // The mode is kept as text through ValueAsString, while the
                                    // torque and speed slots are read through ValueAsDouble.
                                    torqueControlMode = e.PidValues[0].ValueAsString;
                                    requestedEngineTorque = e.PidValues[1].ValueAsDouble;
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI5 ||
                                        SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6)
                                    {
                                        // On MEFI5 and MEFI6 a requested torque reading of exactly
                                        // 130 is shown as 0. Other families keep the value as
                                        // received.
                                        if (requestedEngineTorque == 130) requestedEngineTorque = 0;
                                    }
                                    actualEngineTorquePercent = e.PidValues[2].ValueAsDouble;
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI5 ||
                                        SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6)
                                    {
                                        // Same rule as for the requested torque: on MEFI5 and
                                        // MEFI6 an actual torque percent of exactly 130 is shown
                                        // as 0.
                                        if (actualEngineTorquePercent == 130) actualEngineTorquePercent = 0;
                                    }
                                    // Engine speed is taken for every identified family, with no
                                    // family check.
                                    engineSpeed = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "EEC2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "PedalPosition");
                                System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "EngineLoad");
                                {
                                    pedalPosition = e.PidValues[3].ValueAsDouble;
                                    // Engine load is taken only for S3000 and AFS. Pedal position
                                    // is taken for every family.
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000 ||
                                        SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                        engineLoad = e.PidValues[4].ValueAsDouble;
                                }
                            }
                            break;
                        case "EEC3":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "DesiredOperatingSpeed");
                                {
                                    // Desired operating speed is taken for every identified family
                                    // from slot 1. Slot 0 of EEC3 is not used here.
                                    desiredEngineSpeed = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "ET1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "EngineCoolantTemp");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "EngineFuelTemp");
                                {
                                    // Coolant and fuel temperatures are taken for every identified
                                    // family.
                                    coolantTemp = e.PidValues[0].ValueAsDouble;
                                    engFuelTemp = e.PidValues[1].ValueAsDouble;

                                }
                            }
                            break;
                        case "EFLP1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelPressure");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "EngineOilPressure");
                                {
                                    // AFS fuel pressure is taken from GaseousFuelPressure instead,
                                    // so EFLP1 must not overwrite it.
                                    if (SelleZo.CAN.Global.ECUType != (int)SelleZo.CAN.Global.ECUtypes.A36)
                                        fuelPressure = e.PidValues[0].ValueAsDouble;
                                    // Oil pressure is taken for every family, including A36, even
                                    // when the fuel pressure slot is skipped.
                                    oilPressure = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "FuelEconomy":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ThrottlePosition");
                                {
                                    // Throttle position comes only from this group, and for every
                                    // identified family.
                                    throttlePosition = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "InletExhaustConditions1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "EngineManifoldPressure");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "IntakeManifoldTemperature");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "IntakeManifoldPressure");
                                // For AFS only the air temperature is taken here. Manifold
                                // pressure comes from InletExhaustConditions2.
                                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                {
                                    airTemp = e.PidValues[1].ValueAsDouble;
                                }
                                else
                                {
                                    // The same slot feeds airTemp in both branches. Only the
                                    // manifold pressure assignment depends on the family.
                                    airTemp = e.PidValues[1].ValueAsDouble;
                                    manifoldPressure = e.PidValues[2].ValueAsDouble;
                                }
                            }
                            break;
                        case "VehicleElectricalPotential":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ElectricalPotential");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "BatteryPotentialSwitched");
                                // AFS reports the switched battery potential (slot 2). All other
                                // families use slot 0.
                                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                    batteryVoltage = e.PidValues[2].ValueAsDouble;
                                else
                                    batteryVoltage = e.PidValues[0].ValueAsDouble;
                            }
                            break;
                        case "IT6":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "DesiredIgnitionTiming");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ActualIgnitionTiming");
                                {
                                    // Desired ignition timing is taken only for S3000 and AFS.
                                    // Actual timing is taken for every family.
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000 ||
                                        SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                        desiredIgnitionAdvance = e.PidValues[0].ValueAsDouble;
                                    actualIngnitionAdvance = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "EngineFuelParams":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "InjectionPulseWidth1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "InjectionPulseWidth2");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "FuelFlow");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "AirFlow");
                                // MEFI5 is excluded entirely. MEFI6 takes bank 2, fuel flow and
                                // air flow, but not bank 1.
                                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000 ||
                                    SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6 ||
                                    SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                {
                                    // Bank 1 injection time comes from this group only for S3000
                                    // and AFS. MEFI6 gets it from DaqPacket0 and MEFI5 from
                                    // CanisterPurge.
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000 ||
                                        SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36)
                                        injTimeBank1 = e.PidValues[0].ValueAsDouble;
                                    // For the three families that pass the outer test, bank 2
                                    // injection time, fuel flow and air flow are taken together.
                                    injTimeBank2 = e.PidValues[1].ValueAsDouble;
                                    fuelFlow = e.PidValues[2].ValueAsDouble;
                                    airFlow = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "EngineHoursRevs":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "TotalEngineHours");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "TotalEngineRevs");
                                {
                                    // Total hours and revolutions are taken for every identified
                                    // family.
                                    totalHours = e.PidValues[0].ValueAsDouble;
                                    totalRevs = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                    }
                }
                // This runs after the identification block, not as an else to it. A message that
                // has just set the family is therefore handled here too. For example, an A36 ECUID
                // message is identified above and then trimmed by the AFS ECUID case below.
                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000) //S3000 
                {
                    // The S3000 switch reads groups that carry S3000-specific layouts. Several of
                    // its group names (ThrottleVoltages, HEGO, RO2) reappear in the A36 switch
                    // with the same slot layout.
                    switch (e.Group.Name)
                    {
                        // Once the family is S3000, identity values are refreshed on every message
                        // without the prefix test, so the family never changes here.
                        case "SoftwareIDGroup":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "SoftwareID");
                                {
                                    softwareID = e.PidValues[1].ValueAsString;
                                }
                            }
                            break;
                        case "ComponentIDGroup":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ComponentID");
                                {
                                    componentID = e.PidValues[0].Value as string[];
                                }
                            }
                            break;
                        case "ThrottleVoltages":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ThrottleSensor1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ThrottleSensor2Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "PedalSensor1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "PedalSensor2Voltage");
                                {
                                    // All four sensor voltages arrive in this one group on S3000.
                                    // MEFI families get the same four values from TPSVoltages and
                                    // PedalVoltages.
                                    throttleSensor1Voltage = e.PidValues[0].ValueAsDouble;
                                    throttleSensor2Voltage = e.PidValues[1].ValueAsDouble;
                                    pedalSensor1Voltage = e.PidValues[2].ValueAsDouble;
                                    pedalSensor2Voltage = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "HEGO":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "O2Sensor1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "O2Sensor2");
                                {
                                    // Front O2 voltages for both banks are read here on S3000.
                                    oxySensorBank1 = e.PidValues[0].ValueAsDouble;
                                    oxySensorBank2 = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "RO2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "RearO2Sensor");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "RO2HeaterDutyCycle");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "RO2ControlState");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "RO2ControlCorrection");
                                {
                                    // The rear O2 reading, heater duty cycle, control state text
                                    // and correction are taken together from slots 0 to 3.
                                    rearO2Voltage = e.PidValues[0].ValueAsDouble;
                                    rearO2HeaterDutyCycle = e.PidValues[1].ValueAsDouble;
                                    rearO2ControlState = e.PidValues[2].ValueAsString;
                                    rearO2ControlCorrection = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "ClosedLoopFuelControl":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelControlMode1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "FuelControlMode2");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "LambdaFeedback1");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "LambdaFeedback2");
                                {
                                    // S3000 reports the bank control modes as text and the lambda
                                    // feedback directly, with no BLM adjustment as done for MEFI.
                                    lambdaControlModeBank1 = e.PidValues[0].ValueAsString;
                                    lambdaControlModeBank2 = e.PidValues[1].ValueAsString;
                                    lambdaFeedbackBank1 = e.PidValues[2].ValueAsDouble;
                                    lambdaFeedbackBank2 = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "SystemVoltages":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "PowerSupply1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "PowerSupply2Voltage");
                                {
                                    // The only source of the two power supply voltages.
                                    powerSupply1Voltage = e.PidValues[0].ValueAsDouble;
                                    powerSupply2Voltage = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "S3000_DM19":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "CalibrationVersion");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "EngineSize");
                                System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "FuelType");
                                {
                                    // Slots 0 and 2 are not read. Engine size is taken directly as
                                    // a double here, unlike A36, which derives it from a string.
                                    calibrationVersion = e.PidValues[1].ValueAsString;
                                    engineSize = e.PidValues[3].ValueAsDouble;
                                    fuelType = e.PidValues[4].ValueAsString;
                                }
                            }
                            break;
                    }
                }
                else if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI5
                    || SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6)
                {
                    // The switch for MEFI5 and MEFI6. A few cases test the family again inside,
                    // where the two differ.
                    switch (e.Group.Name)
                    {
                        case "TPSVoltages":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "TPSSensor1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "TPSSensor2Voltage");
                                {
                                    // MEFI families send throttle and pedal voltages in two
                                    // separate groups. Together they fill the same four fields
                                    // that ThrottleVoltages fills on S3000 and A36.
                                    throttleSensor1Voltage = e.PidValues[0].ValueAsDouble;
                                    throttleSensor2Voltage = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "PedalVoltages":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "Pedal1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "Pedal2Voltage");
                                {
                                    pedalSensor1Voltage = e.PidValues[0].ValueAsDouble;
                                    pedalSensor2Voltage = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "IdleAirControl":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "DesiredIdleSpeed");
                            }
                            break;
                        case "RPMControlData":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "GovernedSpeed");
                            }
                            break;
                        case "CanisterPurge":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FCVDutyCycle");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "CCPDutyCycle");
                                // On MEFI5 the first value of this group is used as the bank 1
                                // injection time.
                                if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI5)
                                {
                                    injTimeBank1 = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "FuelConsumption":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelConsumption");
                                {
                                    // On MEFI6, EngineFuelParams also writes fuelFlow, so the
                                    // displayed value follows whichever of the two groups was
                                    // received last.
                                    fuelFlow = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "PreCatO2SensorBank1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "PreCatFuelControlMode1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "PreCatO2SensorVoltage1");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "BLMBank1");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "PreCatShortTermCorr1");
                                {
                                    // The control mode text, sensor voltage and BLM are stored
                                    // first. The lambda feedback line below then uses the BLM
                                    // value just stored.
                                    lambdaControlModeBank1 = e.PidValues[0].ValueAsString;
                                    oxySensorBank1 = e.PidValues[1].ValueAsDouble;
                                    bLMBank1 = e.PidValues[2].ValueAsDouble;
                                    // Removes the block-learn share from the short-term
                                    // correction, so the result is the correction relative to BLM.
                                    // Example: a short-term value of 10 and a BLM of 5 give 110 /
                                    // 105 * 100 - 100 = 4.76. It relies on bLMBank1 being assigned
                                    // on the line above, in this same message.
                                    lambdaFeedbackBank1 = (100.0 + e.PidValues[3].ValueAsDouble) / (100.0 + bLMBank1) * 100.0 - 100.0;
                                }
                            }
                            break;
                        case "PreCatO2SensorBank2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "PreCatFuelControlMode2");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "PreCatO2SensorVoltage2");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "BLMBank2");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "PreCatShortTermCorr2");
                            }
                            break;
                        case "RearO2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "Rear02Voltage");
                                {
                                    // MEFI families send only the rear O2 voltage. The heater duty
                                    // cycle, control state and correction are therefore not
                                    // updated on MEFI.
                                    rearO2Voltage = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "FuelPumpStatus":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelPump");
                            }
                            break;
                        case "MEFI_DM19":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "CalibrationVersion");
                                {
                                    // Only the calibration version is taken from MEFI_DM19. Engine
                                    // size and fuel type are not read from it.
                                    calibrationVersion = e.PidValues[1].ValueAsString;
                                }
                            }
                            break;
                        // After identification, MEFI controllers only store the ECU ID. The family
                        // is not re-derived.
                        case "ECUID":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECUId");
                                {
                                    ecuId = e.PidValues[0].Value as string[];
                                }
                            }
                            break;
                        case "EngineTorqueData":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "CurrentRatedTorque");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "EstimatedTorque");
                                {
                                    // Slot 0 (CurrentRatedTorque) is not read. Only the estimated
                                    // torque in slot 1 is used as the actual engine torque.
                                    actualEngineTorque = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "DaqPacket0":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FCVDutyCycle");
                                {
                                    actualFCVDutyCycle = e.PidValues[0].ValueAsDouble;
                                    // On MEFI6 the same value that feeds actualFCVDutyCycle also
                                    // feeds the bank 1 injection time.
                                    if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6)
                                    {
                                        injTimeBank1 = e.PidValues[0].ValueAsDouble;
                                    }
                                }
                            }
                            break;
                        case "DaqPacket1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "CamWAngle");
                                {
                                    // The only source of CAMWAngle.
                                    camWAngle = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "FuelPressTempData":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "DualFuelMode");
                                System.Diagnostics.Debug.Assert(e.PidValues[5].Pid.Name == "FuelPressure");
                                System.Diagnostics.Debug.Assert(e.PidValues[7].Pid.Name == "FuelTemperature");
                                {
                                    // The chained assignment stores the same string in both
                                    // dualFuelMode and fuelType, so on MEFI families FuelType
                                    // shows the dual fuel mode.
                                    fuelType = dualFuelMode = e.PidValues[3].ValueAsString;
                                    fuelPress = e.PidValues[5].ValueAsDouble;
                                    fuelTemp = e.PidValues[7].ValueAsDouble;
                                }
                            }
                            break;
                    }
                }
                else if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36) //A36
                {
                    switch (e.Group.Name)
                    {
                        case "EngineGasFlowRate":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "AirMassFlow");
                                {
                                    // Only slot 1 of this group is read. Other slots are ignored.
                                    airMassFlow = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "EngineExhaustO2FuelTrimB1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "LongTermFuelTrimB1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ShortTermFuelTrimB1");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "O2ClosedLoopB1");
                                {
                                    longTermFuelTrimB1 = e.PidValues[0].ValueAsDouble;
                                    shortTermFuelTrimB1 = e.PidValues[1].ValueAsDouble;
                                    oxyClosedLoopB1 = e.PidValues[2].ValueAsString;

                                    // The A36 trims are also copied into the shared bank fields,
                                    // so LambdaFeedback, BLM and LambdaControlMode show values for
                                    // this family too.
                                    lambdaFeedbackBank1 = shortTermFuelTrimB1;
                                    bLMBank1 = longTermFuelTrimB1;
                                    lambdaControlModeBank1 = oxyClosedLoopB1;
                                }
                            }
                            break;
                        case "EngineExhaustO2FuelTrimB2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "LongTermFuelTrimB2");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ShortTermFuelTrimB2");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "O2ClosedLoopB2");
                                {
                                    longTermFuelTrimB2 = e.PidValues[0].ValueAsDouble;
                                    shortTermFuelTrimB2 = e.PidValues[1].ValueAsDouble;
                                    oxyClosedLoopB2 = e.PidValues[2].ValueAsString;

                                    // Same mirroring as bank 1: the bank 2 short-term trim,
                                    // long-term trim and closed-loop text are copied into the
                                    // shared LambdaFeedback, BLM and LambdaControlMode fields.
                                    lambdaFeedbackBank2 = shortTermFuelTrimB2;
                                    bLMBank2 = longTermFuelTrimB2;
                                    lambdaControlModeBank2 = oxyClosedLoopB2;
                                }
                            }
                            break;
                        case "GeneratorControl1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "RequestedEngineControlMode");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "EngineSpeedGovernerGainAdjust");
                                {
                                    // The mode is stored as text and the gain adjustment as a
                                    // number.
                                    reqEngineControlMode = e.PidValues[0].ValueAsString;
                                    engSpeedGovernerGainAdjust = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "SensorSupplyVoltage":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "SensorSupplyVoltage1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "SensorSupplyVoltage2");
                                {
                                    // The only source of the two sensor supply voltages.
                                    sensorSupplyVoltage1 = e.PidValues[0].ValueAsDouble;
                                    sensorSupplyVoltage2 = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "EEC14":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelMassFlowRate");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "FuelTypes");
                                {
                                    // Fuel mass flow rate and fuel types are taken only from this
                                    // group and only on A36.
                                    fuelMassFlowRate = e.PidValues[0].ValueAsDouble;
                                    fuelTypes = e.PidValues[1].ValueAsString;
                                }
                            }
                            break;
                        case "InletExhaustConditions2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ManifoldApsolutePressureHD");
                                {
                                    manifoldPressureHD = e.PidValues[0].ValueAsDouble;
                                    // Also stored in manifoldPressure, because the shared
                                    // InletExhaustConditions1 handler leaves manifold pressure
                                    // alone for AFS.
                                    manifoldPressure = manifoldPressureHD;
                                }
                            }
                            break;
                        case "GaseousFuelPressure":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "FuelAbsolutePressure");
                                {
                                    fuelAbsolutePressure = e.PidValues[0].ValueAsDouble;
                                    // Also stored in fuelPressure, because the shared EFLP1
                                    // handler skips fuel pressure for AFS.
                                    fuelPressure = fuelAbsolutePressure;
                                }
                            }
                            break;
                        case "EngineThrottleFuelActuatorControl":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "EngineFuelActuator1Control");
                                {
                                    // The only source of EngFuelActuator1Control.
                                    engFuelActuator1Control = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "ThrottleVoltages":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ThrottleSensor1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ThrottleSensor2Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "PedalSensor1Voltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "PedalSensor2Voltage");
                                {
                                    // Same slot layout as the S3000 ThrottleVoltages case. It is
                                    // repeated here because each family has its own switch.
                                    throttleSensor1Voltage = e.PidValues[0].ValueAsDouble;
                                    throttleSensor2Voltage = e.PidValues[1].ValueAsDouble;
                                    pedalSensor1Voltage = e.PidValues[2].ValueAsDouble;
                                    pedalSensor2Voltage = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "HEGO":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "O2Sensor1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "O2Sensor2");
                                {
                                    // Same handling as the S3000 HEGO case.
                                    oxySensorBank1 = e.PidValues[0].ValueAsDouble;
                                    oxySensorBank2 = e.PidValues[1].ValueAsDouble;
                                }
                            }
                            break;
                        case "RO2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "RearO2Sensor");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "RO2HeaterDutyCycle");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "RO2ControlState");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "RO2ControlCorrection");
                                {
                                    // Same handling as the S3000 RO2 case.
                                    rearO2Voltage = e.PidValues[0].ValueAsDouble;
                                    rearO2HeaterDutyCycle = e.PidValues[1].ValueAsDouble;
                                    rearO2ControlState = e.PidValues[2].ValueAsString;
                                    rearO2ControlCorrection = e.PidValues[3].ValueAsDouble;
                                }
                            }                            
                            break;
                        case "DM20":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "IgnitionCycleCounter");
                                {
                                    // The only source of IgnitionCycleCounter.
                                    ignitionCycleCounter = e.PidValues[0].ValueAsDouble;
                                }
                            }
                            break;
                        case "A36_DM19":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "CalibrationID");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "FuelType");
                                {
                                    // Slots 0 and 2 are not read. Every value derived below comes
                                    // from this single calibration ID string.
                                    calibrationID = e.PidValues[1].ValueAsString;
                                    fuelType = e.PidValues[3].ValueAsString;
                                    // Engine size is read from the three characters at positions 9
                                    // to 11 of the calibration ID as tenths. Example: "125" gives
                                    // (100*1 + 10*2 + 5) * 0.1 = 12.5. A shorter ID keeps the '0'
                                    // defaults, which gives 0.
                                    char[] engSz = { '0', '0', '0' }, HWvers = { '0', '0' };

                                    // Substring(9, 3) needs at least 12 characters, and this check
                                    // allows only 13 or more.
                                    if (calibrationID.Length > 12)
                                        engSz = calibrationID.Substring(9, 3).ToCharArray();
                                    // Convert.ToByte on a char returns its character code. A
                                    // non-digit character therefore yields a digit value outside 0
                                    // to 9 instead of an error, and a code above 255 throws
                                    // OverflowException. The result is recomputed on every
                                    // A36_DM19 message, so a short ID resets engineSize to 0.
                                    engineSize = (100 * (Convert.ToByte(engSz[0]) - 48) + 10 * (Convert.ToByte(engSz[1]) - 48) + (Convert.ToByte(engSz[2]) - 48)) * 0.1;
                                    // The single character at position 12 is kept as the
                                    // certification version. Otherwise certVersion keeps its
                                    // previous value.
                                    if (calibrationID.Length > 13)
                                        certVersion = calibrationID.Substring(12, 1);
                                    // Reading two characters from index 13 needs 15 characters,
                                    // but this test requires 16. With a 14 or 15 character ID,
                                    // HWvers keeps its '0' defaults and hardwareVersion becomes 0.
                                    if (calibrationID.Length > 15)
                                        HWvers = calibrationID.Substring(13, 2).ToCharArray();
                                    // The two characters at positions 13 and 14 are read as a
                                    // two-digit number. Example: "07" gives 10*0 + 7 = 7. Each
                                    // character counts as its code minus 48, the code of '0'.
                                    hardwareVersion = 10 * (Convert.ToByte(HWvers[0]) - 48) + (Convert.ToByte(HWvers[1]) - 48);
                                }
                            }
                            break;
                        case "ECUID":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECUId");
                                {
                                    // The trimming below changes the array taken from the message
                                    // in place, and the array needs at least five entries for the
                                    // ecuId[4] write.
                                    ecuId = e.PidValues[0].Value as string[];
                                    string stmp = ecuId[0];
                                    // Drops the first character of the first ECU ID entry. This
                                    // needs that entry to be non-empty.
                                    ecuId[0] = stmp.Substring(1, stmp.Length - 1);
                                    // The fifth entry is blanked for A36 controllers, here and
                                    // during identification.
                                    ecuId[4] = string.Empty;
                                }
                            }
                            break;
                        case "SoftwareIDGroup":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "SoftwareID");
                                // Split is called on this value, so a null software ID would throw
                                // here.
                                swId = e.PidValues[1].ValueAsString;
                                string[] tmpStr;
                                // Splits the software ID on '*' and '.' and joins the first two
                                // parts with the first eight characters of the third. Example:
                                // "AB*CD.EFGHIJKLM" gives "ABCDEFGHIJKL".
                                char[] tmpChr = new char[2]; tmpChr[0] = '*'; tmpChr[1] = '.';
                                // Consecutive separators produce empty parts. Example:
                                // "AB**CD.EFGHIJKL" splits into "AB", "", "CD" and "EFGHIJKL". The
                                // third part "CD" is shorter than eight characters, so softwareID
                                // keeps its previous value.
                                tmpStr = swId.Split(tmpChr);
                                // If there are fewer than three parts, or the third part is
                                // shorter than eight characters, softwareID keeps its previous
                                // value.
                                if (tmpStr.Length > 2)
                                {
                                    if (tmpStr[2].Length > 7)
                                        softwareID = tmpStr[0] + tmpStr[1] + tmpStr[2].Substring(0, 8);
                                }
                            }
                            break;
                    }
                }
            }
            else if ((int)e.Source.Address == 235)
            {
                // Messages from source address 235 are used only when the selected CAN module is
                // the ECAP board. Otherwise they are ignored.
                if (SelleZo.CAN.Global.CanModule == (int)SelleZo.CAN.Global.CANmodules.ECAP)
                {
                    // The ECAP groups are matched only by name within messages from address 235.
                    // Each case copies its slots in order, with no family check.
                    switch (e.Group.Name)
                    {
                        case "ECAPMON1":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECAPTargetDeltaPressure");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ECAPTargetPosition");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "ECAPMeasuredDeltaPressure");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "ECAPMeasuredPosition");
                                {
                                    // Target and measured delta pressure and position are taken
                                    // together from ECAPMON1 slots 0 to 3.
                                    ecapTargetDeltaPressure = e.PidValues[0].ValueAsDouble;
                                    ecapTargetPosition = e.PidValues[1].ValueAsDouble;
                                    ecapMeasuredDeltaPressure = e.PidValues[2].ValueAsDouble;
                                    ecapMeasuredPosition = e.PidValues[3].ValueAsDouble;
                                }
                            }
                            break;
                        case "ECAPMON2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECAPMotorCurrent");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ECAPMotorCurrentMax");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "ECAPMotorDutyCycle");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "ECAPMotorSpan");
                                System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "ECAPPressSensorCorr");
                                System.Diagnostics.Debug.Assert(e.PidValues[5].Pid.Name == "ECAPOperatingMode");
                                {
                                    // Slots 0 to 4 are numeric and slot 5, the operating mode, is
                                    // kept as text.
                                    ecapMotorCurrent = e.PidValues[0].ValueAsDouble;
                                    ecapMotorCurrentMax = e.PidValues[1].ValueAsDouble;
                                    ecapMotorDutyCycle = e.PidValues[2].ValueAsDouble;
                                    ecapMotorSpan = e.PidValues[3].ValueAsDouble;
                                    ecapPressSensorCorr = e.PidValues[4].ValueAsDouble;
                                    ecapOperatingMode = e.PidValues[5].ValueAsString;
                                }
                            }
                            break;
                        case "ECAPDIAG":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "ECAPFaultUnderVOverTHall");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "ECAPFaultShortGndSpplyWndng");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "ECAPFaultMotorStuckUnresp");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "ECAPFaultZeroTO");
                                System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "ECAPFaultSpanLow");
                                System.Diagnostics.Debug.Assert(e.PidValues[5].Pid.Name == "ECAPFaultSpanHigh");
                                System.Diagnostics.Debug.Assert(e.PidValues[6].Pid.Name == "ECAPFaultAddressStrapChanged");
                                System.Diagnostics.Debug.Assert(e.PidValues[7].Pid.Name == "ECAPFaultDeltaPPlausMax");
                                System.Diagnostics.Debug.Assert(e.PidValues[8].Pid.Name == "ECAPFaultDeltaPPlausMin");
                                System.Diagnostics.Debug.Assert(e.PidValues[9].Pid.Name == "ECAPFaultOverV");
                                System.Diagnostics.Debug.Assert(e.PidValues[10].Pid.Name == "ECAPFaultUnderV");
                                System.Diagnostics.Debug.Assert(e.PidValues[11].Pid.Name == "ECAPFaultCommandTO");
                                System.Diagnostics.Debug.Assert(e.PidValues[12].Pid.Name == "ECAPFaultCommandMax");
                                System.Diagnostics.Debug.Assert(e.PidValues[13].Pid.Name == "ECAPFaultDeltaPAboveControl");
                                System.Diagnostics.Debug.Assert(e.PidValues[14].Pid.Name == "ECAPFaultDeltaPBelowControl");
                                System.Diagnostics.Debug.Assert(e.PidValues[15].Pid.Name == "ECAPFaultCalMismatch");
                                System.Diagnostics.Debug.Assert(e.PidValues[16].Pid.Name == "ECAPKeyPowerVoltage");
                                System.Diagnostics.Debug.Assert(e.PidValues[17].Pid.Name == "ECAPMotorTemp");
                                System.Diagnostics.Debug.Assert(e.PidValues[18].Pid.Name == "ECAPMotorTempStatus");
                                {
                                    // Slots 0 to 15 hold fault indications stored as text. They
                                    // are followed by the key power voltage and motor temperature
                                    // as numbers and the motor temperature status as text.
                                    ecapFaultUnderVOverTHall = e.PidValues[0].ValueAsString;
                                    ecapFaultShortGndSpplyWndng = e.PidValues[1].ValueAsString;
                                    ecapFaultMotorStuckUnresp = e.PidValues[2].ValueAsString;
                                    ecapFaultZeroTO = e.PidValues[3].ValueAsString;
                                    ecapFaultSpanLow = e.PidValues[4].ValueAsString;
                                    ecapFaultSpanHigh = e.PidValues[5].ValueAsString;
                                    ecapFaultAddressStrapChanged = e.PidValues[6].ValueAsString;
                                    ecapFaultDeltaPPlausMax = e.PidValues[7].ValueAsString;
                                    ecapFaultDeltaPPlausMin = e.PidValues[8].ValueAsString;
                                    ecapFaultOverV = e.PidValues[9].ValueAsString;
                                    ecapFaultUnderV = e.PidValues[10].ValueAsString;
                                    ecapFaultCommandTO = e.PidValues[11].ValueAsString;
                                    ecapFaultCommandMax = e.PidValues[12].ValueAsString;
                                    ecapFaultDeltaPAboveControl = e.PidValues[13].ValueAsString;
                                    ecapFaultDeltaPBelowControl = e.PidValues[14].ValueAsString;
                                    ecapFaultCalMismatch = e.PidValues[15].ValueAsString;
                                    ecapKeyPowerVoltage = e.PidValues[16].ValueAsDouble;
                                    ecapMotorTemp = e.PidValues[17].ValueAsDouble;
                                    ecapMotorTempStatus = e.PidValues[18].ValueAsString;
                                }
                            }
                            break;
                        case "ECAPVER":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "MajorVersion");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "IntVersion");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "MinorVersion");
                                {
                                    // The three version parts are stored as separate strings and
                                    // are not combined into one version value.
                                    majorVersion = e.PidValues[0].ValueAsString;
                                    intVersion = e.PidValues[1].ValueAsString;
                                    minorVersion = e.PidValues[2].ValueAsString;
                                }
                            }
                            break;
                        case "FUELINFO2":
                            {
                                System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "EngineFuelFlowRate1");
                                System.Diagnostics.Debug.Assert(e.PidValues[1].Pid.Name == "EngineFuelFlowRate2");
                                System.Diagnostics.Debug.Assert(e.PidValues[2].Pid.Name == "EngineFuelValve1Position");
                                System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "EngineFuelValve2Position");
                                System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "EngineReqFuelValve1Pos");
                                System.Diagnostics.Debug.Assert(e.PidValues[5].Pid.Name == "EngineReqFuelValve2Pos");
                                {
                                    // All six fuel flow and valve values are taken in slot order 0
                                    // to 5.
                                    engineFuelFlowRate1 = e.PidValues[0].ValueAsDouble;
                                    engineFuelFlowRate2 = e.PidValues[1].ValueAsDouble;
                                    engineFuelValve1Position = e.PidValues[2].ValueAsDouble;
                                    engineFuelValve2Position = e.PidValues[3].ValueAsDouble;
                                    engineReqFuelValve1Pos = e.PidValues[4].ValueAsDouble;
                                    engineReqFuelValve2Pos = e.PidValues[5].ValueAsDouble;
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #region IDataService Members


        /// <summary>
        /// Returns the names of all properties marked IsData, including string and array properties
        /// that GetValue rejects.
        /// </summary>
        string[] PIDMonitor.Extensibility.IDataService.GetValueNames()
        {
            // The attribute filter keeps only properties marked IsData, so Connection is left out.
            // The names follow the order of the descriptor collection.
            List<string> names = new List<string>();
            System.ComponentModel.PropertyDescriptorCollection props = System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { IsDataAttribute.Yes });
            foreach (System.ComponentModel.PropertyDescriptor desc in props)
            {
                names.Add(desc.Name);
            }
            return names.ToArray();
        }

        object PIDMonitor.Extensibility.IDataService.GetValue(string name)
        {
            // The descriptor collection's name indexer returns null when no property matches, and
            // its match is case-sensitive.
            System.ComponentModel.PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { IsDataAttribute.Yes })[name];
            // Only double properties can be returned. Unknown names, strings and arrays throw
            // ArgumentOutOfRangeException.
            if (prop == null || prop.PropertyType != typeof(double))
                throw new ArgumentOutOfRangeException();

            return Convert.ToDouble(prop.GetValue(this));
        }


        #endregion

        #region IPlotInfoService Members

        /// <summary>
        /// A value is plotted only if it is Plottable and also marked for the detected family.
        /// While the family is unknown, Plottable alone decides.
        /// </summary>
        bool PIDMonitor.Extensibility.IPlotInfoService.ShouldPlot(string valueName)
        {
            // Each flag is a separate descriptor lookup filtered by one marker attribute, so a
            // call makes five lookups. Example: for EngFuelTemp, valid is true and validS3000 is
            // false, so the answer is false while the family is S3000 and true while it is still
            // -1.
            bool valid, validS3000, validMEFI5, validMEFI6, validA36;
            valid = null != System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { PlottableAttribute.Yes })[valueName];
            validS3000 = null != System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { S3000PlottableAttribute.Yes })[valueName];
            validMEFI5 = null != System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { MEFI5PlottableAttribute.Yes })[valueName];
            validMEFI6 = null != System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { MEFI6PlottableAttribute.Yes })[valueName];
            validA36 = null != System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { A36PlottableAttribute.Yes })[valueName];

            // The global family is read at call time, so the answer for the same name can change
            // once the handler has identified the controller.
            if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.S3000) return valid && validS3000;
            else if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI5) return valid && validMEFI5;
            else if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.MEFI6) return valid && validMEFI6;
            else if (SelleZo.CAN.Global.ECUType == (int)SelleZo.CAN.Global.ECUtypes.A36) return valid && validA36;
            else return valid;
        }

        PIDMonitor.Extensibility.AxisDef[] PIDMonitor.Extensibility.IPlotInfoService.GetAxes()
        {
            List<PIDMonitor.Extensibility.AxisDef> axes = new List<PIDMonitor.Extensibility.AxisDef>();
            // One axis is returned per DefineAxis attribute on the class. Reflection does not
            // guarantee that attributes come back in the order they are declared.
            DefineAxisAttribute[] attr = (DefineAxisAttribute[])this.GetType().GetCustomAttributes(typeof(DefineAxisAttribute), false);
            foreach (DefineAxisAttribute da in attr)
            {
                // Axis name, units, minimum and maximum are passed through unchanged from the
                // attribute.
                axes.Add(new PIDMonitor.Extensibility.AxisDef(da.AxisName, da.Units, da.Min, da.Max));
            }
            return axes.ToArray();
        }

        string PIDMonitor.Extensibility.IPlotInfoService.GetParametereAxis(string valueName)
        {
            // Throws ArgumentOutOfRangeException for a name that is not Plottable. A Plottable
            // property without UseAxis would make attr null.
            System.ComponentModel.PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(this, new Attribute[] { PlottableAttribute.Yes })[valueName];
            if (prop == null)
                throw new ArgumentOutOfRangeException();
            // Looks up UseAxis among the property's own attributes. The returned name is the key
            // to match against the axes from GetAxes.
            UseAxisAttribute attr = (UseAxisAttribute)prop.Attributes[typeof(UseAxisAttribute)];
            return attr.AxisName;
        }

        #endregion
    }
}
