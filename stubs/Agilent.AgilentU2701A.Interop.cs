// Stand-in for Agilent's U2701A IVI driver and scope, simulated: only what Class1.cs calls.
// U2701A_SIGNAL="FREQUENCY AMPLITUDE" (Hz, volts) is the sine wave on channel 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using Ivi.Driver.Interop;

namespace Agilent.AgilentU2701A.Interop
{
    public enum AgilentU2701ATriggerModifierEnum { AgilentU2701ATriggerModifierAuto }

    public enum AgilentU2701AMeasurementEnum { AgilentU2701AMeasurementFrequency }

    public interface IAgilentU2701AMeasurement
    {
        void ReadWaveformMeasurement(AgilentU2701AMeasurementEnum measurement, int points, ref double value);
        void ReadWaveform(int points, ref double[] waveform, ref double scaleFactor, ref double offset);
    }

    public class AgilentU2701A : IIviDriver, IIviDriverUtility
    {
        public Identity Identity = new Identity();
        public SystemInfo System = new SystemInfo();
        public Acquisition Acquisition = new Acquisition();
        public Trigger Trigger = new Trigger();
        public Dictionary<string, Channel> Channels = new Dictionary<string, Channel>(StringComparer.OrdinalIgnoreCase);
        public bool Initialized;
        internal double frequency, amplitude;
        internal Queue<string> errors = new Queue<string>();

        public AgilentU2701A()
        {
            Channels["Channel1"] = new Channel { driver = this };
        }

        public Dictionary<string, Channel> Measurements { get { return Channels; } }

        public IIviDriverUtility Utility { get { return this; } }

        void IIviDriverUtility.ErrorQuery(ref int errorCode, ref string errorMessage)
        {
            errorCode = errors.Count > 0 ? -1 : 0;
            errorMessage = errors.Count > 0 ? errors.Dequeue() : "No error";
        }

        public void Initialize(string resourceName, bool idQuery, bool reset, string optionString)
        {
            string signal = Environment.GetEnvironmentVariable("U2701A_SIGNAL");
            if (string.IsNullOrEmpty(signal))
            {
                throw new InvalidOperationException("No instrument found at " + resourceName);
            }
            string[] values = signal.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            frequency = double.Parse(values[0], CultureInfo.InvariantCulture);
            amplitude = double.Parse(values[1], CultureInfo.InvariantCulture);
            Identity.InstrumentModel = "U2701A";
            Identity.InstrumentFirmwareRevision = "stub-1.0";
            // The serial number is taken from the fourth "::"-separated field of the resource
            // name, where the real driver reads it from the instrument. A name with fewer than
            // four fields throws IndexOutOfRangeException here.
            System.SerialNumber = resourceName.Split("::")[3];
            Initialized = true;
        }

        public void Close()
        {
            Initialized = false;
        }
    }

    public class Identity
    {
        public string Description = "U2701A stand-in", Identifier = "AgilentU2701A", Revision = "stub-1.0";
        public string InstrumentModel, InstrumentFirmwareRevision;
    }

    public class SystemInfo
    {
        public string SerialNumber;
    }

    public class Acquisition
    {
        public double TimePerRecord, StartTime;
    }

    public class Trigger
    {
        public AgilentU2701ATriggerModifierEnum Modifier;
    }

    public class Channel : IAgilentU2701AMeasurement
    {
        public bool Enabled;
        public double Range, Offset;
        internal AgilentU2701A driver;

        private double[] Record(int points)
        {
            double[] record = new double[points];
            for (int i = 0; i < points; i++)
            {
                double t = driver.Acquisition.StartTime + i * driver.Acquisition.TimePerRecord / points;
                double volts = driver.amplitude * Math.Sin(2 * Math.PI * driver.frequency * t);
                record[i] = Math.Max(Offset - Range / 2, Math.Min(Offset + Range / 2, volts));
            }
            return record;
        }

        public void ReadWaveform(int points, ref double[] waveform, ref double scaleFactor, ref double offset)
        {
            waveform = Record(points);
            scaleFactor = Range / 256;
            offset = Offset;
        }

        // Frequency from the rising crossings of the Offset level
        public void ReadWaveformMeasurement(AgilentU2701AMeasurementEnum measurement, int points, ref double value)
        {
            double[] record = Record(points);
            double first = 0, last = 0;
            int crossings = 0;
            for (int i = 1; i < points; i++)
            {
                if (record[i - 1] < Offset && record[i] >= Offset)
                {
                    last = i - (record[i] - Offset) / (record[i] - record[i - 1]);
                    if (crossings == 0)
                    {
                        first = last;
                    }
                    crossings++;
                }
            }
            if (crossings < 2)
            {
                driver.errors.Enqueue("No full period in the record");
                return;
            }
            value = (crossings - 1) * points / ((last - first) * driver.Acquisition.TimePerRecord);
        }
    }
}
