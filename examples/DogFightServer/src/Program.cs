using System;
using Pixel.Server;

namespace DogFightServer
{
    /// <summary>
    /// Example host of the DogFight game server: DogFightServer.exe PORT. Writes the server's log
    /// to the console; Enter stops it.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            PixelServerComponent server = new PixelServerComponent();
            server.ClientType = PixelServerComponent.PixelServerClientType.DogFight;
            server.Port = Convert.ToInt32(args[0]);
            server.OnLogMessage += (sender, e) => Console.WriteLine(e.Message);
            server.Start();
            Console.WriteLine("DogFight server on port " + server.Port + ", Enter stops it.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
