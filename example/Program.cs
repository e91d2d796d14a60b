// The host's part: what the engine does at launch. It creates the main camera and the object that
// carries the client's start (Game), then runs frames until it is stopped. An optional argument
// names another settings file.
using System.Threading;
using UnityEngine;

if (args.Length > 0)
{
	Game.SettingsPath = args[0];
}

var camera = new GameObject("Main Camera");
camera.tag = "MainCamera";
camera.AddComponent<Camera>();
new GameObject("Game").AddComponent<Game>();

while (true)
{
	Host.Frame(1f / 30f);
	Thread.Sleep(33);
}
