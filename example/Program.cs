// The engine's part of a start: the first scene holds a game object with Core. The stand-in engine
// runs two seconds of frames, then the player quits. What the game logs goes to the console.
using UnityEngine;

new GameObject("Core").AddComponent<Core>();
Engine.RunFrames(60);
Engine.Quit();
