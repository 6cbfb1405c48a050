// The start: builds the scene, then reads commands, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

Scene scene = new Scene();
Console.WriteLine(scene.Do("wait"));
string line;
while (!Application.isQuitting && (line = Console.ReadLine()) != null) {
	Console.WriteLine(scene.Do(line));
}
