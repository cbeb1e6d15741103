/*
 * Tests DogFight data rules inside the test process, with no server. XmlData must round-trip
 * objects and lists, including text with XML special characters, and PlayerStateReq XML must read
 * back its floats under both '.' and ',' decimal cultures. DogFightDataStream must raise one event
 * per complete frame, even when a frame is split over two Append calls or follows a stray end
 * marker. The binary layout of PlayerStateReq is pinned float by float.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Pixel.Server.Clients.DogFight;
using Pixel.Server.Clients.DogFight.Data;
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;
using Xunit;

namespace NORTALIA.Tests
{
    public class DogFightRulesTests
    {
        [Fact]
        public void XmlDataObjectsAndListsRoundTrip()
        {
            Game game = new Game { ID = 7, Name = "Alpha", LevelName = "Hangar & <Tower>", GameType = "dm", MaxPlayers = 4 };
            Game back = (Game)XmlData.ObjectFromXml(XmlData.GetObjectXml(game, 0), typeof(Game));
            // The "&" and "<" in LevelName come back unchanged, so the writer escapes them and the
            // reader unescapes them.
            Assert.Equal(new object[] { 7, "Alpha", "Hangar & <Tower>", "dm", 4 }, new object[] { back.ID, back.Name, back.LevelName, back.GameType, back.MaxPlayers });

            // The caller supplies the enclosing games element. The second game sets only ID and
            // Name, and ListFromXml returns both games in order.
            string list = "<games>" + XmlData.GetListXml(new object[] { game, new Game { ID = 8, Name = "Beta" } }, 1) + "</games>";
            object[] games = XmlData.ListFromXml(typeof(Game), list);
            Assert.Equal(new[] { "Alpha", "Beta" }, Array.ConvertAll(games, g => ((Game)g).Name));
            Assert.Equal(8, ((Game)games[1]).ID);

            // Floats in the state XML read back in a '.' and a ',' culture, 1000 and more too.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                foreach (string name in new[] { "", "de-DE" })
                {
                    // "" is the invariant culture, which uses '.' as the decimal mark. de-DE uses
                    // ',' as the decimal mark and '.' for thousands, so 1234.5 and 1500.25 read
                    // back wrong if the XML follows the current culture.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
                    PlayerStateReq state = new PlayerStateReq(new Vector3(1234.5f, -2, 0.25f), new Quaternion(0, 0, 0, 1), new Vector3(), new Vector3(), 1500.25f);
                    PlayerStateReq read = PlayerStateReq.FromXml(state.GetXml());
                    Assert.Equal(new[] { 1234.5f, -2, 0.25f, 1, 1500.25f }, new[] { read.Position.x, read.Position.y, read.Position.z, read.Rotation.w, read.UpdateTime });
                }
            }
            finally
            {
                // The culture is restored so that later tests on this thread are not run in de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DataStreamRaisesCommandsAndGameListsAcrossReads()
        {
            List<DogFightDataEventArgs> got = new List<DogFightDataEventArgs>();
            DogFightDataStream stream = new DogFightDataStream(e => got.Add(e));
            string list = "<games>" + XmlData.GetListXml(new object[] { new Game { ID = 3, Name = "Gamma" } }, 1) + "</games>";
            // The buffer starts with a bare end marker that has no frame in front of it.
            List<byte> bytes = new List<byte>(DogFightDataStream.FragmentEnd);
            bytes.AddRange(stream.GetXmlList(list, "games"));
            bytes.AddRange(stream.GetCommand("player_id", "5"));

            // A stray end marker first is dropped; the list frame is split over two reads.
            stream.Append(bytes.GetRange(0, 10).ToArray());
            // No event is raised from the first 10 bytes alone.
            Assert.Empty(got);
            stream.Append(bytes.GetRange(10, bytes.Count - 10).ToArray());

            // The rest of the bytes complete both frames, and the events come in the order sent:
            // the list first, then the command.
            Assert.Equal(2, got.Count);
            Assert.Equal(typeof(Game), got[0].pDataType);
            // A list event has pDataType set to the element type and carries its items as an
            // object[].
            Assert.Equal("Gamma", ((Game)((object[])got[0].pDataObj)[0]).Name);
            DogFightDataStream.Data_Command cmd = (DogFightDataStream.Data_Command)got[1].pDataObj;
            Assert.Equal("player_id:5", cmd.Name + ":" + cmd.Args);
        }

        [Fact]
        public void PlayerStateBinaryLayout()
        {
            PlayerStateReq state = new PlayerStateReq(new Vector3(1, 2, 3), new Quaternion(4, 5, 6, 7), new Vector3(8, 9, 10), new Vector3(11, 12, 13), 0.5f);
            // 14 floats of 4 bytes each make 56 bytes, plus the 1 extra byte gives 57. The floats
            // are read from offset 0, so the extra bytes follow them. The order is UpdateTime,
            // Position, Rotation x y z w, Velocity, then AngularVelocity.
            byte[] data = state.GetData(new byte[] { 9 });
            Assert.Equal(57, data.Length);
            float[] floats = new float[14];
            for (int i = 0; i < 14; i++) floats[i] = BitConverter.ToSingle(data, i * 4);
            Assert.Equal(new float[] { 0.5f, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, floats);

            PlayerStateReq read = new PlayerStateReq();
            // 55 bytes are one fewer than the 56 that the floats need; SetData does not throw and
            // leaves Position at zero.
            read.SetData(new byte[55]);
            Assert.Equal(0f, read.Position.x);
            // The 57-byte buffer reads back in full; the extra byte at the end is not part of any
            // field.
            read.SetData(data);
            Assert.Equal(new float[] { 0.5f, 3, 7, 10, 13 }, new[] { read.UpdateTime, read.Position.z, read.Rotation.w, read.Velocity.z, read.AngularVelocity.z });
        }
    }
}
