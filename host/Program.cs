using System;
using UnityEngine;

namespace Host
{
    // dotnet run --project host [SCENE]: opens the Start scene, or SCENE as the Unity editor would,
    // then reads commands from standard input until quit, the end of input, or the game quits.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var scene = args.Length > 0 ? args[0] : "Start";
            Scenes.Register();
            if (!Engine.HasScene(scene))
            {
                Console.Error.WriteLine("no scene '" + scene + "': Start, Tutorial, Home, Game, GameOver, Missions or Test");
                return 2;
            }
            var session = new Session(scene);
            Engine.Run(0.5f);
            Console.Write(session.Show());
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                var answer = session.Execute(line);
                if (answer.Length > 0) Console.Write(answer.EndsWith("\n") ? answer : answer + "\n");
            }
            session.Quit();
            return 0;
        }
    }
}
