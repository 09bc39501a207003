// Stand-in for the Unity player, the program's start: the scenes are built in code (Scenes.cs).
using System;

// Starts the location named on the command line, then takes one gesture a line from standard input.
string location = args.Length > 0 ? args[0] : Scenes.Locations[0];
Player player = Player.Start(location);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line);
    string output = player.Do(line);
    if (output.Length > 0)
    {
        Console.WriteLine(output);
    }
}
