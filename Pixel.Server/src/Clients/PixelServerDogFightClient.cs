/*
 * Turns each DogFight connection's received bytes into commands and acts on them against game
 * state that every connection shares. Bytes arrive on the base class's receive thread in
 * OnDataReceived and go into a DogFightDataStream. The stream hands fragments back to
 * OnDogFightData, which handles only Command fragments and switches on the command name. Each
 * connection owns one Player, while the static dataSet holds the games and all connected players,
 * so handlers of different connections read and change the same Game objects and lists. Replies go
 * to the sender through Send, and relays go to the other players of the same game through their
 * own client's Send. Most game commands use player.game, which join_game or level_loaded must set
 * first, and Dispose takes the player back out of its game and the shared list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Reflection;

using Pixel.Server;
using Pixel.Server.Clients.DogFight;
using Pixel.Server.Clients.DogFight.Data;
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;

namespace Pixel.Server.Clients
{
    /// <summary>
    /// DogFight client.
    /// </summary>
    public class PixelServerDogFightClient : PixelServerClient
    {
        /// <summary>
        /// Static, so one instance serves every connection; a client constructed while it is null
        /// creates it and loads DogFight_Data.xml, and create_game writes it back.
        /// </summary>
        public static DogFightData dataSet = null;
        /// <summary>
        /// Parses incoming bytes into fragments and builds every outgoing message through
        /// GetCommand or GetXmlList; it is assigned once, by whichever of the constructor and
        /// OnDataReceived gets there first.
        /// </summary>
        private DogFightDataStream dataStr;
        private DogFightDataEventHandler dataHandler;

        #region DogFight data stream handler.

        /// <summary>
        /// DogFight data event handler.
        /// </summary>
        /// <param name="e">DogFight event arguments.</param>
        private void OnDogFightData(DogFightDataEventArgs e)
        {
            
            //Here comes all DogFight messages.
            if (e.pFragType != DogFightDataStream.DataFragmentType.Command) return;

            // Only Command fragments pass the check above, so the payload object is taken to be a
            // Data_Command.
            DogFightDataStream.Data_Command dataCmd = (DogFightDataStream.Data_Command)e.pDataObj;

            // Command names without a case fall through the switch and get no reply.
            switch (dataCmd.Name)
            {
                // Args "7;40" sets destructible 7 to health 40. Fields after the second are
                // ignored, an unknown ID changes nothing, and nothing is relayed to the other
                // players.
                case "des_he" :
                    {
                        //Sets health of a destructible ("id;health"):
                        string[] desArgs = dataCmd.Args.Split(';');
                        if (desArgs.Length < 2) break;
                        int desID = Convert.ToInt32(desArgs[0]);
                        int desHealth = Convert.ToInt32(desArgs[1]);
                        Destructible des = player.game.FindDestructibleByID(desID);
                        if (des != null) des.health = desHealth;
                    } break;

                // Args is the movable ID. The movable leaves the game's list and the same command
                // with the same Args goes to every other player, but an unknown ID ends the case
                // before anything is relayed.
                case "mvb_des":
                    {
                        //Find state:
                        int mID = Convert.ToInt32(dataCmd.Args);
                        Movable mov = player.game.FindMovableById(mID);
                        if (mov == null) break;
                        player.game.movables.Remove(mov);

                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                
                                p.client.Send(dataStr.GetCommand("mvb_des", dataCmd.Args));
                            }
                        }
                        
                    } break;

                // Args decodes to a 4-byte count followed by count records of 56 bytes each, and
                // each record creates or updates one movable of the sender's game.
                case "movs_states" :
                    {
                        //Receives movables states...
                        byte[] Data = Conv.StringToByteArray(dataCmd.Args);

                        Int32 count;
                        // With fewer than 4 bytes there is no count to read, so the message is
                        // dropped and not relayed.
                        if (Data.Length < 4) break;
                        count = BitConverter.ToInt32(Data, 0);
                        Int32 pos = 4;

                        //4 + 12 + 16 + 12 + 12 = 56 bytes per movable.
                        if (count < 0 || count > (Data.Length - pos) / 56) break;
                        
                        // The guard above lets through only counts the data can hold. With 116
                        // bytes, (116 - 4) / 56 = 2, so a count of 0 to 2 is read, while a count
                        // of 3 or -1 drops the whole message, relay included.
                        for (int i = 0; i < count; i++)
                        {
                            //Gets a movable(ID, position, rotation, velocity, anglevelocity) from a message:
                            Int32 id;
                            Vector3 pos1;
                            Quaternion rot1;
                            Vector3 vel1;
                            Vector3 angvel1;

                            // Offsets within a record are ID at 0, position at 4, rotation at 16,
                            // velocity at 32 and angular velocity at 44; the second record of a
                            // message starts at byte 60.
                            id = BitConverter.ToInt32(Data, pos);
                            pos1 = Conv.Vector3FromByteArray(Data, 4+pos);
                            rot1 = Conv.QuaternionFromByteArray(Data, 16+pos);
                            vel1 = Conv.Vector3FromByteArray(Data, 32+pos);
                            angvel1 = Conv.Vector3FromByteArray(Data, 44+pos);

                            pos += 4 + 12 + 16 + 12 + 12;

                            //Trying to find this movable in a game:
                            Movable clientMovable = player.game.FindMovableById(id);
                            // An ID the game does not know yet adds a new movable, while a known
                            // ID has its four state fields overwritten in place on the same
                            // object.
                            if (clientMovable == null)
                            {
                                clientMovable = new Movable(id, pos1, rot1, vel1, angvel1);
                                player.game.movables.Add(clientMovable);
                            }
                            else
                            {
                                clientMovable.pos = pos1;
                                clientMovable.rot = rot1;
                                clientMovable.vel = vel1;
                                clientMovable.angvel = angvel1;
                            }
                        }

                        //Sending movable state to all players within a same game:
                        foreach (Player p in player.game.Players)
                        {
                            // The other players receive the sender's Args unchanged as movs_data,
                            // not the merged game state, and the sender gets no echo.
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("movs_data", dataCmd.Args));
                            }
                        }
                    } break;

                    //Player got damaged, BUT NOT A KILL.
                case "player_hchange" :
                    {
                        //Formiruem dannue dlia posilki vsem!
                        
                        string enemies = "<ens><eh id=\"" + player.ID.ToString() + "\" h=\"" + dataCmd.Args + "\" a=\"1\" /></ens>";

                        // The XML for the other players is built from the raw Args before it is
                        // stored as health. For player 3 with Args "75" they receive <ens><eh
                        // id="3" h="75" a="1" /></ens> as en_hchange. A non-numeric Args throws
                        // here, before anything is sent.
                        player.CurrentHealth = Convert.ToInt32(dataCmd.Args);

                        foreach(Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("en_hchange", enemies));
                            }
                        }
                    } break;

                // Answers the sender with the level setup while announcing the sender to the
                // others. Each other player gets the sender's XML as level_adde, and the sender
                // then gets set_level_info, the game's movables as movs_data and the health list
                // as en_hchange, in that order.
                case "level_started" :
                    {
                        string enemies = "<level_info>";
                        // With respawn index 1 and no other players, the sender receives
                        // <level_info><respind>1</respind><enemies></enemies></level_info>.
                        enemies += "<respind>" + player.game.CurrentRespawnPosition.ToString() + "</respind>";
                        enemies += "<enemies>";
                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                enemies += XmlData.GetObjectXml(p, 0);

                                string plxml = XmlData.GetObjectXml(player, 0);

                                p.client.Send(dataStr.GetCommand("level_adde", plxml));
                            }
                        }

                        enemies += "</enemies>";
                        enemies += "</level_info>";

                        Send(dataStr.GetCommand("set_level_info", enemies));
                        // Uses the same movs_data command as the movs_states relay, here carrying
                        // every movable the game holds.
                        Send(dataStr.GetCommand("movs_data", Pixel.Server.Utils.Conv.ByteArrayToString(player.game.GetMovablesData())));


                        string hlist = "<ens>";
                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                // a is 1 for an active player and 0 otherwise, and h is the last
                                // player_hchange value or the default of 100.
                                int ia = 0;
                                if (p.IsActive) ia = 1;
                                hlist += "<eh id=\"" + p.ID.ToString() + "\" h=\""
                                    + p.CurrentHealth.ToString() + "\" a=\""
                                    + ia.ToString() + "\" />";
                            }
                        }
                        hlist += "</ens>";

                        Send(dataStr.GetCommand("en_hchange", hlist));

                        server.Log("Level Started: " + player.ID.ToString());
                    } break;

                // The activation goes to every player of the game, the sender included, and
                // IsActive is not changed here. Without a game, only a log line is written.
                case "player_activated":
                    {
                        if (player.game != null)
                        {
                            foreach (Player p in player.game.Players)
                            {
                                p.client.Send(dataStr.GetCommand("player_activate", player.ID.ToString()));
                            }

                            server.Log("Player Activated: " + player.Name);
                        }
                        else
                        {
                            server.Log("Player Activated (NO GAME!): " + player.Name);
                        }
                        
                    }break;

                case "get_game_stats":
                    {

                        Game cg = player.game;
                        // Empty Args asks for the sender's own game; otherwise Args is a game ID
                        // looked up in the shared dataset.
                        if (dataCmd.Args.Length > 0) cg = dataSet.FindGameByID(Convert.ToInt32(dataCmd.Args));
                        // An unknown ID, or no game at all, ends the case without a reply.
                        if (cg == null) break;

                        string data = GetGameStatsXML(cg);
                        Send(dataStr.GetCommand("game_stats", data));
                    }break;

                case "player_killed":
                    {
                        // Args is the killer's ID and is parsed before anything changes, so a
                        // non-numeric value throws while the sender is still active.
                        int pkid = Convert.ToInt32(dataCmd.Args);

                        server.Log("Player Killed: " + player.Name + ", By: " + dataCmd.Args);
                        player.IsActive = false;

                        foreach (Player p in player.game.Players)
                        {
                            p.client.Send(dataStr.GetCommand("player_deactivate", player.ID.ToString()));
                        }

                        // An ID of -1 takes one kill from the sender, which can bring Kills below
                        // zero.
                        if (pkid == -1)
                        {
                            player.Kills--;
                        }
                        else
                        {
                            // A killer not found in the game gets no credit. A found killer gets
                            // one kill and is the only player to receive the refreshed game_stats.
                            Player killer = player.game.FindPlayerByID(pkid);
                            if (killer != null)
                            {
                                killer.Kills++;
                                killer.client.Send(dataStr.GetCommand("game_stats", GetGameStatsXML(player.game)));
                            }
                        }

                    } break;

                // Records destructible Args as destroyed by setting its health to 0, or by adding
                // it with health 0 if the game has no entry; nothing is relayed.
                case "add_deso":
                    {
                        if (player == null) break;
                        int desid = Convert.ToInt32(dataCmd.Args);
                        Destructible d = player.game.FindDestructibleByID(desid);
                        if (d == null)
                        {
                            player.game.destructibles.Add(new Destructible(desid, 0));
                        }
                        else
                        {
                            d.health = 0;
                        }
                    } break;

                // Args go unchanged to the other players under the short name gfo; gun_fire below
                // does the same with gf.
                case "gun_fire_off":
                    {
                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("gfo", dataCmd.Args));
                            }
                        }
                    } break;
                case "gun_fire":
                    {
                        foreach(Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("gf", dataCmd.Args));
                            }
                        }
                    } break;
                case "ch_we" :
                    {
                        // The weapon number is stored on the player, whose DogWeapon carries
                        // XmlDataSerialize, and the other players get <wc id="ID">Args</wc> as
                        // en_wc.
                        if (player != null) player.DogWeapon = Convert.ToInt32(dataCmd.Args);

                        string enemies = "<wc id=\"" + player.ID.ToString() + "\">" + dataCmd.Args + "</wc>";
                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("en_wc", enemies));
                            }
                        }
                    } break;
                // Loads the sender's state message into its PlayerStateReq, writes it out again
                // through GetData with the sender's ID passed as four bytes, and sends that result
                // to the other players as en_st.
                case "pl_st":
                    {
                        if (player == null) break;
                        byte[] data = Conv.StringToByteArray(dataCmd.Args);

                        player.state.SetData(data);

                        byte[] outdata = player.state.GetData(BitConverter.GetBytes(player.ID));
                        string dataStr4Send = Conv.ByteArrayToString(outdata);


                        foreach (Player p in player.game.Players)
                        {
                            if (p.ID != player.ID)
                            {
                                p.client.Send(dataStr.GetCommand("en_st", dataStr4Send));
                            }
                        }

                    } break;

                    #region Game Control

                    

                    // Builds a game from XML, gives it a free ID and the server's local time as
                    // its start time, and adds it to the shared list; the creator does not join
                    // it.
                    case "create_game":
                    {
                        //Create a new game instance.
                        Game g = (Game)XmlData.ObjectFromXml(dataCmd.Args, typeof(Game));
                        g.ID = PixelServerDogFightClient.dataSet.FindFreeGameID();
                        g.startTime = DateTime.Now;


                        dataSet.Games.Add(g);
                        // The whole dataset is rewritten to DogFight_Data.xml each time a game is
                        // created.
                        this.DataSave();


                        server.Log("Create Game: ID:" + g.ID);
                    }break;

                    // The first player to join a game without a master becomes master and is told
                    // is_master="1"; a later joiner gets is_master="0".
                    case "join_game":
                        {
                            JoinGameReq jgr = (JoinGameReq)XmlData.ObjectFromXml(dataCmd.Args, typeof(JoinGameReq));

                            Game cg = dataSet.FindGameByID(jgr.GameID);
                            int imm = 0;

                            if (cg.MasterPlayer == null)
                            {
                                cg.MasterPlayer = this.player;
                                imm = 1;
                            }
                            else
                            {
                                if (cg.Players.Count == 0)
                                {
                                    // When a master is set but the game has no players, the
                                    // movables left in it are dropped before this player is added.
                                    cg.movables.Clear();
                                }
                            }

                            // Kills restart at 0 on each join, and the name and appearance come
                            // from the request, replacing what set_player_info stored.
                            player.Kills = 0;
                            player.Name = jgr.PlayerName;

                            player.DogBreed = jgr.DogBreed;
                            player.DogJetpack = jgr.DogJetpack;
                            player.DogSuit = jgr.DogSuit;

                            player.game = cg;
                            // Joining links both ways: player.game serves the handlers above, and
                            // the game's Players list is what every relay loops over.
                            cg.Players.Add(player);
                            server.Log("Player Join Game: GameID: "+cg.ID.ToString()+" PlayerID:"+player.ID.ToString());

                            // For respawn index 2 and a master joiner, the reply starts <join_game
                            // status="done" respawn_index="2" is_master="1"> and carries the
                            // game's destroyed-object XML inside.
                            string jr = "<join_game status=\"done\" respawn_index=\"" + cg.CurrentRespawnPosition.ToString() + "\" is_master=\""+imm.ToString()+"\">";
                            jr += cg.GetDestroyedObjectsXml();
                            jr += "</join_game>";

                            Send(dataStr.GetCommand("join_game", jr));

                        }break;

                    // Removes the sender from its game and tells each other player with
                    // level_reme; player.game is cleared even when there was no game.
                    case "leave_game":
                        {
                            if (player.game != null)
                            {
                                server.Log("Player Leave Game: GameID: " + player.game.ID.ToString() + " PlayerID:" + player.ID.ToString());

                                
                                bool ma = false;
                                // A leaving master passes the part to the first other player in
                                // list order, and only that player receives player_setm "1".
                                if (player.game.MasterPlayer == this.player)
                                {
                                    player.game.MasterPlayer = null;
                                    ma = true;
                                    
                                }

                                foreach (Player p in player.game.Players)
                                {
                                    if (p.ID != player.ID)
                                    {
                                        string pls = XmlData.GetObjectXml(player, 0);

                                        if (ma)
                                        {
                                            p.client.Send(dataStr.GetCommand("player_setm", "1"));
                                            ma = false;
                                            player.game.MasterPlayer = p;
                                        }
                                        
                                        p.client.Send(dataStr.GetCommand("level_reme", pls));
                                        
                                    }
                                }
                                player.game.Players.Remove(player);

                                // Once the last player is gone, the game keeps its ID and settings
                                // but loses its master, destructibles and movables.
                                if (player.game.Players.Count == 0)
                                {
                                    player.game.MasterPlayer = null;
                                    player.game.destructibles.Clear();
                                    player.game.movables.Clear();
                                }
                            }
                            player.game = null;
                        } break;

                    case "get_game_players" :
                    {
                        // A non-numeric Args throws. Otherwise the players are listed as XML
                        // inside <gplayers gid="...">, which is sent through GetXmlList under the
                        // name GamePlayers.
                        int gameID = Convert.ToInt32(dataCmd.Args);
                        Game cg = dataSet.FindGameByID(gameID);

                        string players = "<gplayers gid=\"" + gameID.ToString() + "\">" + XmlData.GetListXml(cg.Players.ToArray(), 0) + "</gplayers>";
                        this.Send(dataStr.GetXmlList(players, "GamePlayers"));
                    }break;

                    

                    case "get_data":
                    {
                        this.GetData(dataCmd.Args);
                    }break;

                    case "set_player_info":
                    {
                        // Only the name and the three appearance fields are taken from the parsed
                        // Player; ID, kills, weapon and the rest stay as they are.
                        Player pd = (Player)XmlData.ObjectFromXml(dataCmd.Args, typeof(Player));
                        player.Name = pd.Name;
                        player.DogBreed = pd.DogBreed;
                        player.DogJetpack = pd.DogJetpack;
                        player.DogSuit = pd.DogSuit;
                    }break;

                    #endregion

                // The first node of the level XML carries respcnt, the number of respawn
                // positions. The sender is marked active and is answered with start_level and the
                // respawn index it should use.
                case "level_loaded" :
                    {
                        #region Level Loaded

                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.LoadXml(dataCmd.Args);

                        int rcount = Convert.ToInt32(doc.FirstChild.Attributes["respcnt"].Value);

                        // Without a joined game, a standalone Game is created here, and it is not
                        // added to dataSet.Games.
                        if (player.game == null) player.game = new Game();
                        player.IsActive = true;

                        player.game.RespawnPositionsCount = rcount;
                        // The index belongs to the game, so each level_loaded from any of its
                        // players moves it on by one and wraps. With respcnt 3, index 2 becomes 3
                        // and then 0, and with respcnt 0 or 1 it stays 0.
                        player.game.CurrentRespawnPosition++;
                        if (player.game.CurrentRespawnPosition >= player.game.RespawnPositionsCount) player.game.CurrentRespawnPosition = 0;

                        server.Log("Level Loaded: PlayerID: " + player.ID.ToString());

                        Send(dataStr.GetCommand("start_level", player.game.CurrentRespawnPosition.ToString()));

                        #endregion

                    } break;
            }
            
        }

        /// <summary>
        /// Builds the game_stats XML used by get_game_stats and sent to a killer. Name, level, type
        /// and player names pass through SecurityElement.Escape, the start time is written as
        /// yyyyMMdd_HHmmss, and m_id is -1 when there is no master.
        /// </summary>
        private string GetGameStatsXML(Game cg)
        {
            string jr = "";
            jr += "<game_stats id=\"" + cg.ID.ToString() + "\">";

            jr += "<name>" + System.Security.SecurityElement.Escape(cg.Name) + "</name>";
            jr += "<level>" + System.Security.SecurityElement.Escape(cg.LevelName) + "</level>";
            jr += "<type>" + System.Security.SecurityElement.Escape(cg.GameType) + "</type>";
            jr += "<st>" + cg.startTime.ToString("yyyyMMdd_HHmmss") + "</st>";

            int mid = -1;
            if (cg.MasterPlayer != null) mid = cg.MasterPlayer.ID;
            jr += "<m_id>" + mid.ToString() + "</m_id>";

            // The c attribute gives the player count, followed by one element per player with ID,
            // name and kills.
            jr += "<players c=\"" + cg.Players.Count.ToString() + "\">";
            foreach (Player p in cg.Players)
            {
                jr += "<player id=\"" + p.ID.ToString() + "\" name=\"" + System.Security.SecurityElement.Escape(p.Name) + "\" kills=\"" + p.Kills.ToString() + "\" />";
            }
            jr += "</players>";

            jr += "</game_stats>";


            return jr;
        }

        #endregion

        #region DogFight Client Data Definition (variables, methods)

        /// <summary>
        /// One Player per connection, created by the field initializer; its ID and client link are
        /// set in the constructor.
        /// </summary>
        private Player player = new Pixel.Server.Clients.DogFight.Data.Player();

        public PixelServerDogFightClient(PixelServer pixelServer, TcpClient tcpClient)
            : base(pixelServer, tcpClient)
        {
            dataHandler = new DogFightDataEventHandler(OnDogFightData);
            // The receive thread may already have made the stream for bytes that came first.
            System.Threading.Interlocked.CompareExchange(ref dataStr, new DogFightDataStream(dataHandler), null);

            //If this is FIRST CLIENT, all data must be loaded!
            if (dataSet == null)
            {
                // Only a client constructed while dataSet is null loads DogFight_Data.xml, and
                // later clients reuse what is in memory.
                dataSet = new DogFightData();
                DataLoad();
            }


            player.client = this;
            // A free ID is taken from the shared dataset and the player is listed there before the
            // ID is sent to the client as player_id.
            player.ID = PixelServerDogFightClient.dataSet.FindFreePlayerID();
            PixelServerDogFightClient.dataSet.Players.Add(player);
            Send(dataStr.GetCommand("player_id", player.ID.ToString()));
        }

        /// <summary>
        /// Takes the player out of its game, tells the remaining players with level_reme and passes
        /// the master part on, and clears destructibles if the game is left empty. It then removes
        /// the player from the shared list before the base closes the socket.
        /// </summary>
        public override void Dispose()
        {
            // The player leaves the game's list first, so the loop below visits only the remaining
            // players.
            if (player != null)
                if (player.game != null)
                    player.game.Players.Remove(player);

            
            if(player != null)
            if (player.game != null)
            {
                // As on leave_game, the master's part goes to the next player of the game.
                bool ma = player.game.MasterPlayer == this.player;
                // If no other player is left, a leaving master leaves the game with no master.
                if (ma) player.game.MasterPlayer = null;
                foreach (Player p in player.game.Players)
                {
                    if (p.ID != player.ID)
                    {
                        string pls = XmlData.GetObjectXml(player, 0);
                        if (ma)
                        {
                            p.client.Send(dataStr.GetCommand("player_setm", "1"));
                            ma = false;
                            player.game.MasterPlayer = p;
                        }
                        p.client.Send(dataStr.GetCommand("level_reme", pls));
                    }
                }
                player.game.Players.Remove(player);
                // Unlike leave_game, an emptied game keeps its movables here.
                if (player.game.Players.Count == 0)
                {
                    player.game.destructibles.Clear();
                }
            }

            if (player != null)
            {
                dataSet.Players.Remove(player);
            }

            // With player null, the guarded blocks above are skipped on any later Dispose call.
            player = null;
            base.Dispose();
        }

        #region Test Data

        /// <summary>
        /// Only "games" is answered, with the games list as XML; any other name sends nothing.
        /// </summary>
        public void GetData(string dataName)
        {
            switch (dataName)
            {
                case "games" :
                {
                    string data = "<games>"+XmlData.GetListXml(PixelServerDogFightClient.dataSet.Games.ToArray(), 1)+"</games>";
                    Send(dataStr.GetXmlList(data, dataName));
                }break;
            }
        }

        public void DataLoad()
        {
            // The data file sits next to the entry assembly, whatever the working directory.
            string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "DogFight_Data.xml");
            this.DataLoad(exePath);
        }

        public void DataLoad(string filePath)
        {
            if (dataSet == null) dataSet = new DogFightData();

            // A null path only makes sure dataSet exists, and nothing is read.
            if (filePath == null) return;
            dataSet.ReadXml(filePath);
        }

        public void DataSave()
        {
            string exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "DogFight_Data.xml");
            this.DataSave(exePath);
        }

        public void DataSave(string filePath)
        {
            if (dataSet == null) return;
            // The old file is deleted before WriteXml writes the full dataset; nothing is written
            // when dataSet is null.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            dataSet.WriteXml(filePath);
        }

        #endregion

        #region DogFight Data Event

        /// <summary>
        /// Replaces the base handling: received bytes go only into the DogFight stream, so the base
        /// DataReceived event and the server's RaiseDataReceived are not raised for this client.
        /// </summary>
        protected internal override void OnDataReceived(byte[] data)
        {
            // CompareExchange keeps one stream whichever side creates it first, so the
            // constructor's later attempt leaves this one in place.
            if (dataStr == null)
                System.Threading.Interlocked.CompareExchange(ref dataStr, new DogFightDataStream(new DogFightDataEventHandler(OnDogFightData)), null);
            dataStr.Append(data);
        }

        public event DogFightDataEventHandler DogFightDataReceived;
        /// <summary>
        /// Raises DogFightDataReceived with the Command fragment type, this client and the given
        /// payload, but only if a handler is attached.
        /// </summary>
        private void RaiseDogFightData(object data)
        {
            if (DogFightDataReceived != null) DogFightDataReceived(new DogFightDataEventArgs(DogFightDataStream.DataFragmentType.Command, this, data));
        }
        #endregion

        #endregion
    }
}
