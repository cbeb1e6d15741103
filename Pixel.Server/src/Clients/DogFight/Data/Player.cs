/*
 * Holds one connected player's link to its client and game, its appearance, last state message,
 * kill count, active flag and health. Only ID, name, the three appearance fields and the weapon
 * carry XmlDataSerialize.
 */
using Pixel.Server.Clients;
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;

namespace Pixel.Server.Clients.DogFight.Data
{
    public class Player
    {
        public PixelServerDogFightClient client;
        public Game game;

        [XmlDataSerialize]
        public int ID;
        [XmlDataSerialize]
        public string Name;

        [XmlDataSerialize]
        public int DogBreed;
        [XmlDataSerialize]
        public int DogJetpack;
        [XmlDataSerialize]
        public int DogSuit;

        public PlayerStateReq state = new PlayerStateReq();

        public int Kills = 0;
        public bool IsActive = false;
        public int CurrentHealth = 100;

        [XmlDataSerialize]
        public int DogWeapon = 0;
    }
}
