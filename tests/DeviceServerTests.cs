/*
 * Runs the device server executable under a pseudo-terminal and drives one programmer session
 * against it over TCP port 32478: connect, send a two-stepper config, send a program, reconnect
 * eight times while the program runs, then press Escape. The server's replies are checked in
 * order: "get config" on every connect, "state stopped" after the first config and "state running"
 * after each config sent during the run. The test also reads back the saved device_config.xml and
 * the log.txt the server writes. Xml and WaitFor are shared helpers: one serializes a dataset, the
 * other polls a condition for about ten seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using NORTALIA.Control.Data;
using Pixel.Server;
using Pixel.Server.Clients;
using Xunit;

namespace NORTALIA.Tests
{
    public class DeviceServerTests
    {
        /// <summary>
        /// The test output folder, which holds the server executable and the files it writes; the
        /// server is started with this as its working directory.
        /// </summary>
        static string Dir = AppDomain.CurrentDomain.BaseDirectory;

        static string Xml(System.Data.DataSet ds)
        {
            // AcceptChanges marks every added row as unchanged before the dataset is turned into
            // an XML string.
            ds.AcceptChanges();
            return Pixel.Server.Utils.Misc.DataSetToXmlString(ds);
        }

        /// <summary>
        /// Checks done once at once, then up to 100 more times 100 ms apart (about 10 s), and fails
        /// with the message what if it never becomes true.
        /// </summary>
        static void WaitFor(Func<bool> done, string what)
        {
            bool ok = done();
            for (int i = 0; i < 100 && !ok; i++)
            {
                Thread.Sleep(100);
                ok = done();
            }
            Assert.True(ok, what);
        }

        [Fact]
        public void ProgrammerSessionRunsAndEscapeQuits()
        {
            // Removing the old config and log means the asserts below see only what this run
            // writes; File.Delete does not throw when the file is absent.
            File.Delete(Path.Combine(Dir, "device_config.xml"));
            File.Delete(Path.Combine(Dir, "log.txt"));
            // script runs the server on a pseudo-terminal, so the key codes written to its
            // standard input later reach it as terminal input; stty fixes that terminal at 30 rows
            // by 100 columns.
            ProcessStartInfo psi = new ProcessStartInfo("script", "-qfec \"stty rows 30 cols 100; mono NORTALIA.DeviceServer.exe\" /dev/null");
            psi.WorkingDirectory = Dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["TERM"] = "xterm";
            // MONO_IOMAP=all makes Mono ignore differences in case and path separators when it
            // opens files.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process proc = Process.Start(psi);
            // The output is read and thrown away, so a full output pipe cannot block the server.
            proc.OutputDataReceived += (s, e) => { };
            proc.BeginOutputReadLine();
            try
            {
                BlockingCollection<string> received = null;
                PixelServerNORTALIAClient client = null;
                string cmd;
                // connect waits for the listener, then makes a new client and a new reply queue.
                // The first message from the server must be "get config" within 10 s. Each
                // client's handler adds to the local got, so a disposed client can never feed the
                // queue of the next one.
                Action connect = () =>
                {
                    TcpClient tcp = null;
                    // The TcpClient constructor throws SocketException while nothing listens;
                    // WaitFor retries until the connection succeeds.
                    WaitFor(() => { try { tcp = new TcpClient("127.0.0.1", 32478); return true; } catch (SocketException) { return false; } }, "server listens");
                    BlockingCollection<string> got = received = new BlockingCollection<string>();
                    client = new PixelServerNORTALIAClient(new PixelServer(), tcp);
                    client.OnData += (c, e) => got.Add(e.Name + " " + e.Data);
                    Assert.True(received.TryTake(out cmd, 10000), "reply");
                    Assert.Equal("get config", cmd);
                };
                connect();
                // Backspace at the start of the line, where the cursor waits: the server goes on.
                proc.StandardInput.Write((char)127);
                proc.StandardInput.Flush();

                DevicesDataSet devs = new DevicesDataSet();
                // The device, named "Arm", gets two steppers, each with step angle 1 and a range
                // of 0 to 90.
                DevicesDataSet.DevicesRow dev = devs.Devices.AddDevicesRow("Arm", "127.0.0.1");
                foreach (string name in new[] { "Base", "Elbow" })
                {
                    DevicesDataSet.SteppersRow st = devs.Steppers.NewSteppersRow();
                    st.DeviceID = dev.ID; st.Name = name; st.StepAngle = 1; st.MinAngle = 0; st.MaxAngle = 90;
                    devs.Steppers.AddSteppersRow(st);
                }
                // The server answers the config with its state and saves the config to
                // device_config.xml; both are checked below.
                client.SendCommand("config", Xml(devs));
                Assert.True(received.TryTake(out cmd, 10000), "reply");
                Assert.Equal("state stopped", cmd);

                DevicesDataSet written = new DevicesDataSet();
                // IgnoreSchema loads the rows into the typed dataset's own tables, and
                // GetSteppersRows then follows the relation from device to steppers.
                written.ReadXml(Path.Combine(Dir, "device_config.xml"), System.Data.XmlReadMode.IgnoreSchema);
                Assert.Equal(new[] { "Base", "Elbow" }, Array.ConvertAll(written.Devices[0].GetSteppersRows(), r => r.Name));

                ProgramDataSet prog = new ProgramDataSet();
                // The Info row ties the program to the device by its name and ID.
                prog.Info.AddInfoRow("Arm", dev.ID);
                // A curve for a stepper that the device does not have is skipped.
                prog.AnimsKeys.AddAnimsKeysRow(prog.Anims.AddAnimsRow("Wrist"), 0, 1);
                ProgramDataSet.AnimsRow anim = prog.Anims.AddAnimsRow("Elbow");
                prog.AnimsKeys.AddAnimsKeysRow(anim, 0, 1);
                client.SendCommand("program", Xml(prog));
                // The program has started once the log has the "Run Program..." line.
                WaitFor(() => File.ReadAllText(Path.Combine(Dir, "log.txt")).Contains("Run Program..."), "program runs");
                // The curve holds 1, the top of 0..90: the screen shows Elbow stepping up from 0.
                Thread.Sleep(500);

                // The programmer reconnects while the program runs: its config rebuilds the steppers, the run goes on.
                for (int i = 0; i < 8; i++)
                {
                    // Each new config rebuilds the steppers, yet every reply must still be "state
                    // running", so the run has not been stopped.
                    client.Dispose();
                    connect();
                    client.SendCommand("config", Xml(devs));
                    Assert.True(received.TryTake(out cmd, 10000), "reply");
                    Assert.Equal("state running", cmd);
                }

                // 27 is the Escape key.
                proc.StandardInput.Write((char)27);
                proc.StandardInput.Flush();
                // The server must exit within 10 s, even though the last client is still
                // connected.
                Assert.True(proc.WaitForExit(10000), "Escape ends the server with a client connected");
                string log = File.ReadAllText(Path.Combine(Dir, "log.txt"));
                Assert.Contains("Client Connected: 127.0.0.1", log);
                Assert.Contains("Server stopped!", log);
                client.Dispose();
            }
            finally
            {
                // If an assert fails, the server is killed so it does not keep holding the port
                // and files.
                if (!proc.HasExited) proc.Kill();
            }
        }
    }
}
