// Plays the game from typed commands, tap NAME, wait SECONDS or back, showing what the camera sees.
using System;
using System.Globalization;
using UnityEngine;

bool quit = false;
Application.quitting += () => quit = true;
Scene.Load();
Print();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    if (words[0] == "tap" && words.Length == 2)
    {
        Scene.Tap(words[1]);
    }
    else if (words[0] == "wait" && words.Length == 2)
    {
        Scene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
    }
    else if (line == "back")
    {
        Scene.Back();
    }
    Print();
}

void Print()
{
    Rect r = Camera.main.rect;
    Console.WriteLine("-- the camera keeps " + r.width + " by " + r.height + " of the screen from its foot --");
    foreach (string seen in Scene.View())
    {
        Console.WriteLine(seen);
    }
}
