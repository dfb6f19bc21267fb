/*
 * Builds the MainScene world in code: it creates GameObjects and wires them together by assigning
 * fields, often through Build.Set with the field name as a string. Create fills one GameManager in
 * a fixed order. One skin list goes to both the cohorts and the PlayerManager. The camera is built
 * before the players and the environment, because both read from it. Camera, Skins, Players and
 * Environment are internal, and the LevelTest scene in Scenes.cs calls them one by one to build
 * the same pieces without a GameManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Thinksquirrel.CShake;
using UnityEngine;

namespace GameHost
{
    // The game world of MainScene: managers, camera, players and their visuals, skins, layers, environment.
    public static class MainSceneWorld
    {
        public static void Create()
        {
            // Every later step hangs its manager or setting on gm, so gm must exist first.
            GameManager gm = Build.Obj<GameManager>("GameManager");
            List<PlayerSkin> skins = Skins();
            // defaultSettings is a separate object, not one of the cohortList entries; its id of
            // -1 lies outside the 0 to 2 used by the list.
            gm.defaultSettings = Cohort("", -1, Levels.CohortEndless[0], PlayerType.Default01, skins[0], false);
            gm.cohortList = Build.List(
                Cohort("Classic", 0, Levels.CohortEndless[0], PlayerType.Default01, skins[0], true),
                Cohort("Strong", 1, Levels.CohortEndless[1], PlayerType.Default02, skins[0], false),
                Cohort("Follow", 2, Levels.CohortEndless[2], PlayerType.Default03, skins[0], false));
            // Built from cohortList, so it has one entry per cohort in the same order: Classic,
            // Strong, Follow.
            gm.endlessListNames = gm.cohortList.Select(c => c.gameplay).ToList();
            gm.social = Build.Obj<SocialManager>("SocialManager");
            // Each board sets the field named "android" plus the board to "leaderboard_" plus the
            // board; for example androidWallToWall becomes leaderboard_WallToWall.
            foreach (string board in new[] { "Main", "LongShot", "WallToWall", "TimeLimit" }) Build.Set(gm.social, "android" + board, "leaderboard_" + board);
            // The result of Build.Set is assigned as the manager here, so Build.Set must hand back
            // the object it was given.
            gm.adsManager = Build.Set(Build.Obj<AdsManager>("AdsManager"), "showInterstitialDeath", 3);
            gm.network = Build.Obj<NetworkAvailable>("NetworkAvailable");
            gm.audioManager = Audio();
            // Parented under the GameManager's transform, unlike the other managers, which are
            // created with no parent.
            gm.starsParticle = Build.Obj<ParticleSystem>("StarsParticle", gm.transform);

            // Players copies this camera's position and looks up its CameraShake, so the camera
            // has to be built before the players.
            Camera cam = Camera();
            gm.playerManager = Players(skins, cam);
            gm.levelLoader = Build.Obj<LevelLoader>("LevelLoader");
            gm.levelLoader.Layers = Layers.Prefabs();
            // The environment reads the same camera for its foreground parallax.
            Build.Set(gm, "environment", Environment(cam));
            BasketExplosion explosion = Build.Obj<BasketExplosion>("BasketExplosion");
            // The particle object is a child of the explosion. Its renderer is added to that same
            // object in the next steps.
            ParticleSystem fx = Build.Obj<ParticleSystem>("Explosion", explosion.transform, false);
            Build.Set(explosion, "explodeParticle", fx);
            Build.Set(explosion, "particleRender", fx.gameObject.AddComponent<ParticleSystemRenderer>());
            Build.Set(explosion, "defaultExplosionTex", Texture2D.Create("defaultExplosion"));
        }

        /// <summary>
        /// One flag drives both the swish and the flash-on-swish settings, and vibration is on for
        /// every cohort. Only Classic passes true.
        /// </summary>
        private static DesignModesInfo Cohort(string name, int id, string level, PlayerType type, PlayerSkin skin, bool flash)
        {
            return new DesignModesInfo
            {
                cohortName = name, designModeId = id, skin = skin, useVibration = true, useCohortSwish = flash, useFlashOnSwish = flash,
                gameplay = new LevelsAndModes { Level = level, PlayerType = type }
            };
        }

        private static AudioManager Audio()
        {
            AudioManager audio = Build.Obj<AudioManager>("AudioManager");
            Transform t = audio.transform;
            // Three looping music clips, music1 to music3, each created with 120.
            Build.Set(audio, "backMusic", Enumerable.Range(1, 3).Select(i => AudioClip.Create("music" + i, 120f)).ToList());
            AudioSource music = Build.Sound("BackMusic", t);
            music.loop = true;
            Build.Set(audio, "backMusicSource", music);
            // Each name is both the AudioManager field that gets set and the name of the new
            // source's object under the manager.
            foreach (string sound in new[] { "dieSound", "starSound", "jumpSound", "buttonSound", "perfectShot", "chain", "starPopup" })
            {
                Build.Set(audio, sound, Build.Sound(sound, t));
            }
            Build.Set(audio, "jumpSoundVolume", 0.5f);
            Build.Set(audio, "audioSources", new AudioSource[0]);
            // Two debug sets of five clips each, named like debug1_music through debug2_chain.
            audio.debugSounds = Enumerable.Range(1, 2).Select(set => new DebugSoundList
            {
                sounds = new[] { "music", "die", "star", "jump", "chain" }.Select(s => AudioClip.Create("debug" + set + "_" + s, 1f)).ToList()
            }).ToList();
            return audio;
        }

        internal static Camera Camera()
        {
            // Given the MainCamera tag, and placed at z -10 so that objects at z 0 lie in front of
            // it.
            GameObject go = Build.Obj("Main Camera", null, true, "MainCamera");
            go.transform.position = new Vector3(0, 0, -10);
            Camera cam = go.AddComponent<Camera>();
            CameraFollow2D follow = go.AddComponent<CameraFollow2D>();
            // Both borders are children of the camera, so they move with it.
            follow.lowwerBorder = Build.Obj("LowerBorder", go.transform, true, null, 0, 1);
            follow.upperBorder = Build.Obj("UpperBorder", go.transform, true, null, 0, 3);
            Build.Set(follow, "blur", Build.Obj("Blur", go.transform, false));
            // Players fetches this component with GetComponent, so it must be added here before
            // Players runs.
            go.AddComponent<CameraShake>();
            go.AddComponent<PerlinShake>();
            return cam;
        }

        internal static List<PlayerSkin> Skins()
        {
            // One EnvironmentSkin object is shared by all six player skins, so a change to it
            // shows in every skin.
            EnvironmentSkin env = Build.Obj<EnvironmentSkin>("StandardEnvironment");
            env.WallsSkin = new[] { Build.Sprite("wall1"), Build.Sprite("wall2") };
            env.ForegroundSkin = new[] { Build.Sprite("foreground1"), Build.Sprite("foreground2") };
            env.MovableBgSkin = new[] { Build.Sprite("background1"), Build.Sprite("background2") };
            env.starController = new RuntimeAnimatorController { name = "stars" };
            env.starUIController = new RuntimeAnimatorController { name = "starsUI" };
            env.sprites = new List<Sprite> { Build.Sprite("basket"), Build.Sprite("obstacle") };
            string[] names = { "Classic", "VIP", "Fire", "Ice", "Neon", "Gold" };
            // The index i drives the ids: skinId is i cast to the enum, storeId runs from char_1
            // to char_6, and OrderID equals i. Only index 3, Ice, gets a clear trail; the rest are
            // white.
            return names.Select((n, i) => new PlayerSkin
            {
                name = n, skinId = (PlayerSkins)i, storeId = "char_" + (i + 1), OrderID = i, environment = env,
                ballSkin = Build.Sprite("ball_" + n), ballBackground = Build.Sprite("ballBg_" + n),
                dieParticleTexture = Texture2D.Create("die_" + n), rimExplosionTexture = Texture2D.Create("rimExplosion_" + n),
                blueExplosionTexture = Texture2D.Create("blueExplosion_" + n),
                trailColor = i == 3 ? Color.clear : Color.white, currentSkinBgColor = Color.clear, currentGradientColor = Color.clear
            }).ToList();
        }

        internal static PlayerManager Players(List<PlayerSkin> skins, Camera cam)
        {
            PlayerManager pm = Build.Obj<PlayerManager>("PlayerManager");
            pm.playerSkins = skins;
            // Vector3 is a struct, so this stores the camera's position at this moment, (0, 0,
            // -10), not a live link to it.
            pm.cameraStartPosition = cam.transform.position;
            Build.Set(pm, "startPositon", new Vector3(0, 3, 0));
            Build.Set(pm, "flappyStartPos", new Vector3(0, 2, 0));
            Build.Set(pm, "poolContainer", Build.Obj("Pool", pm.transform));
            Build.Set(pm, "cameraShake", cam.GetComponent<CameraShake>());
            // Builds one prefab for each PlayerType value, ordered by value, so the list lines up
            // with the enum.
            Build.Set(pm, "playerTypes", Enum.GetValues(typeof(PlayerType)).Cast<PlayerType>().Select(PlayerPrefab).ToList());
            // One visual with a single ball and one with two balls.
            Build.Set(pm, "playerVisuals", new List<BaseVisualPlayer> { Visual<DefaultVisual>("OneBall", 1), Visual<DoublePairVisual>("DoublePair", 2) });
            return pm;
        }

        // One player prefab a PlayerType, in the enum's order: the ball's body, its collisions and its rules.
        public static BasePlayer PlayerPrefab(PlayerType type)
        {
            // Tagged "ball"; every player type shares this body, collider radius and set of
            // collision sounds.
            GameObject go = Build.Obj("Player_" + type, null, true, "ball");
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            CollisionTrigger trigger = go.AddComponent<CollisionTrigger>();
            trigger.audioSource = go.AddComponent<AudioSource>();
            trigger.wallSound = AudioClip.Create("wall", 0.3f);
            trigger.rimSound = AudioClip.Create("rim", 0.3f);
            trigger.platformSound = AudioClip.Create("platform", 0.3f);
            trigger.trampoulineSound = AudioClip.Create("trampoline", 0.3f);
            BasePlayer player;
            switch (type)
            {
                // These three cases only take the shared jumper tuning from Jumper.
                case PlayerType.LimitPlayer:
                    player = Jumper(go.AddComponent<LimitPlayer>());
                    break;
                case PlayerType.TimePlayer:
                    player = Jumper(go.AddComponent<TimePlayer>());
                    break;
                case PlayerType.WallToWall:
                    player = Jumper(go.AddComponent<WallToWall>());
                    break;
                case PlayerType.HoldPlayer:
                    // Build.Set returns the HoldPlayer, so the cast on the next line holds. The
                    // next line then raises pushForce from Jumper's 7 to 10.
                    player = Build.Set(Jumper(go.AddComponent<HoldPlayer>()), "maxMupltiplier", 1.5f);
                    ((HoldPlayer)player).pushForce = 10f;
                    break;
                case PlayerType.FlappyPlayer:
                    // Jumper sets degree to 3 if the field exists, and the next line then
                    // overrides it with 0.
                    player = Jumper(go.AddComponent<FlappyPlayer>());
                    ((FlappyPlayer)player).degree = 0f;
                    break;
                // Egyptian does not go through Jumper, so it keeps none of the shared push, degree
                // or gravity values, only the four set here.
                case PlayerType.Egyptian:
                    Egyptian egyptian = go.AddComponent<Egyptian>();
                    egyptian.minAngle = -45f;
                    egyptian.maxAngle = 45f;
                    egyptian.fallSpeed = 3f;
                    egyptian.rotateSpeed = 90f;
                    player = egyptian;
                    break;
                case PlayerType.DoublePairs:
                    DoublePairs pairs = Jumper(go.AddComponent<DoublePairs>());
                    pairs.leftRotateSpeed = 90f;
                    pairs.rightRotateSpeed = -90f;
                    player = pairs;
                    break;
                // ReversePlayer also skips Jumper and sets its own push of 6.
                case PlayerType.ReversePlayer:
                    ReversePlayer reverse = go.AddComponent<ReversePlayer>();
                    reverse.pushForce = 6f;
                    reverse.rotateSpeed = 90f;
                    player = reverse;
                    break;
                // Both enum values get the same SpinAround component. Gravity is turned off, so
                // the player moves only by moveSpeed, which is -3.
                case PlayerType.SpinAround:
                case PlayerType.AUTOSCROLLER:
                    go.GetComponent<Rigidbody2D>().gravityScale = 0f;
                    player = go.AddComponent<SpinAround>();
                    Build.Set(player, "moveSpeed", -3f);
                    Build.Set(player, "holdSpinSpeed", 180f);
                    Build.Set(player, "releaseSpinSpeed", 180f);
                    break;
                // Covers Default01 and every other type not listed above. Default01 keeps Jumper's
                // values, Default02 raises the push from 7 to 9, and Default03 turns off
                // normalTap.
                default:
                    DefaultPlayer dp = Jumper(go.AddComponent<DefaultPlayer>());
                    if (type == PlayerType.Default02) dp.pushForce = 9f;
                    if (type == PlayerType.Default03) dp.normalTap = false;
                    player = dp;
                    break;
            }
            // The returned prefab, not the player component, is what goes into the playerTypes
            // list.
            return Build.Prefab(player);
        }

        // The jumping players share their tuning: a tap pushes 3 sideways and 7 up against 1.5 gravity.
        private static T Jumper<T>(T player) where T : BasePlayer
        {
            // The three shared values: a push of 7, a degree of 3 and an in-game gravity scale of
            // 1.5.
            foreach (var field in new (string name, object value)[] { ("pushForce", 7f), ("degree", 3f), ("ingameGravityScale", 1.5f) })
            {
                // The field is looked up on the runtime type, so a player class that lacks one of
                // these fields skips it instead of failing.
                if (Build.FindField(player.GetType(), field.name) != null) Build.Set(player, field.name, field.value);
            }
            return player;
        }

        private static BaseVisualPlayer Visual<T>(string name, int ballCount) where T : DefaultVisual
        {
            GameObject go = Build.Obj(name);
            T visual = go.AddComponent<T>();
            List<Ball> balls = new List<Ball>();
            for (int i = 0; i < ballCount; i++)
            {
                // The fifth argument places the balls: 0 for a single ball, and -0.4 and 0.4 for a
                // pair.
                Ball ball = Build.Obj<Ball>("Ball" + (i + 1), go.transform, true, null, ballCount == 1 ? 0 : (i == 0 ? -0.4f : 0.4f));
                GameObject sprite = Build.Obj("Sprite", ball.transform);
                Build.Set(ball, "ball", sprite);
                Build.Set(ball, "ballRenderer", sprite.AddComponent<SpriteRenderer>());
                ParticleSystem fx = Build.Obj<ParticleSystem>("DieFx", ball.transform, false);
                Build.Set(ball, "dieFx", fx);
                Build.Set(ball, "dieFxRenderer", fx.gameObject.AddComponent<ParticleSystemRenderer>());
                // The respawn animation is set up on the ball's own object.
                Build.Set(ball, "anim", Build.Anim(ball.gameObject, "RespawnBall"));
                Build.Set(ball, "trail", Build.Obj<TrailRenderer>("Trail", ball.transform));
                balls.Add(ball);
            }
            Build.Set(visual, "balls", balls);
            // A DoublePairVisual reads balls[0] and balls[1], so it needs at least two balls;
            // Players builds it with two.
            if (visual is DoublePairVisual)
            {
                Build.Set(visual, "leftTr", balls[0].transform);
                Build.Set(visual, "rightRt", balls[1].transform);
            }
            return Build.Prefab(visual);
        }

        internal static EnvironmentManager Environment(Camera cam)
        {
            EnvironmentManager env = Build.Obj<EnvironmentManager>("Environment");
            Transform t = env.transform;
            env.mainCam = cam;
            GameObject walls = Build.Obj("Walls", t);
            // Four left and four right wall tiles, all under the Walls container.
            env.leftWalls = Tiles<InGameEnvironmentBase>("LeftWall", 4, walls.transform);
            env.rightWalls = Tiles<InGameEnvironmentBase>("RightWall", 4, walls.transform);
            GameObject foreground = Build.Obj("Foreground", t);
            env.LeftForeGroundWalls = Tiles<PercentageMovement>("LeftForeground", 3, foreground.transform);
            env.RightForeGroundWalls = Tiles<PercentageMovement>("RightForeground", 3, foreground.transform);
            // The left and right foreground tiles each follow the camera's transform at 0.5.
            foreach (PercentageMovement p in env.LeftForeGroundWalls.Concat(env.RightForeGroundWalls))
            {
                p.target = cam.transform;
                p.percentage = 0.5f;
            }
            GameObject tiles = Build.Obj("BackgroundTiles", t);
            env.BackgroundTiles = Tiles<InGameEnvironmentBase>("BackgroundTile", 4, tiles.transform);
            // The left and right arrays hold four entries each and the background array two; they
            // are set here as they stand.
            env.LeftRandomNumbers = new[] { 0, 1, 1, 0 };
            env.RightRandomNumbers = new[] { 1, 0, 0, 1 };
            env.BackgroundRandomNumbers = new[] { 0, 1 };
            Build.Set(env, "wallsContainer", walls);
            Build.Set(env, "foregroundContainer", foreground);
            Build.Set(env, "backgroundTilesContainer", tiles);
            Build.Set(env, "BackgroundImage", Build.Obj<SpriteRenderer>("BackgroundImage", t));
            Build.Set(env, "Vigniete", Build.Obj("Vignette", t));
            // The moving background gets a child sprite named Color, which is not stored in any
            // field.
            MoovingBg bg = Build.Obj<MoovingBg>("MoovingBg", t);
            Build.Obj<SpriteRenderer>("Color", bg.transform);
            Build.Set(env, "moovingBg", bg);
            GameObject gradient = Build.Obj("Gradient", t, false);
            Build.Set(env, "gradientContainer", gradient);
            // Two gradient renderers in order: Top, then Bottom.
            Build.Set(env, "gradientSpriters", new[] { Build.Obj<SpriteRenderer>("Top", gradient.transform), Build.Obj<SpriteRenderer>("Bottom", gradient.transform) });
            return env;
        }

        private static T[] Tiles<T>(string name, int count, Transform parent) where T : InGameEnvironmentBase
        {
            // Names run from 1, so a count of 4 gives LeftWall1 to LeftWall4; a count of 0 gives
            // an empty array.
            return Enumerable.Range(1, count).Select(i =>
            {
                T tile = Build.Obj<T>(name + i, parent);
                // Each tile's SpriteRenderer sits on the tile's own object, and that renderer is
                // set into the tile's spriteRenderer field.
                Build.Set(tile, "spriteRenderer", tile.gameObject.AddComponent<SpriteRenderer>());
                return tile;
            }).ToArray();
        }
    }
}
