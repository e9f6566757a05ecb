// The scenes the game loads by name, each with the root objects it holds (Unity keeps these in scene files).
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Menu", () => { });
    }
}
