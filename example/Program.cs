using System;

// Runs the game: one typed command a line, then one line of what the screen shows.
Scene scene = new Scene();
Console.WriteLine(scene.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
	scene.Command(line);
	Console.WriteLine(scene.Screen());
}
