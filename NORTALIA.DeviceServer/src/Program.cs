/*
 * Runs a console server that holds a device's steppers, takes their configuration and motion
 * program from network clients, and draws their state in a text UI. Main starts the server
 * component and then loops. While a program runs, each pass maps every stepper's curve onto its
 * angle range, redraws the stepper panel at most every 0.2 s, and passes the current time in
 * seconds to the device. Client threads deliver named commands to OnNORTALIAData, which rebuilds
 * the steppers, sets angles, or starts and stops the program. The main loop, the disconnect
 * handler and the command handler take deviceLock around the shared device state. Logging and
 * drawing lock the log list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Pixel.Server;
using Pixel.Server.Clients;
using PxAnim;
using NORTALIA.Control;
using NORTALIA.Control.Data;
using Pixel.Server.Utils;
using System.Reflection;

namespace NORTALIA.DeviceServer
{
    class Program
    {
        /// <summary>
        /// Every logged line in order, newest last; the Log window shows its tail, and the list
        /// doubles as the lock object for all console drawing.
        /// </summary>
        private static List<string> log = new List<string>();
        private static List<string> stText = new List<string>();
        private static PixelServerComponent pxServCompo;
        private static Device device = null;
        /// <summary>
        /// Seconds between redraws of the stepper rows in the main loop.
        /// </summary>
        private static float consoleUpdateInterval = 0.2f;
        /// <summary>
        /// Seconds on the same clock as the main loop, which is DateTime ticks times 1e-7.
        /// </summary>
        private static double consoleUpdatedTime = 0;

        /// <summary>
        /// Seconds at which RunProgram started; curve time is measured from here.
        /// </summary>
        private static double runStartTime = 0;
        /// <summary>
        /// While true, the main loop overwrites every stepper angle from its curve, and a client
        /// disconnect keeps the device instead of dropping it.
        /// </summary>
        private static bool progRunning = false;
        private static readonly object deviceLock = new object();


        /// <summary>
        /// Directory of the running assembly, set in Main; log.txt and device_config.xml are
        /// written there.
        /// </summary>
        internal static string exePath = "";
        private static void Log(string msg)
        {
            // Client threads log too: one message at a time is written and drawn.
            lock (log)
            {
                string str = DateTime.Now.ToString("dd.MM.yy HH:mm:ss > ") + msg;

                // OpenOrCreate followed by the seek to End appends; without the seek, new text
                // would overwrite the start of the file.
                FileStream wrFileStr = new FileStream(Program.exePath + "\\log.txt", FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
                BinaryWriter wrFile = new BinaryWriter(wrFileStr);
                wrFileStr.Seek(0, SeekOrigin.End);
                wrFile.Write((str + Environment.NewLine).ToCharArray());
                wrFile.Close();
                wrFileStr.Close();
                wrFileStr.Dispose();

                log.Add(str);
                UpdateConsole();
            }
        }
        private static void UpdateConsole()
        {
            // Log calls this while already holding the lock on log; Monitor locks are reentrant,
            // so the same thread does not block itself.
            lock (log)
            {
                Console.Clear();
                // The Log window covers the 8 rows above the bottom line, and the Steppers window
                // gets one row per stepper plus 2 border rows.
                DrawWnd(0, Console.WindowHeight - 9, Console.WindowWidth, 8, "Log", log);
                if (device == null)
                {
                    DrawWnd(0, 0, Console.WindowWidth, 2, "Steppers", stText);
                }
                else
                {
                    DrawWnd(0, 0, Console.WindowWidth, device.Steppers.Count + 2, "Steppers", stText);
                }
                // Parks the cursor on the bottom row, where Main erases the echoed key characters.
                Console.SetCursorPosition(0, Console.WindowHeight - 1);
            }
        }
        /// <summary>
        /// Fills a window's interior from the bottom row upward with the newest entries of text, so
        /// the last entry sits lowest. With h=8 the interior has 6 rows, and a list of 10 entries
        /// shows entries 4 to 9.
        /// </summary>
        private static void DrawWndText(int xp, int yp, int w, int h, List<string> text)
        {
            int hh = 1;

            int tx = xp + hh;
            int ty = yp + hh;
            // Interior width is w-2; one more column is kept for the space added after each line.
            // With w=80, tw=77, a 100-character line is cut to 74 characters plus "...", and the
            // trailing space brings the total to 78.
            int tw = w - hh * 3;
            int th = h - hh * 2;

            for (int i = 0; i < th; i++)
            {
                Console.SetCursorPosition(tx, ty + (th - i - 1));

                string str = "";
                int ts = text.Count - i - 1;
                if (ts >= 0)
                {
                    str = " " + text[ts];
                }
                if (str.Length > tw)
                {
                    str = str.Substring(0, tw - 3);
                    str += "...";
                }
                else if (str.Length < tw)
                {
                    str += new string(' ', tw - str.Length);
                }
                str += " ";
                Console.Write(str);
            }
        }
        private static void DrawWnd(int xp, int yp, int w, int h, string title)
        {
            DrawWnd(xp, yp, w, h, title, null);
        }
        /// <summary>
        /// Draws a box border with line-drawing characters, fills its text, then writes the title
        /// over the top border two columns in. The background is left black afterwards for plain
        /// writes.
        /// </summary>
        private static void DrawWnd(int xp, int yp, int w, int h, string title, List<string> text)
        {
            Console.BackgroundColor = ConsoleColor.DarkBlue;
            Console.ForegroundColor = ConsoleColor.Gray;

            for (int j = 0; j < h; j++)
            {
                int y = yp + j;
                Console.SetCursorPosition(xp, y);
                for (int i = 0; i < w; i++)
                {
                    char chr = '─';
                    if (j == 0)
                    {
                        if (i == 0)
                        {
                            chr = '┌';
                        }
                        else if (i == w - 1)
                        {
                            chr = '┐';
                        }
                        else
                        {
                            chr = '─';
                        }
                    }
                    else if (j == h - 1)
                    {
                        if (i == 0)
                        {
                            chr = '└';
                        }
                        else if (i == w - 1)
                        {
                            chr = '┘';
                        }
                        else
                        {
                            chr = '─';
                        }
                    }
                    else
                    {
                        if (i == 0)
                        {
                            chr = '│';
                        }
                        else if (i == w - 1)
                        {
                            chr = '│';
                        }
                        else
                        {
                            chr = ' ';
                        }
                    }
                    Console.Write(chr);
                }
            }

            if (text != null)
            {
                DrawWndText(xp, yp, w, h, text);
            }

            int xx = xp + 2;
            Console.SetCursorPosition(xx, yp);
            Console.Write("┤ ");
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write(title);
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.Write(" ├");

            Console.BackgroundColor = ConsoleColor.Black;
        }
        static void Main(string[] args)
        {
            Console.Clear();
           
            // Takes the full path of the assembly's first file, and the next line strips the file
            // name to leave the directory.
            exePath = Assembly.GetExecutingAssembly().GetFiles()[0].Name;
            exePath = PxAnim.Utils.Misc.PathRemoveFileName(exePath);

            // An empty device exists from the start, so the loop and the panel run before any
            // client sends a configuration.
            device = new Device();

            pxServCompo = new PixelServerComponent();
            pxServCompo.ClientConnected += new PixelServerClientEventHandler(pxServCompo_ClientConnected);
            pxServCompo.ClientDisconnected += new PixelServerClientEventHandler(pxServCompo_ClientDisconnected);
            pxServCompo.Port = 32478;
            pxServCompo.ClientType = PixelServerComponent.PixelServerClientType.NORTALIA;
            pxServCompo.Start();
            UpdateConsole();

            Log("Server started on port: " + pxServCompo.Port.ToString() + "!");

            bool wrk = true;
            while (wrk)
            {
                long ticks = DateTime.Now.Ticks;
                // Ticks are 100 ns units, so this gives seconds; RunProgram uses the same
                // conversion, so runTime is in seconds.
                double time = ticks * 1e-7;

                lock (deviceLock)
                if (device != null)
                {
                    if (progRunning)
                    {
                        double runTime = time - runStartTime;
                        foreach (Stepper step in device.Steppers)
                        {
                            // Maps a curve value from -1..1 onto MinAngle..MaxAngle. With Min 0
                            // and Max 180, a value of -1 gives 0, 0 gives 90, and 1 gives 180;
                            // values outside -1..1 extend the line past the range.
                            float angle = step.MinAngle + (step.anim.GetValueAtTime((float)runTime) + 1.0f) * 0.5f * (step.MaxAngle - step.MinAngle);
                            step.CurrentAngle = angle;
                        }
                    }
                    // Throttles panel redraws to one per consoleUpdateInterval, while angles and
                    // the device update still run on every pass.
                    if (time - consoleUpdatedTime > consoleUpdateInterval)
                    {
                        consoleUpdatedTime = time;
                        DrawDevice(device, 1, 1);
                    }
                    device.Update(time);
                }

                // Checked without blocking, so the loop keeps driving the steppers when no key is
                // pressed.
                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo keyInfo = Console.ReadKey();
                    if (keyInfo.Key == ConsoleKey.Escape)
                        wrk = false;
                    // A key that moved the cursor back, such as Backspace, leaves it at column 0.
                    Console.SetCursorPosition(Math.Max(0, Console.CursorLeft - 1), Console.CursorTop);
                    // Blanks the echoed key character and steps back onto the cleared cell.
                    Console.Write(' ');
                    Console.SetCursorPosition(Console.CursorLeft - 1, Console.CursorTop);
                }

                // The loop also ends if the server component stops by itself.
                if (pxServCompo.State == PixelServerComponent.PixelServerState.Stopped) wrk = false;
            }

            pxServCompo.Stop();
            pxServCompo.Dispose();
            // Logged after shutdown, so the final line still reaches log.txt and the window.
            Log("Server stopped!");
        }
        private static void pxServCompo_ClientDisconnected(PixelServerClientEventArgs e)
        {
            lock (deviceLock)
            {
                Log("Client Disconnected: " + e.Client.ClientIP);
                PixelServerNORTALIAClient pxNORTALIAClient = (PixelServerNORTALIAClient)e.Client;
                // Removing a new delegate instance works because delegates with the same static
                // method compare equal.
                pxNORTALIAClient.OnData -= new NORTALIADataEventHandler(OnNORTALIAData);
                if (!progRunning)
                    device = null;
                UpdateConsole();
            }
        }
        /// <summary>
        /// Rebuilds the steppers from a parsed dataset, creating and publishing a new device when
        /// there is none. Every old stepper is disposed first, so curves and angles from an earlier
        /// program are lost. Each stepper row becomes one stepper in row order, and that order is
        /// the index used by "sang".
        /// </summary>
        private static void UpdateDevice(Device dev, DevicesDataSet devsDataSet)
        {
            if (dev == null)
            {
                device = new Device();
                dev = device;
            }

            while (dev.Steppers.Count > 0)
            {
                Stepper oldstep = dev.Steppers[0];
                dev.Steppers.RemoveAt(0);
                oldstep.Dispose();
            }

            foreach (DevicesDataSet.SteppersRow row in devsDataSet.Steppers)
            {
                Stepper step = new Stepper();
                step.Name = row.Name;
                step.MinAngle = row.MinAngle;
                step.MaxAngle = row.MaxAngle;
                step.StepAngle = row.StepAngle;

                dev.Steppers.Add(step);
            }
        }

        /// <summary>
        /// Parses the XML configuration, saves a copy as device_config.xml without schema, then
        /// rebuilds the steppers from it.
        /// </summary>
        private static void UpdateDevice(Device dev, string data)
        {
            if (dev == null)
            {
                device = new Device();
                dev = device;
            }

            DevicesDataSet devsDataSet;
            devsDataSet = (DevicesDataSet)Pixel.Server.Utils.Misc.DataSetFromXmlString(typeof(DevicesDataSet), data);

            try
            {
                // If writing the file throws, the rebuild is skipped, and the finally block still
                // disposes the dataset.
                devsDataSet.WriteXml(exePath+"\\device_config.xml", XmlWriteMode.IgnoreSchema);
                UpdateDevice(dev, devsDataSet);
            }
            finally
            {
                if (devsDataSet != null)
                {
                    devsDataSet.Dispose();
                }
            }
        }
        /// <summary>
        /// Writes one row per stepper at y+i, with name, bit string and angle at three decimals in
        /// the current culture. Main passes (1,1), which places the rows inside the Steppers window
        /// border.
        /// </summary>
        private static void DrawDevice(Device dev, int x, int y)
        {
            if (dev == null) return;

            Console.BackgroundColor = ConsoleColor.DarkBlue;
            Console.ForegroundColor = ConsoleColor.Gray;

            int i = 0;
            foreach (Stepper step in dev.Steppers)
            {
                Console.SetCursorPosition(x + 1, y + i);
                Console.ForegroundColor = ConsoleColor.White;
                Console.Write(Pixel.Server.Utils.Misc.FitString(step.Name, 10));
                Console.ForegroundColor = ConsoleColor.Gray;
                Console.Write(": B[");
                Console.ForegroundColor = ConsoleColor.White;
                string bits = step.GetBitsString();
                Console.Write(bits);
                Console.ForegroundColor = ConsoleColor.Gray;
                Console.Write("] A: ");
                Console.ForegroundColor = ConsoleColor.White;
                Console.Write(Pixel.Server.Utils.Misc.FitString(step.CurrentAngle.ToString("n3"), 10));
                Console.ForegroundColor = ConsoleColor.Gray;
                i++;
            }
            Console.BackgroundColor = ConsoleColor.Black;
            Console.ForegroundColor = ConsoleColor.Gray;
        }
        /// <summary>
        /// Returns the first stepper whose name matches exactly, with a case-sensitive compare. It
        /// returns null when there is no device or no match.
        /// </summary>
        private static Stepper FindStepperByName(string name)
        {
            if (device == null) return null;
            foreach (Stepper stp in device.Steppers)
            {
                if (stp.Name == name) return stp;
            }
            return null;
        }
        private static void StopProgram()
        {
            // Only clears the flag; steppers keep the last angle the loop wrote.
            progRunning = false;
            Log("Stop Program...");
        }
        /// <summary>
        /// Replaces the key list of each named stepper with the program's keys for it; steppers the
        /// program does not name keep their old curves. It runs under deviceLock from
        /// OnNORTALIAData.
        /// </summary>
        private static void RunProgram(string progData)
        {
            ProgramDataSet pds = (ProgramDataSet)Pixel.Server.Utils.Misc.DataSetFromXmlString(typeof(ProgramDataSet), progData);
            foreach (ProgramDataSet.AnimsRow animRow in pds.Anims)
            {
                Stepper step = FindStepperByName(animRow.Name);
                // A curve for a stepper that the config does not hold is skipped.
                if (step == null) continue;
                step.anim.Keys.Clear();
                ProgramDataSet.AnimsKeysRow[] rows = animRow.GetAnimsKeysRows();
                for (int i = 0; i < rows.Length; i++)
                {
                    ProgramDataSet.AnimsKeysRow r = rows[i];
                    step.anim.Keys.Add(new ValueKey(r.Value, r.Time));
                }
            }
            
            long ticks = DateTime.Now.Ticks;
            double time = ticks * 1e-7;
            // Set after the curves are loaded, so curve time 0 is the moment the program starts.
            runStartTime = time;
            progRunning = true;
            Log("Run Program...");
        }
        private static void SendState(PixelServerNORTALIAClient c)
        {
            string data = "";
            if (progRunning)
            {
                data += "running";
            }
            else
            {
                data += "stopped";
            }
            // Replies with the state command, whose data is "running" or "stopped".
            c.SendCommand("state", data);
        }
        /// <summary>
        /// Runs on a client thread, and the whole switch holds deviceLock against the main loop.
        /// Command names it does not handle are ignored.
        /// </summary>
        private static void OnNORTALIAData(PixelServerNORTALIAClient c, NORTALIADataEventArgs e)
        {
            lock (deviceLock)
            switch (e.Name)
            {
                case "config":
                    Log("Config Received...");
                    UpdateDevice(device, e.Data);
                    UpdateConsole();
                    // Tells the client whether a program is running after each config.
                    SendState(c);
                    break;
                case "sang":
                    {
                        // Another client's disconnect may have dropped the config.
                        if (device == null) break;
                        // Angles arrive as semicolon-separated values applied by stepper index;
                        // "10;20.5" sets stepper 0 to 10 and stepper 1 to 20.5. Extra values are
                        // ignored, and steppers past the last value keep their angle. While a
                        // program runs, the main loop overwrites these angles.
                        string[] sp = e.Data.Split(';');
                        for (int i = 0; i < sp.Length && i < device.Steppers.Count; i++)
                        {
                            // The invariant culture makes "." the decimal separator whatever the
                            // machine's locale.
                            float ang = Convert.ToSingle(sp[i], CultureInfo.InvariantCulture);
                            Stepper stp = device.Steppers[i];
                            stp.CurrentAngle = ang;
                        }
                    }
                    break;
                case "program":
                    RunProgram(e.Data);
                    break;
                case "stop_program":
                    StopProgram();
                    break;
            }
        }

        private static void pxServCompo_ClientConnected(PixelServerClientEventArgs e)
        {
            Log("Client Connected: " + e.Client.ClientIP);
            PixelServerNORTALIAClient pxNORTALIAClient = (PixelServerNORTALIAClient)e.Client;
            pxNORTALIAClient.OnData += new NORTALIADataEventHandler(OnNORTALIAData);
            // The client's reply arrives later as a "config" command through OnNORTALIAData, which
            // is subscribed first so the reply is not missed.
            pxNORTALIAClient.SendGetConfig();
        }
    }
}
