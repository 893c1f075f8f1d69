// The start: the host's (Unity's) part and no more. It registers the three scenes, loads "Loader"
// and pumps frames until Application.Quit (or a frame limit), the log going to the console.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int limit = args.Length > 0 ? int.Parse(args[0]) : 60 * 60;
            Scenes.Register();
            StandIn.LoadScene("Loader");
            int frames = StandIn.Run(limit);
            Console.WriteLine(StandIn.QuitRequested ? "Quit after " + frames + " frames." : "Stopped after " + frames + " frames.");
            return 0;
        }
    }
}
