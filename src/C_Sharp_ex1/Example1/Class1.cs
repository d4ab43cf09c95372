using System;
using Ivi.Driver.Interop;
using Agilent.AgilentU2701A.Interop;
using System.IO;

namespace Example1
{
    class AgilentU2701ADemo
    {
        /// <summary>
        /// The driver is reached through COM interop, so Main runs in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // ResourceName  - Identifies a particular instrument.
            string ResourceName = "USB0::2391::10520::MY00000B12::0::INSTR";
            // OptionString  - A string that is a list of one or more of the following components,
            //                 separated by commas:      DriverSetup= , Simulate= , Trace=  , TraceName=
            string OptionsString = "Simulate=false, QueryInstrStatus=true, DriverSetup= Trace=false, TraceName=TraceOut";

            // Create the driver object instance
            AgilentU2701A  driver = new AgilentU2701A();

            // Any exception, including one from Initialize, is printed and swallowed so execution
            // always reaches the close step below. Close runs only if Initialize succeeded.
            try
            {
                // Display driver info before initialize
                Console.WriteLine("Description       : " + driver.Identity.Description);
                Console.WriteLine("Identifier        : " + driver.Identity.Identifier);
                Console.WriteLine("Revision          : " + driver.Identity.Revision);

                // Initialize
                driver.Initialize(ResourceName, true, true, OptionsString);

                // Display driver info after initialize
                Console.WriteLine("InstrumentModel   : " + driver.Identity.InstrumentModel);
                Console.WriteLine("FirmwareRevision  : " + driver.Identity.InstrumentFirmwareRevision);
                Console.WriteLine("Serial#           : " + driver.System.SerialNumber);

                // Configure Channel
                driver.Channels["CHANNEL1"].Enabled = true;
                driver.Channels["Channel1"].Range = 8;
                driver.Channels["Channel1"].Offset = 0;

                driver.Acquisition.TimePerRecord = 0.010;         // Specify 0.01 seconds of sample data for acquisition
                driver.Acquisition.StartTime = 0.0;               // Data starts 0.0 seconds from trigger point
                driver.Trigger.Modifier = AgilentU2701ATriggerModifierEnum.AgilentU2701ATriggerModifierAuto;              // Enable Auto Trigger
                
                // Read waveform
                double[] waveform = new double[1250];
                double scaleFactor = 0.0 ;
                double offset = 0.0;
                int waveformSize = 2000;
                double frequency = 0.0;

                IAgilentU2701AMeasurement measured = driver.Measurements["Channel1"];
                // The frequency and the waveform both come from the same channel, using the same
                // point count.
                measured.ReadWaveformMeasurement(AgilentU2701AMeasurementEnum.AgilentU2701AMeasurementFrequency, waveformSize, ref frequency);
                measured.ReadWaveform(waveformSize, ref waveform, ref scaleFactor, ref offset);

                // Write out to the file
                Console.WriteLine("Frequency= {0}", frequency);
                Console.WriteLine("Waveform points:");
                // Only the first 50 points are echoed to the console, so the array must hold at
                // least 50 values. The file gets every element.
                for (int i = 0; i < 50; i++)
                {
                    Console.WriteLine(waveform[i].ToString());
                }
                writetofile( "waveform_points.log", waveform);
                // Optional - Verify instrument is configured correctly
                ReadInstrumentErrors(driver);
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nException Error:\n  " + ex.Message);
            }

            // Close the driver - if it was ever initialized
            if (driver.Initialized == true)
            {
                Console.WriteLine("\nClosing initialized driver...");
                driver.Close();
            }

            Console.Write("\nDone - Press Enter to Exit ");
            // Waits for Enter so the console output stays visible.
            Console.ReadLine();
        }

        // This function queries the instrument error queue and displays any errors.
        private static void ReadInstrumentErrors(IIviDriver IviDrvr)
        {
            // Seeded with a nonzero value so the loop runs at least once. The loop ends only when
            // the query returns 0, so every queued error is printed, followed by that final 0
            // entry.
            int errorNumber = 999;
            string errorMessage = null;

            Console.WriteLine();

            while (errorNumber != 0)
            {
                IviDrvr.Utility.ErrorQuery(ref errorNumber, ref errorMessage);
                Console.WriteLine("ErrorQuery        : {0}, {1}", errorNumber, errorMessage);
            }

        }

        /// <summary>
        /// Writes one value per line in array order. The file is created or overwritten, and an
        /// empty array gives an empty file.
        /// </summary>
        public static void writetofile(string filename, double[] data)
        {
            //Pass the filepath and filename to the StreamWriter Constructor
            StreamWriter sw = new StreamWriter(filename);
            //Write a line of text

            for (int i=0; i<data.Length; i++)
            {
                sw.WriteLine(data[i]);
            }
            sw.Close();

        }

    }
}
