/*
 * Drives the programmer's forms through their real UI in-process. It opens a MainForm, reaches
 * private grids, toolbars, buttons and lookups by reflection, clicks and types into them, and
 * pumps the message loop until a condition holds. It then checks the devices.xml and program files
 * written next to the test binaries. The helpers share the static paths and the answered counter.
 * AnswerYes must be started before a click that raises a modal question, so its timer is already
 * ticking inside that dialog's loop. The connection test also hosts a PixelServerComponent on a
 * local port and reads each message the program sends to it.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using NORTALIA.Control.Data;
using NORTALIA.Control.Programmer;
using NORTALIA.Control.Programmer.Forms.Edit;
using Pixel.Server;
using Pixel.Server.Clients;
using PxAnim;
using PxAnim.Controls;
using Xunit;

namespace NORTALIA.Tests
{
    public class ProgrammerTests
    {
        /// <summary>
        /// Every test reads and writes the same devices.xml beside the test assembly, so each one
        /// first deletes or rewrites it.
        /// </summary>
        static string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static string DevicesFile = Path.Combine(Dir, "devices.xml");

        /// <summary>
        /// A wrong field name makes GetField return null, and the call then throws
        /// NullReferenceException; a wrong T throws InvalidCastException.
        /// </summary>
        static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs at most 200 rounds of 20 ms, about 4 seconds, and never fails on timeout, so the
        /// next Assert reports it. The condition is called once per round and not again after it
        /// returns true, so a TryTake condition consumes exactly one item. The last DoEvents
        /// handles messages queued after the condition became true.
        /// </summary>
        static void Pump(Func<bool> until)
        {
            for (int i = 0; i < 200 && !until(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        static DataGridView Grid(Form form, string gridControl)
        {
            // The named field holds a container whose first child is the actual DataGridView.
            return (DataGridView)Field<System.Windows.Forms.Control>(form, gridControl).Controls[0];
        }

        static void Click(Form form, string dockControl, string caption)
        {
            // Every item whose text equals the caption is clicked; a caption that matches nothing
            // does nothing, silently.
            foreach (ToolStripItem item in ((ToolStrip)Field<System.Windows.Forms.Control>(form, dockControl).Controls[0]).Items)
            {
                if (item.Text == caption) item.PerformClick();
            }
            Application.DoEvents();
        }

        static void Type(DataGridView grid, int column, int row, string text)
        {
            grid.CurrentCell = grid[column, row];
            // The edit goes through the grid's normal begin, edit and commit path, so the form's
            // cell-change handlers run as they would for a user.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        /// <summary>
        /// Counts the dialogs answered by AnswerYes timers. A test takes a snapshot and compares it
        /// afterwards to prove no question was asked.
        /// </summary>
        static int answered;

        /// <summary>
        /// Answers Yes to the next question the editors ask.
        /// </summary>
        static System.Windows.Forms.Timer AnswerYes()
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            // The timer disposes itself when it finds a modal form, so it answers only once.
            // Setting DialogResult on a modal form closes it. Until a dialog appears the timer
            // keeps ticking, which is why the caller can dispose the returned timer.
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Modal)
                    {
                        timer.Dispose();
                        answered++;
                        f.DialogResult = DialogResult.Yes;
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        static MainForm Main()
        {
            MainForm main = new MainForm();
            // Show plus DoEvents makes the form and its handles exist before the tests reach into
            // it.
            main.Show();
            Application.DoEvents();
            return main;
        }

        static void WriteDevices(params string[] devices)
        {
            // Each device: "Name@Address:Stepper,Stepper".
            DevicesDataSet ds = new DevicesDataSet();
            foreach (string d in devices)
            {
                string[] parts = d.Split('@', ':');
                DevicesDataSet.DevicesRow dev = ds.Devices.AddDevicesRow(parts[0], parts[1]);
                // n restarts for each device, so MinAngle is 10, 20, 30 for its first, second and
                // third stepper; the connection test expects 10 and 20 back in "sang".
                int n = 0;
                foreach (string name in parts[2].Split(','))
                {
                    DevicesDataSet.SteppersRow st = ds.Steppers.NewSteppersRow();
                    st.DeviceID = dev.ID; st.Name = name; st.StepAngle = 1; st.MinAngle = 10 * ++n; st.MaxAngle = 90;
                    ds.Steppers.AddSteppersRow(st);
                }
            }
            // Data only, matching the IgnoreSchema reads the tests use to check the file.
            ds.WriteXml(DevicesFile, XmlWriteMode.IgnoreSchema);
        }

        [Fact]
        public void DevicesAndSteppersAreSavedAndLoadedAgain()
        {
            // With no devices.xml the editor starts with no devices.
            File.Delete(DevicesFile);
            MainForm main = Main();
            DevicesEditXtraForm devs = main.OpenDevices();
            Pump(() => devs.Visible);
            Click(devs, "devToolsStandaloneBarDockControl", "New");
            DataGridView grid = Grid(devs, "devsGridControl");
            // New leaves the new row's name cell already in edit mode, so the text goes straight
            // into its editor.
            grid.EditingControl.Text = "Arm";
            grid.EndEdit();
            Type(grid, 1, 0, "127.0.0.1");
            Click(devs, "stsStandaloneBarDockControl", "New");
            Click(devs, "stsStandaloneBarDockControl", "New");
            DataGridView steppers = Grid(devs, "stsGridControl");
            Assert.Equal(2, steppers.Rows.Count);
            Type(steppers, 0, 1, "Elbow");
            // The test reads the file only after Close and expects the edits to be in it by then.
            devs.Close();

            DevicesDataSet saved = new DevicesDataSet();
            saved.ReadXml(DevicesFile, XmlReadMode.IgnoreSchema);
            Assert.Equal("Arm@127.0.0.1", saved.Devices[0].Name + "@" + saved.Devices[0].Address);
            DevicesDataSet.SteppersRow[] rows = saved.Devices[0].GetSteppersRows();
            // The first stepper keeps the default name; only the second was renamed.
            Assert.Equal(new[] { "Axis Stepper", "Elbow" }, Array.ConvertAll(rows, r => r.Name));
            // A new stepper is expected to start with step 0.5, min 0 and max 720.
            Assert.Equal(new[] { 0.5f, 0f, 720f }, new[] { rows[1].StepAngle, rows[1].MinAngle, rows[1].MaxAngle });

            devs = main.OpenDevices();
            Pump(() => devs.Visible);
            Assert.Equal("Arm", Grid(devs, "devsGridControl")[0, 0].Value);
            steppers = Grid(devs, "stsGridControl");
            // The steppers grid may fill only after more messages, so the test waits for both
            // rows.
            Pump(() => steppers.Rows.Count == 2);
            Assert.Equal("Elbow", steppers[0, 1].Value);
            // The Delete click raises a modal confirmation, so the answer must be started before
            // it.
            AnswerYes();
            Click(devs, "stsStandaloneBarDockControl", "Delete");
            saved = new DevicesDataSet();
            saved.ReadXml(DevicesFile, XmlReadMode.IgnoreSchema);
            // The file already has one stepper while the editor is still open, so a confirmed
            // delete is expected to be written at once.
            Assert.Single(saved.Steppers.Rows);

            // A new device deleted while its name editor is open: the grid goes on editing the others.
            Click(devs, "devToolsStandaloneBarDockControl", "New");
            grid = Grid(devs, "devsGridControl");
            // The new device's name cell is in edit mode when Delete is clicked.
            Assert.NotNull(grid.EditingControl);
            AnswerYes();
            Click(devs, "devToolsStandaloneBarDockControl", "Delete");
            // The new device was the last row: the steppers pane follows the focus back to Arm.
            Pump(() => steppers.Rows.Count == 1);
            Assert.Single(steppers.Rows);
            // Renames Arm at row 0.
            Type(grid, 0, 0, "Crane");
            saved = new DevicesDataSet();
            saved.ReadXml(DevicesFile, XmlReadMode.IgnoreSchema);
            // Only Crane is saved: the deleted new device never reaches the file, and the rename
            // is written without closing the editor.
            Assert.Equal(new[] { "Crane" }, Array.ConvertAll(saved.Devices.Select(), r => r["Name"]));
            main.Close();
        }

        [Fact]
        public void ProgramIsSavedAndOpenedAgainWithItsKeys()
        {
            // Arm gets the two steppers and Crane the three; the lookup value 2 below selects
            // Crane.
            WriteDevices("Arm@127.0.0.1:Base,Elbow", "Crane@127.0.0.2:Hoist,Jib,Slew");
            string file = Path.Combine(Dir, "crane.prog");
            File.Delete(file);
            MainForm main = Main();
            // An empty path opens a new program on the first device, whose steppers name the
            // curves.
            ProgramXtraForm prog = main.OpenProgram("");
            Pump(() => prog.Visible);
            AnimationsEditControl curves = Field<AnimationsEditControl>(prog, "animationsEditControl");
            Assert.Equal(new[] { "Base", "Elbow" }, curves.ValueAnimations.ConvertAll(a => a.Name));

            // Changing the device asks a question; the answer lets the curves switch to Crane's
            // steppers.
            AnswerYes();
            Field<LookUpEdit>(prog, "devLookUpEdit").EditValue = 2;
            Assert.Equal(new[] { "Hoist", "Jib", "Slew" }, curves.ValueAnimations.ConvertAll(a => a.Name));
            // ValueKey takes the value and then the time, so this adds value 0.5 at time 2 to the
            // Jib curve.
            curves.ValueAnimations[1].Keys.Add(new ValueKey(0.5f, 2));
            // fileName is private to the EditXtraForm base, so the field is looked up on that type
            // to give Save a path.
            typeof(EditXtraForm).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(prog, file);
            prog.Activate();
            main.Save();
            // After saving, the title shows the file name without its extension.
            Assert.Equal("crane", prog.Text);

            // The file's device is not the first: the program opens on it without asking.
            int asked = answered;
            // This timer would answer any question asked while the file opens. If answered stays
            // equal to the snapshot, none was asked; the timer is disposed because nothing used
            // it.
            System.Windows.Forms.Timer answer = AnswerYes();
            ProgramXtraForm opened = main.OpenProgram(file);
            Pump(() => opened.Visible);
            answer.Dispose();
            Assert.Equal(asked, answered);
            curves = Field<AnimationsEditControl>(opened, "animationsEditControl");
            Assert.Equal(2, Field<LookUpEdit>(opened, "devLookUpEdit").EditValue);
            Assert.Equal(new[] { "Hoist", "Jib", "Slew" }, curves.ValueAnimations.ConvertAll(a => a.Name));
            ValueKeyCollection keys = curves.ValueAnimations[1].Keys;
            // The Jib curve's first key, at time 0 with value -1, comes back with the added key at
            // time 2 with value 0.5.
            Assert.Equal(new[] { 0f, 2f, -1f, 0.5f }, new[] { keys[0].Time, keys[1].Time, keys[0].Value, keys[1].Value });
            Assert.Equal("crane", opened.Text);
            main.Close();
        }

        [Fact]
        public void ConnectedProgramSendsConfigAnglesRunAndStop()
        {
            // With no devices, Connect has nothing to connect to.
            File.Delete(DevicesFile);
            MainForm main = Main();
            ProgramXtraForm none = main.OpenProgram("");
            Pump(() => none.Visible);
            Field<SimpleButton>(none, "connSimpleButton").PerformClick();
            // With no device to reach, the button stays on Connect.
            Assert.Equal("Connect", Field<SimpleButton>(none, "connSimpleButton").Text);
            none.Close();

            WriteDevices("Arm@127.0.0.1:Base,Elbow");
            // Hosts the device end of the link in-process.
            PixelServerComponent device = new PixelServerComponent();
            device.Port = 32478;
            device.ClientType = PixelServerComponent.PixelServerClientType.NORTALIA;
            BlockingCollection<string> got = new BlockingCollection<string>();
            PixelServerNORTALIAClient link = null;
            // Each connection keeps its client, queues every message as "name data" in a
            // thread-safe queue the test drains, and asks the program for its config.
            device.ClientConnected += e =>
            {
                link = (PixelServerNORTALIAClient)e.Client;
                link.OnData += (c, d) => got.Add(d.Name + " " + d.Data);
                link.SendGetConfig();
            };
            device.Start();
            try
            {
                ProgramXtraForm prog = main.OpenProgram("");
                Pump(() => prog.Visible);
                SimpleButton connect = Field<SimpleButton>(prog, "connSimpleButton");
                SimpleButton run = Field<SimpleButton>(prog, "runSimpleButton");
                connect.PerformClick();
                Assert.Equal("Disconnect", connect.Text);

                string cmd = null;
                Pump(() => got.TryTake(out cmd));
                Assert.StartsWith("config ", cmd);
                // Substring(7) drops the 7 characters of "config " and leaves the XML of the
                // devices data set.
                DevicesDataSet config = (DevicesDataSet)Pixel.Server.Utils.Misc.DataSetFromXmlString(typeof(DevicesDataSet), cmd.Substring(7));
                Assert.Equal(new[] { "Base", "Elbow" }, Array.ConvertAll(config.Devices[0].GetSteppersRows(), r => r.Name));
                Pump(() => got.TryTake(out cmd));
                // The start angles are Base's MinAngle 10 and Elbow's 20, with three decimals and
                // separated by semicolons.
                Assert.Equal("sang 10.000;20.000", cmd);

                run.PerformClick();
                Pump(() => got.TryTake(out cmd));
                Assert.StartsWith("program ", cmd);
                // Substring(8) drops "program ".
                ProgramDataSet sent = (ProgramDataSet)Pixel.Server.Utils.Misc.DataSetFromXmlString(typeof(ProgramDataSet), cmd.Substring(8));
                // The program is for Arm, ID 1, with one curve for each of its two steppers.
                Assert.Equal(1, sent.Info[0].DeviceID);
                Assert.Equal(2, sent.Anims.Count);
                Assert.Equal("Stop", run.Text);

                // The Run button follows the state the device reports: "stopped" shows Run and
                // "running" shows Stop.
                link.SendCommand("state", "stopped");
                Pump(() => run.Text == "Run");
                Assert.Equal("Run", run.Text);
                link.SendCommand("state", "running");
                Pump(() => run.Text == "Stop");
                run.PerformClick();
                Pump(() => got.TryTake(out cmd));
                // Carries 1, the same value as the sent program's DeviceID.
                Assert.Equal("stop_program 1", cmd);

                // Disconnect and Connect at once: the old link's end leaves the new link up.
                connect.PerformClick();
                Assert.Equal("Connect", connect.Text);
                connect.PerformClick();
                Pump(() => got.TryTake(out cmd));
                Assert.StartsWith("config ", cmd);
                Pump(() => got.TryTake(out cmd));
                Assert.Equal("sang 10.000;20.000", cmd);
                Assert.Equal("Disconnect", connect.Text);
                connect.PerformClick();
                // The final Disconnect is expected to drop the server's only client.
                Pump(() => device.Clients.Count == 0);
                Assert.Empty(device.Clients);

                // A program whose curves are in another order, one with no stepper: each curve drives its own stepper.
                string file = Path.Combine(Dir, "reordered.prog");
                // Curves are stored Elbow, Base, Wrist. Arm's steppers are Base and Elbow, and
                // Wrist has no stepper.
                ProgramDataSet ds = new ProgramDataSet();
                ds.Info.AddInfoRow("Arm", 1);
                ds.AnimsKeys.AddAnimsKeysRow(ds.Anims.AddAnimsRow("Elbow"), 0, 1);
                ds.AnimsKeys.AddAnimsKeysRow(ds.Anims.AddAnimsRow("Base"), 0, -1);
                ds.AnimsKeys.AddAnimsKeysRow(ds.Anims.AddAnimsRow("Wrist"), 0, 0);
                ds.WriteXml(file, XmlWriteMode.IgnoreSchema);
                ProgramXtraForm loaded = main.OpenProgram(file);
                Pump(() => loaded.Visible);
                Field<SimpleButton>(loaded, "connSimpleButton").PerformClick();
                Pump(() => got.TryTake(out cmd));
                Assert.StartsWith("config ", cmd);
                Pump(() => got.TryTake(out cmd));
                // Angles come in stepper order, Base then Elbow: Base's curve keyed at -1 gives
                // 10, and Elbow's keyed at 1 gives 90. Nothing is sent for Wrist.
                Assert.Equal("sang 10.000;90.000", cmd);
                main.Close();
            }
            finally
            {
                // The server is stopped even when an assertion fails, freeing the port.
                device.Stop();
            }
        }
    }
}
