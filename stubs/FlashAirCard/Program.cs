// Stand-in for the FlashAir Wi-Fi SD card (not to be had here): runs the card server on
// 127.0.0.1 until Enter is pressed.
using System;

namespace FlashAirCard
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("FlashAirCard folder [port] [ssid]");
                return 1;
            }
            using (var card = CardServer.Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? args[2] : "flashair_cam"))
            {
                Console.WriteLine("FlashAir card on " + card.BaseUrl + " serving " + card.Folder);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
