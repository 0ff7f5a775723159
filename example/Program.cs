// The start: plays Unity's part for the game. Loads a scene by name (default Title) and turns
// typed commands into taps, button presses and time; see README.md.
using System;
using System.IO;

var prefs = Environment.GetEnvironmentVariable("ESCAPE_PREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
var host = new Host(prefs);
host.Load(args.Length > 0 ? args[0] : "Title");
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "quit") break;
    host.Do(line);
}
