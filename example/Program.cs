// The start: does the engine's part and no more. It starts the game-server stand-in, hands the player the
// outlines of the two scenes, Game and Black, loads Game (GlobalObject's parameter empty, as on a first
// launch) and reads the player's commands from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string scenes = Path.Combine(AppContext.BaseDirectory, "Scenes");
        Player.AddScene("Game", File.ReadAllText(Path.Combine(scenes, "Game.outline")));
        Player.AddScene("Black", File.ReadAllText(Path.Combine(scenes, "Black.outline")));
        using (GameServer.Start())
        {
            Player.Start("Game");
            Player.Run(Console.In);
        }
    }
}
