using System.Linq;
using UnityEngine;

namespace GameHost
{
    // The game's scenes by name and build index, as Unity's build settings list them.
    public static class Scenes
    {
        // Setting GAME_DEBUG_PANEL=1 ticks the main page's "activate debug" box, as a development build does.
        public static bool DebugPanel = System.Environment.GetEnvironmentVariable("GAME_DEBUG_PANEL") == "1";

        public static void Register()
        {
            Runtime.RegisterScene("MainScene", 0, MainScene);
            Runtime.RegisterScene("LevelTest", 1, LevelTest);
            Runtime.RegisterScene("Splash", 2, Splash);
        }

        private static void MainScene()
        {
            MainSceneWorld.Create();
            MainSceneUi.Build();
            Build.Obj<Reset>("Reset");
        }

        // The splash screen shows for a moment, then zhonggao loads MainScene.
        private static void Splash()
        {
            Build.Obj("Main Camera", null, true, "MainCamera").AddComponent<Camera>();
            Build.Obj<zhonggao>("Splash");
        }

        // The level designers' scene: LevelLoaderManager plays its level with its debug world, player type and
        // visual; LevelGenerator, LevelSearch and CutMouse are the design tools.
        private static void LevelTest()
        {
            Camera cam = MainSceneWorld.Camera();
            PlayerManager players = MainSceneWorld.Players(MainSceneWorld.Skins(), cam);
            LevelLoader loader = Build.Obj<LevelLoader>("LevelLoader");
            loader.Layers = Layers.Prefabs();
            MainSceneWorld.Environment(cam);

            LevelLoaderPreview preview = Build.Obj<LevelLoaderPreview>("LevelLoaderPreview");
            preview.levelLoader = loader;
            LevelGenerator generator = Build.Obj<LevelGenerator>("LevelGenerator");
            generator.levelLoader = preview;
            generator.endlessList = new LayerStruct[0];

            LevelLoaderManager manager = Build.Obj<LevelLoaderManager>("LevelLoaderManager");
            manager.levelLoader = loader;
            manager.levelGenerator = generator;
            manager.playerManager = players;
            manager.standardSkin = players.playerSkins[0].environment;
            manager.goldSkin = players.playerSkins[0].environment;
            Build.Set(manager, "debugWorld", World.Normal);

            LevelSearch search = Build.Obj<LevelSearch>("LevelSearch");
            Build.Set(search, "levelFiles", Levels.Standard.Concat(Levels.Extreme).Concat(Levels.Modes.SelectMany(Levels.ModeLevels)).ToList());
            Build.Set(search, "endlessFiles", Levels.CohortEndless.Concat(Levels.Modes.Select(Levels.ModeEndless)).ToList());
            Build.Set(search, "layersToSearch", "1");

            Build.Obj<CutMouse>("CutMouse").gameObject.AddComponent<LineRenderer>();
            Build.Obj<Reset>("Reset");
        }
    }
}
