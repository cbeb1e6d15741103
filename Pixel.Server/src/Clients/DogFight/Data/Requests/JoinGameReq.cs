/*
 * Carries a join_game request parsed from XML: the target game ID, the player name and three
 * appearance numbers that are copied onto the player.
 */
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;

namespace Pixel.Server.Clients.DogFight.Data.Requests
{
    public class JoinGameReq
    {
        [XmlDataSerialize]
        public int GameID;
        [XmlDataSerialize]
        public string PlayerName;

        [XmlDataSerialize]
        public int DogBreed;
        [XmlDataSerialize]
        public int DogJetpack;
        [XmlDataSerialize]
        public int DogSuit;
    }
}
