/*
 * Integration tests for the DogFight server and for PixelServerComponent. The first two tests
 * start DogFightServer.exe under mono, each on a port of its own, and connect Gamer clients to it.
 * They drive the lobby (create, list, join, stats), check that games survive a restart, check
 * relays and kills between the players of one game, check the handover of the master role, and
 * check sends that finish after Close. The last two tests run PixelServerComponent inside the test
 * process: raw bytes are echoed, a taken port makes Start log and stop, and Stop returns on a
 * window thread that is not pumping messages. A Gamer collects received events and polls them with
 * Next, which discards everything up to each match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Pixel.Server;
using Pixel.Server.Clients.DogFight;
using Pixel.Server.Clients.DogFight.Data;
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;
using Xunit;

namespace NORTALIA.Tests
{
    public class DogFightTests
    {
        static string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Wraps one server process. Its standard output lines are collected into Log under a lock,
        /// because OutputDataReceived runs on another thread.
        /// </summary>
        class Server
        {
            public Process Proc;
            public StringBuilder Log = new StringBuilder();

            public Server(int port)
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", "DogFightServer.exe " + port);
                psi.WorkingDirectory = Dir;
                psi.UseShellExecute = false;
                psi.RedirectStandardInput = true;
                psi.RedirectStandardOutput = true;
                Proc = Process.Start(psi);
                Proc.OutputDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); };
                Proc.BeginOutputReadLine();
                // Waits up to 10 s for the startup line without asserting; Gamer retries its
                // connect for the time the port takes to open.
                for (int i = 0; i < 100 && !Logged("DogFight server on port"); i++) Thread.Sleep(100);
            }

            public bool Logged(string text)
            {
                lock (Log) return Log.ToString().Contains(text);
            }

            public void Stop()
            {
                // An empty line on standard input (Enter) stops the server.
                Proc.StandardInput.WriteLine();
                Assert.True(Proc.WaitForExit(10000), "Enter stops the server");
            }
        }

        /// <summary>
        /// One connected client: received events pile up in got, and ID is the player ID the server
        /// sent.
        /// </summary>
        class Gamer
        {
            public DogFightClient Client;
            public int ID;
            List<DogFightDataEventArgs> got = new List<DogFightDataEventArgs>();

            public Gamer(int port)
            {
                // The server binds its port on its own thread, just after it says it runs.
                for (int i = 0; Client == null; i++)
                {
                    try { Client = DogFightClient.Connect("127.0.0.1", port, 10); }
                    catch (SocketException) { if (i == 50) throw; Thread.Sleep(100); }
                }
                Client.DogFightDataReceived += e => got.Add(e);
                // The first command from the server names the player's ID in its args; Expect
                // waits for it.
                ID = Convert.ToInt32(Expect("player_id"));
            }

            /// <summary>
            /// Calls Client.Update up to 500 times, 10 ms apart, and returns the first event that
            /// matches. That event and every event before it are removed. Throws TimeoutException
            /// if nothing matches.
            /// </summary>
            public DogFightDataEventArgs Next(Predicate<DogFightDataEventArgs> match)
            {
                for (int i = 0; i < 500; i++)
                {
                    Client.Update();
                    int at = got.FindIndex(match);
                    if (at >= 0)
                    {
                        DogFightDataEventArgs e = got[at];
                        // Events before the match are dropped too. So expectations must follow the
                        // order of arrival: waiting for a later event first loses the earlier
                        // ones.
                        got.RemoveRange(0, at + 1);
                        return e;
                    }
                    Thread.Sleep(10);
                }
                throw new TimeoutException();
            }

            public string Expect(string name)
            {
                // Returns the args of the next command event with this name.
                return ((DogFightDataStream.Data_Command)Next(e => e.pDataObj is DogFightDataStream.Data_Command
                    && ((DogFightDataStream.Data_Command)e.pDataObj).Name == name).pDataObj).Args;
            }

            public Game[] Games()
            {
                // The game list comes back as an event with pDataType Game that holds an object[].
                Client.GetData("games");
                return Array.ConvertAll((object[])Next(e => e.pDataType == typeof(Game)).pDataObj, o => (Game)o);
            }

            public void Join(int gameID, string name)
            {
                Client.Command("join_game", XmlData.GetObjectXml(new JoinGameReq { GameID = gameID, PlayerName = name }, 0));
            }
        }

        /// <summary>
        /// Sends create_game without waiting for a reply; only Name, LevelName, GameType and
        /// MaxPlayers are set.
        /// </summary>
        static void CreateGame(Gamer g, string name)
        {
            g.Client.Command("create_game", XmlData.GetObjectXml(new Game { Name = name, LevelName = "Hangar", GameType = "dm", MaxPlayers = 4 }, 0));
        }

        [Fact]
        public void LobbyCreatesListsJoinsAndKeepsGamesAfterRestart()
        {
            // With no saved data, game IDs start at 1, so Alpha and Beta must get IDs 1 and 2.
            File.Delete(Path.Combine(Dir, "DogFight_Data.xml"));
            Server server = new Server(32611);
            Gamer ann = new Gamer(32611);
            CreateGame(ann, "Alpha");
            CreateGame(ann, "Beta");

            Game[] games = ann.Games();
            Assert.Equal(new[] { "Alpha", "Beta" }, Array.ConvertAll(games, g => g.Name));
            Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(games, g => g.ID));
            Assert.Equal(4, games[1].MaxPlayers);

            // The quotes and angle brackets in the name test escaping; the stats XML must parse
            // and give the name back unchanged.
            ann.Join(2, "Ann \"A\" <B>");
            string reply = ann.Expect("join_game");
            // The first player to join becomes master (is_master="1"), and the game has no desobjs
            // yet.
            Assert.Contains("is_master=\"1\"", reply);
            Assert.Contains("<desobjs></desobjs>", reply);

            ann.Client.Command("get_game_stats", "");
            string stats = ann.Expect("game_stats");
            Assert.Contains("<name>Beta</name>", stats);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(stats);
            Assert.Equal("Ann \"A\" <B>", doc.SelectSingleNode("//player").Attributes["name"].Value);
            Assert.Equal("0", doc.SelectSingleNode("//player").Attributes["kills"].Value);
            // The server logs each game it creates, with its ID.
            Assert.True(server.Logged("Create Game: ID:2"));
            ann.Client.Dispose();
            // The second server, on port 32612, must list the same two games, so the games are
            // kept across the restart.
            server.Stop();

            server = new Server(32612);
            Gamer bob = new Gamer(32612);
            Assert.Equal(new[] { "Alpha", "Beta" }, Array.ConvertAll(bob.Games(), g => g.Name));
            bob.Client.Dispose();
            server.Stop();
        }

        [Fact]
        public void PlayersOfAGameSeeEachOthersRelays()
        {
            // The data file is not cleared here, so earlier games may still be listed; the game
            // created now is taken as the last one in the list.
            Server server = new Server(32613);
            Gamer ann = new Gamer(32613);
            Gamer bob = new Gamer(32613);
            CreateGame(ann, "Relay");
            Game[] games = ann.Games();
            int gameID = games[games.Length - 1].ID;
            ann.Join(gameID, "Ann");
            ann.Expect("join_game");
            bob.Join(gameID, "Bob");
            // A later player joins as non-master (is_master="0").
            Assert.Contains("is_master=\"0\"", bob.Expect("join_game"));
            ann.Client.Command("get_game_players", gameID.ToString());
            Player[] players = Array.ConvertAll((object[])ann.Next(e => e.pDataType == typeof(Player)).pDataObj, o => (Player)o);
            // get_game_players lists the players in join order, with their IDs and names.
            Assert.Equal(new[] { ann.ID, bob.ID }, Array.ConvertAll(players, pl => pl.ID));
            Assert.Equal(new[] { "Ann", "Bob" }, Array.ConvertAll(players, pl => pl.Name));

            // The master reports level_loaded and gets start_level with "1"; after level_started,
            // each player is told about the other.
            ann.Client.Command("level_loaded", "<level respcnt=\"3\" />");
            Assert.Equal("1", ann.Expect("start_level"));
            ann.Client.Command("level_started", "");
            Assert.Contains("<Name>Bob</Name>", ann.Expect("set_level_info"));
            Assert.Contains("<Name>Ann</Name>", bob.Expect("level_adde"));

            // Two movables in one message, then a player state: Bob gets the movables once, then the state.
            byte[] movs = new byte[4 + 2 * 56];
            // The layout is a 4-byte header and then two 56-byte records. The first header byte
            // holds 2, the count per the comment above, and each record starts with its number, 1
            // or 2.
            movs[0] = 2; movs[4] = 1; movs[4 + 56] = 2;
            // The bytes are sent as a string made by Conv.ByteArrayToString; Bob must get back
            // exactly the same bytes.
            ann.Client.Command("movs_states", Conv.ByteArrayToString(movs));
            PlayerStateReq state = new PlayerStateReq(new Vector3(1, 2, 3), new Quaternion(0, 0, 0, 1), new Vector3(4, 5, 6), new Vector3(7, 8, 9), 0.5f);
            ann.Client.Command("pl_st", Conv.ByteArrayToString(state.GetData()));
            // Takes the next command event of any name that Bob received.
            Func<DogFightDataStream.Data_Command> command = () => (DogFightDataStream.Data_Command)bob.Next(e => e.pDataObj is DogFightDataStream.Data_Command).pDataObj;
            Assert.Equal(movs, Conv.StringToByteArray(command().Args));
            DogFightDataStream.Data_Command next = command();
            Assert.Equal("en_st", next.Name);
            // Bob's en_st equals GetData with Ann's ID bytes as its extra data, so the server adds
            // the sender's ID after the 56 bytes of floats.
            Assert.Equal(state.GetData(BitConverter.GetBytes(ann.ID)), Conv.StringToByteArray(next.Args));

            // The args name the killer: Ann's kills go to 1, and Ann is told to deactivate Bob.
            bob.Client.Command("player_killed", ann.ID.ToString());
            Assert.Equal(bob.ID.ToString(), ann.Expect("player_deactivate"));
            Assert.Contains("name=\"Ann\" kills=\"1\"", ann.Expect("game_stats"));

            // When the master leaves, Bob gets player_setm "1" and a level_reme that names Ann.
            ann.Client.Command("leave_game", "");
            Assert.Equal("1", bob.Expect("player_setm"));
            Assert.Contains("<Name>Ann</Name>", bob.Expect("level_reme"));
            ann.Client.Dispose();

            // The master quits without leaving: the next player of the game becomes master.
            Gamer cid = new Gamer(32613);
            cid.Join(gameID, "Cid");
            Assert.Contains("is_master=\"0\"", cid.Expect("join_game"));
            // Bob disposes his client without sending leave_game.
            bob.Client.Dispose();
            Assert.Equal("1", cid.Expect("player_setm"));
            cid.Client.Dispose();

            // Games that leave and quit at once: the send completes on a closed socket. Throwing there ends a game's
            // process; this test host swallows exceptions on other threads, so the send is seen to finish instead.
            for (int i = 0; i < 5; i++)
            {
                Gamer quitter = new Gamer(32613);
                quitter.Client.Command("leave_game", "");
                quitter.Client.Close();
                // Polls SendingData for up to 5 s until the send has finished.
                for (int wait = 0; wait < 50 && quitter.Client.SendingData; wait++) Thread.Sleep(100);
                Assert.False(quitter.Client.SendingData, "the send after Close finishes");
            }
            server.Stop();
        }

        [Fact]
        public void DefaultClientsRawBytesReachDataReceived()
        {
            // The component's default clients pass raw bytes to DataReceived; the handler echoes
            // them back with an "echo:" prefix.
            PixelServerComponent server = new PixelServerComponent();
            server.Port = 32621;
            List<string> seen = new List<string>();
            server.ClientConnected += e => { lock (seen) seen.Add("connected"); };
            server.ClientDisconnected += e => { lock (seen) seen.Add("disconnected"); };
            server.DataReceived += e => e.Client.Send("echo:" + Conv.ByteArrayToString(e.Data));
            server.Start();
            // Start leaves the server in the Listening state as soon as it returns.
            Assert.Equal(PixelServerComponent.PixelServerState.Listening, server.State);

            TcpClient raw = null;
            for (int i = 0; i < 50 && raw == null; i++)
            {
                try { raw = new TcpClient("127.0.0.1", 32621); } catch (SocketException) { Thread.Sleep(100); }
            }
            byte[] buf = new byte[64];
            // The 5 s timeout makes a missing echo fail the test instead of hanging it.
            raw.ReceiveTimeout = 5000;
            // The same bytes twice reach DataReceived twice.
            for (int i = 0; i < 2; i++)
            {
                raw.GetStream().Write(Encoding.ASCII.GetBytes("hello"), 0, 5);
                int n = raw.GetStream().Read(buf, 0, buf.Length);
                Assert.Equal("echo:hello", Encoding.ASCII.GetString(buf, 0, n));
            }
            raw.Close();
            for (int i = 0; i < 50 && !seen.Contains("disconnected"); i++) Thread.Sleep(100);
            // Exactly one connect and one disconnect are reported, in that order.
            Assert.Equal(new[] { "connected", "disconnected" }, seen);

            server.Stop();
            // After Stop, the Clients collection is empty.
            Assert.Empty(server.Clients);
            // This listener takes port 32621, so the next Start cannot bind it.
            TcpListener again = new TcpListener(System.Net.IPAddress.Any, 32621);
            again.Start();

            // The port is taken now: the server logs why and stops, and the process goes on.
            List<string> log = new List<string>();
            // The handler is added only now, so log holds only the messages of the second Start:
            // exactly one.
            server.OnLogMessage += (s, e) => { lock (log) log.Add(e.Message); };
            server.Start();
            // Start returns before the bind fails, so the test polls for up to 5 s until the state
            // is Stopped.
            for (int i = 0; i < 50 && server.State != PixelServerComponent.PixelServerState.Stopped; i++) Thread.Sleep(100);
            Assert.Equal(PixelServerComponent.PixelServerState.Stopped, server.State);
            Assert.Single(log);
            again.Stop();
        }

        [Fact]
        public void StopOnTheWindowThreadWhileAClientConnectsReturns()
        {
            // A window thread of its own, which is not pumping when the server reports a client.
            bool stopped = false, connected = false;
            // The form and its handle are created on this thread, and the thread never runs a
            // message loop. MainThreadParent points the server at this form. The test requires
            // that Stop returns and that ClientConnected has run.
            Thread ui = new Thread(() =>
            {
                Form form = new Form();
                form.CreateControl();
                // Reading Handle creates the window handle on this thread.
                IntPtr handle = form.Handle;
                PixelServerComponent server = new PixelServerComponent();
                server.Port = 32622;
                server.MainThreadParent = form;
                server.ClientConnected += e => connected = true;
                server.Start();
                TcpClient raw = null;
                for (int i = 0; i < 50 && raw == null; i++)
                {
                    try { raw = new TcpClient("127.0.0.1", 32622); } catch (SocketException) { Thread.Sleep(100); }
                }
                // Gives the server one second to accept the client before Stop is called.
                Thread.Sleep(1000);
                server.Stop();
                stopped = true;
                raw.Close();
            });
            // A background thread cannot keep the test process alive if Stop hangs; Join gives up
            // after 20 s.
            ui.IsBackground = true;
            ui.Start();
            Assert.True(ui.Join(20000), "Stop returns");
            Assert.True(stopped && connected);
        }
    }
}
