/*
 * These tests run the program's entry point in-process against the simulated scope. Each sets
 * U2701A_SIGNAL, captures console output, and checks the printed serial number, measured
 * frequency, waveform log, error queries and closing.
 */
using System;
using System.IO;
using Agilent.AgilentU2701A.Interop;
using Xunit;

namespace Example1.Tests
{
    // One class, since every test sets the console and U2701A_SIGNAL
    public class DemoTests
    {
        // Runs the program's Main on a signal, with Enter on its input; returns what it printed
        private static string Run(string signal)
        {
            Environment.SetEnvironmentVariable("U2701A_SIGNAL", signal);
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader("\n"));
            // The entry point is found through the assembly that holds AgilentU2701A, so Main must
            // be compiled into that same assembly.
            typeof(AgilentU2701A).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            return output.ToString();
        }

        [Fact]
        public void MeasuresWritesAndClosesWithASignal()
        {
            // Deleting the log first means the 2000 lines read below come from this run.
            File.Delete("waveform_points.log");
            string output = Run("1000 2");
            Assert.Contains("Serial#           : MY00000B12", output);
            Assert.InRange(double.Parse(output.Split("Frequency= ")[1].Split('\n')[0]), 999.0, 1001.0);
            string[] points = File.ReadAllLines("waveform_points.log");
            Assert.Equal(2000, points.Length);
            Assert.Equal(2.0, double.Parse(points[50]), 9);
            Assert.Contains("ErrorQuery        : 0, No error", output);
            Assert.Contains("Closing initialized driver...", output);
        }

        [Fact]
        public void ReportsNoInstrumentWithoutClosing()
        {
            // A null signal clears the variable, so Initialize throws before the driver is
            // initialized, and Close is never reached.
            string output = Run(null);
            Assert.Contains("Exception Error:", output);
            Assert.DoesNotContain("Closing", output);
        }

        [Fact]
        public void PrintsAQueuedErrorBeforeTheLastQuery()
        {
            // With a 50 Hz signal the stub is expected to find fewer than two rising crossings and
            // queue an error. The -1 line must therefore print before the final "No error" query.
            string output = Run("50 1");
            Assert.InRange(output.IndexOf("ErrorQuery        : -"), 0, output.IndexOf("ErrorQuery        : 0, No error"));
        }
    }
}
