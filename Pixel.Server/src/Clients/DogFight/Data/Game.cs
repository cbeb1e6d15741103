/*
 * Holds the state of one game session: five descriptive fields marked for XML serialization, the
 * players, destructible objects, movables and the master player. Every lookup scans its list from
 * the start and returns the first item with a matching id, or null if none matches. The
 * destructibles are written out as an XML string of ids and health values. The movables are
 * written out as a byte array with a count prefix.
 */
using System;
using System.Collections.Generic;
using Pixel.Server.Clients.DogFight.Data.Requests;

namespace Pixel.Server.Clients.DogFight.Data
{
    public class Game
    {

        /// <summary>
        /// Only these five fields carry the attribute; the lists, the respawn counters, startTime
        /// and MasterPlayer below do not.
        /// </summary>
        [Pixel.Server.Utils.XmlDataSerialize]
        public int ID;
        [Pixel.Server.Utils.XmlDataSerialize]
        public string Name;
        [Pixel.Server.Utils.XmlDataSerialize]
        public string LevelName;
        [Pixel.Server.Utils.XmlDataSerialize]
        public string GameType;
        [Pixel.Server.Utils.XmlDataSerialize]
        public int MaxPlayers;

        public List<Player> Players = new List<Player>();
        public int RespawnPositionsCount = 0;
        public int CurrentRespawnPosition = 0;

        public DateTime startTime;

        #region DestructibleObjects

        public List<Destructible> destructibles = new List<Destructible>();

        public string GetDestroyedObjectsXml()
        {
            string x = "<desobjs>";
            foreach (Destructible dobj in destructibles)
            {
                // Each object becomes one empty element. For example, id 5 with health 80 appends
                // <o id="5" h="80" />. With no destructibles, the result is just the
                // <desobjs></desobjs> wrapper.
                x += "<o id=\"" + dobj.id.ToString() + "\" h=\"" + dobj.health.ToString() + "\" />";
            }
            x += "</desobjs>";
            return x;
        }

        #endregion

        #region Getting player info

        /// <summary>
        /// When ids repeat, the earliest player in the list wins.
        /// </summary>
        public Player FindPlayerByID(int pid)
        {
            foreach (Player p in Players)
                if (p.ID == pid) return p;
            return null;
        }

        #endregion

        #region Movables

        internal List<Movable> movables = new List<Movable>();

        internal Movable FindMovableById(int id)
        {
            foreach (Movable m in movables)
            {
                if (m.id == id) return m;
            }
            return null;
        }

        public byte[] GetMovablesData()
        {
            List<byte> data = new List<byte>();

            // The first 4 bytes hold the movable count in BitConverter (machine) byte order. Each
            // movable's state bytes follow with no separator or length, so a reader needs the
            // count and each item's own size to split them.
            data.AddRange(BitConverter.GetBytes(movables.Count));

            foreach (var m in movables)
            {
                data.AddRange(m.GetMoveableStateData());
            }

            return data.ToArray();
        }

        #endregion

        public Player MasterPlayer = null;

        #region Getting destructible objects info

        public Destructible FindDestructibleByID(int did)
        {
            // Any exception raised during the scan is swallowed and reported as not found (null).
            // One example is the list being changed while it is enumerated.
            try
            {
                foreach (Destructible d in destructibles)
                    if (d.id == did) return d;
            }
            catch (Exception) { }
            return null;
        }

        #endregion

    }
}
