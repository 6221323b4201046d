// The engine's part of a start: the first scene holds a game object with Core, the level the
// player's Lemmy. The stand-in engine runs two seconds of frames, then the player quits. What the
// game logs goes to the console.
using UnityEngine;

new GameObject("Core").AddComponent<Core>();
new GameObject("Lemmy").AddComponent<Lemmy>();
Engine.RunFrames(60);
Engine.Quit();
