/*
 * Builds an arena level in code by adding components and wiring their fields, the way a saved
 * scene would hold them. Build makes the gameMaster, the Controls UI tree, the player tank, the
 * camera, the director with three capture zones and the spawner, in an order where later pieces
 * can use what earlier ones returned. Hostile tanks, shells, flares and effects are made with
 * Engine.Prefab, so they sit outside the scene and only copies made by Instantiate run. Layer
 * masks tie the sides together: player shells hit HostileMask, while hostile shells and sensors
 * look for PlayerMask.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using pauseScript;
using PlyrHealth;
using PlayerGunFire;
using GameOver;
using director;
using CapArea;
using SpawnScript;
using TrigCheck;
using HosHealth;
using HosMove;
using HosCom;
using HosTur;
using navParasite;
using rha;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Builds an arena level (arena1, arena2 or arena3) in code, as the engine's scene would hold it.
    /// </summary>
    public static class ArenaScene
    {
        /// <summary>
        /// One bit per layer: PlayerLayer 8 gives 256 and HostileLayer 9 gives 512, for use as
        /// LayerMask values.
        /// </summary>
        public const int PlayerMask = 1 << PlayerLayer, HostileMask = 1 << HostileLayer;

        /// <summary>
        /// Engine.Load first removes every root object not kept across loads, then runs Build.
        /// Awake and OnEnable wait until Build and the sceneLoaded handlers finish, so scripts wake
        /// with all their fields already set.
        /// </summary>
        public static void Load(string sceneName = "arena1") => Engine.Load(sceneName, Build);

        public static void Build()
        {
            GameMaster();
            // Controls must exist before the camera and the director, which take its UI_backdrops
            // child and parent their displays under it.
            GameObject controls = LevelUi();
            PlayerTank(0, 0);
            // Transform.Find with a plain name looks only at direct children, which holds because
            // LevelUi puts UI_backdrops right under Controls.
            MainCamera(controls.transform.Find("UI_backdrops").gameObject);
            // The zones are named objA, objB and objC at x -25, 0 and 25, and Program finds them
            // by those names.
            Director(controls, Objective("objA", -25, 32), Objective("objB", 0, 40), Objective("objC", 25, 32));
            // Three entry points: two far corners at z 70 and one at the middle of the z -70 edge.
            Spawner(new[] { new Vector3(-70, 0, 70), new Vector3(70, 0, 70), new Vector3(0, 0, -70) });
        }

        /// <summary>
        /// pause.Awake destroys any later gameMaster, so when another arena loads, the first one
        /// and its values stay.
        /// </summary>
        public static pause GameMaster() => Add<pause>(Obj("gameMaster"));

        /// <summary>The level's named UI: fire button images, magazine, hostile score, resources.</summary>
        public static GameObject LevelUi()
        {
            var controls = Obj("Controls");
            // Creates the chain Controls/UI_backdrops/LeftUI/ThrottleStickControl/FireButton, with
            // each link the parent of the next; the innermost call runs first.
            var fire = Obj("FireButton", Obj("ThrottleStickControl", Obj("LeftUI", Obj("UI_backdrops", controls))));
            Add<Image>(Obj("FireImgReady", fire));
            Add<Image>(Obj("FireImgLoading", fire));
            Add<Text>(Obj("magText", controls));
            Add<Slider>(Obj("MagSlider", controls));
            // hostileScore is a Slider with a Fill Area/Fill image child, and Program reads its
            // value as the score.
            var score = Obj("hostileScore", controls);
            Add<Slider>(score);
            Add<Image>(Obj("Fill", Obj("Fill Area", score)));
            // The resCounter object carries both the Text and the resCounter script, and Program
            // prints this Text.
            var counter = Obj("resCounter", controls);
            Add<Text>(counter);
            Add<resCounter>(counter);
            return controls;
        }

        public static GameObject PlayerTank(float x, float z)
        {
            // Placed at (x, 0, z) with no parent; Build puts it at the origin.
            var tank = Obj("PlayerTank", null, x, 0, z);
            // Set before any child is made, since Obj copies the parent's layer onto each child;
            // children that need another layer override it afterward.
            tank.layer = PlayerLayer;
            var rb = Add<Rigidbody>(tank, r => { r.mass = 1000; r.drag = 2; r.angularDrag = 2; });
            // Both start inactive and are reached only through the gameOverScript fields set next.
            var fade = Inactive(Obj("GameOverFade"));
            var text = Inactive(Obj("GameOverText"));
            var over = Add<gameOverScript>(Obj("GameOver"), g => { g.fadeScreen = fade; g.textScreen = text; });
            // PlayerHealth.DecreaseHP starts gameOver.gameOverSeq once playerHP reaches zero or
            // less, and only the first time.
            Add<PlayerHealth>(tank, h => { h.playerHP = 100; h.gameOver = over; });

            var body = Obj("Bodybox_1", tank, 0, 1, 0);
            // Bodybox_1 moves to IgnoreRaycast, so a hostile shell or sensor whose mask is
            // PlayerMask passes through it; shells strike the Hull below, which keeps the tank's
            // layer 8.
            body.layer = IgnoreRaycast;
            body.tag = "listPlayer";
            Box(body, 3, 2, 5);
            var hull = Obj("Hull", tank, 0, 1, 0);
            hull.tag = "PlayerTank";
            Box(hull, 3, 2, 5);
            // Hostile shells carry penetration 80, which is at least this 60, so each hit
            // penetrates and sends a 3 to 6 damage roll up to PlayerHealth.DecreaseHP.
            Add<armourThickness>(hull, a => a.rhaThickness = 60);
            var targets = Obj("TargetPoints", tank, 0, 1, 0);
            float[] px = { 0, 0, 1.2f, -1.2f, 1.2f, -1.2f, 1.2f, -1.2f }, pz = { 2.2f, -2.2f, 0, 0, 1.8f, 1.8f, -1.8f, -1.8f };
            // Eight children, prio1 to prio8, one unit up: front (0, 2.2), rear (0, -2.2), sides
            // (±1.2, 0), then the four corners at (±1.2, ±1.8).
            for (int i = 0; i < 8; i++) Obj("prio" + (i + 1), targets, px[i], 0, pz[i]);
            Obj("camFocus", tank);

            var ring = Obj("TurretRing", tank, 0, 1.5f, 0);
            var gun = Obj("Gun", ring, 0, 0, 2.8f);
            // The ring sits 1.5 up and the gun 2.8 ahead of it, with the gun itself turned 180
            // degrees about Y.
            gun.transform.localRotation = Quaternion.Euler(0, 180, 0);
            Add<AudioSource>(gun);
            Add<GunFire>(gun, g =>
            {
                g.tankrb = rb;
                g.turretRing = ring;
                // Player shells hit only the hostile layer. Penetration 80 beats hostile armour up
                // to kind 4 (40 + 4 × 10 = 80), while kinds 5 to 7, at 90 to 110, ricochet.
                g.liveShell = ShellPrefab("PlayerShell", HostileMask, 80, 4, 7);
                g.muzzleFlare = FlarePrefab();
                g.gunAcc = 0.05f;
                g.reloadSpeed = 3;
                g.magazineCap = 1;
                g.magazine = 1;
                g.ROF = 1;
                g.loaderMod = new[] { 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
            });
            return tank;
        }

        public static Camera MainCamera(GameObject uiBackdrops)
        {
            // Starts 10 up and 10 behind the origin, where Build places the tank.
            var cam = Obj("Main Camera", null, 0, 10, -10);
            cam.tag = "MainCamera";
            var camera = Add<Camera>(cam, c => c.fieldOfView = 40);
            Add<CamFollow>(cam, f => { f.uiBackdrops = uiBackdrops; f.zoomSpeed = 0.1f; });
            return camera;
        }

        /// <summary>A capture zone: trigger, owner sprite, progress bar and its fill.</summary>
        public static GameObject Objective(string name, float x, float z)
        {
            var zone = Obj(name, null, x, 0, z);
            zone.layer = IgnoreRaycast;
            // The zone is a 12 by 4 by 12 trigger on IgnoreRaycast, and its bar and fill children
            // inherit that layer through Obj.
            Box(zone, 12, 4, 12, true);
            // Both sprites are made here; the renderer starts showing ally, and capArea is given
            // both.
            Sprite ally = new Sprite { name = "ally" }, hostile = new Sprite { name = "hostile" };
            Add<SpriteRenderer>(zone, s => s.sprite = ally);
            var bar = Obj(name + "Bar", zone);
            Add<Slider>(bar, s => s.maxValue = 20);
            var fill = Obj(name + "Fill", bar);
            Add<Image>(fill);
            Add<capArea>(zone, c => { c.ally = ally; c.hostile = hostile; c.progressBar = bar; c.progressFill = fill; });
            return zone;
        }

        public static directorArena Director(GameObject controls, params GameObject[] objectives)
        {
            // Three image displays, objDisplay0 to objDisplay2, go under Controls and are handed
            // to the director as objDisplay.
            var displays = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                displays[i] = Obj("objDisplay" + i, controls);
                Add<Image>(displays[i]);
            }
            var waveBg = Obj("waveBg", controls);
            Add<Image>(waveBg);
            return Add<directorArena>(Obj("arenaMaster"), d =>
            {
                d.levelToUnlock = "arena2unlocked";
                d.waveDisplay = Add<Text>(Obj("waveText", controls));
                d.timerDisplay = Add<Text>(Obj("timerText", controls));
                d.downOne = Obj("downOne", controls);
                d.upOne = Obj("upOne", controls);
                d.upTwo = Obj("upTwo", controls);
                d.waveBg = waveBg;
                d.objDisplay = displays;
            });
        }

        /// <summary>The spawner with one entry point at each position and the eight hostile prefabs.</summary>
        public static spawnerScript Spawner(Vector3[] entries)
        {
            var points = new List<Transform>();
            foreach (var p in entries)
            {
                // Named from points.Count before the add, so the first entry is Entry0.
                var entry = Obj("Entry" + points.Count, null, p.x, p.y, p.z);
                entry.layer = IgnoreRaycast;
                // LookRotation(-p) faces each entry toward the origin: for (-70, 0, 70), forward
                // becomes (70, 0, -70).
                entry.transform.rotation = Quaternion.LookRotation(-p, Vector3.up);
                // Each entry is a 6 by 4 by 6 trigger watched by TriggerCheck.
                Box(entry, 6, 4, 6, true);
                Add<TriggerCheck>(entry);
                points.Add(entry.transform);
            }
            var tanks = new GameObject[8];
            // Kinds run from 0 to 7, so the index in hostileTank equals the kind.
            for (int i = 0; i < 8; i++) tanks[i] = HostilePrefab(i);
            return Add<spawnerScript>(Obj("Spawner"), s => { s.entryPoint = points.ToArray(); s.hostileTank = tanks; });
        }

        /// <summary>
        /// A hostile tank: hull armour tagged listHostile, health, movement, navigation, wheels and
        /// track bones, sounds and exhaust; a turret with its commander, and a gun whose barrel lies
        /// along its -Z on a mount turned back, as the scripts expect, with the turret script on the
        /// muzzle at the barrel's end.
        /// </summary>
        public static GameObject HostilePrefab(int kind)
        {
            // A prefab is not part of the scene and never updates; only the copies Instantiate
            // makes run.
            var tank = Engine.Prefab("Hostile" + kind);
            tank.layer = HostileLayer;
            tank.tag = "listHostile";
            // The 2-high box is lifted by 1 so it spans from the ground to 2, like the player's
            // hull set 1 up.
            Box(tank, 3, 2, 5).center = new Vector3(0, 1, 0);
            // Armour runs from 40 for kind 0 to 110 for kind 7. The collider and the armour share
            // the root, so a shell hitting this box finds armourThickness there.
            Add<armourThickness>(tank, a => a.rhaThickness = 40 + kind * 10);
            var rb = Add<Rigidbody>(tank, r => { r.mass = 1000; r.drag = 2; r.angularDrag = 2; });
            Add<Renderer>(tank);
            Add<rustColFade>(tank);
            Add<NavMeshAgent>(tank, a => a.speed = 4);
            Add<NavMeshObstacle>(tank);
            var health = Add<HostileHealth>(tank, h =>
            {
                // HP is 10 + 2 × kind and prize is 10 + 5 × kind: kind 0 has 10 HP and a prize of
                // 10, kind 7 has 24 HP and a prize of 45.
                h.HosHP = 10 + kind * 2;
                h.hostile = rb;
                h.prize = 10 + kind * 5;
                h.explo = EffectPrefab("Explosion");
                h.cookPart = EffectPrefab("Fire");
                h.scorch = EffectPrefab("Scorch");
            });

            var wheels = new WheelCollider[8];
            var bones = new Transform[8];
            for (int i = 0; i < 8; i++)
            {
                // The first half is the right side, the second half the left.
                float side = i < 4 ? 1.4f : -1.4f, along = -1.8f + 1.2f * (i % 4);
                wheels[i] = Add<WheelCollider>(Obj("Wheel" + i, tank, side, 0.5f, along));
                // Each track bone shares its wheel's position.
                bones[i] = Obj("TrackBone" + i, tank, side, 0.5f, along).transform;
            }
            var exhaust = Add<ParticleSystem>(Obj("Exhaust", tank, 0, 1, -2.6f));
            var sounds = Obj("Sounds", tank);

            var turret = Obj("Turret", tank, 0, 1.5f, 0);
            var cupola = Obj("Cupola", turret, 0, 1, 0);
            var mount = Obj("GunMount", turret);
            mount.transform.localRotation = Quaternion.Euler(0, 180, 0);
            // The mount is turned 180 degrees, so the gun's local -1 lies 1 ahead of the turret,
            // and the muzzle's further -2 lies 3 ahead.
            var gun = Obj("Gun", mount, 0, 0, -1);
            var muzzle = Obj("Muzzle", gun, 0, 0, -2);
            Add<AudioSource>(muzzle);
            var hostileTurret = Add<HostileTurret>(muzzle, t =>
            {
                // Aim, safety and armour checks all use PlayerMask, the player tank's layer.
                t.aimMask = t.safetyMask = PlayerMask;
                t.armourMask = PlayerMask;
                // Hostile shells hit only the player layer, with penetration 80 and damage from 3
                // to 6.
                t.liveShell = ShellPrefab("HostileShell", PlayerMask, 80, 3, 6);
                t.muzzleFlare = FlarePrefab();
                t.gunAcc = 0.1f;
                t.reloadSpeed = 4;
                t.magazineCap = 1;
                t.magazine = 1;
                t.ROF = 1;
                t.hostTank = tank;
                t.turretRing = turret;
                t.gun = gun;
                t.hostileHealth = health;
                // maxGunRange 30 equals the commander's detectRange below.
                t.maxGunRange = 30;
            });
            // The commander sits on the turret and takes hostileTurret, so it is built after the
            // turret script.
            var commander = Add<HostileCommander>(turret, c =>
            {
                c.cupola = cupola;
                c.aimMask = c.detectMask = PlayerMask;
                c.detectRange = 30;
                c.traverseSpeed = 60;
                c.hostileTurret = hostileTurret;
                c.hostileHealth = health;
            });
            // HostileMove takes the commander made above; its four AudioSources are separate
            // components on the same Sounds object.
            Add<HostileMove>(tank, m =>
            {
                m.hostileCommander = commander;
                m.hostileHealth = health;
                m.wheelColliders = wheels;
                m.trackBones = bones;
                m.exhaust = exhaust;
                m.engineIdle = Add<AudioSource>(sounds);
                m.engineRev = Add<AudioSource>(sounds);
                m.gravel = Add<AudioSource>(sounds);
                m.turret = Add<AudioSource>(sounds);
                m.acceleration = 1000;
            });
            Add<navmeshParasite>(tank);
            return tank;
        }

        /// <summary>
        /// Each call makes its own Ricochet prefab, with its Rigidbody wired to its ricochet
        /// script. shellScript copies it at the hit point when penetration falls short of the
        /// armour.
        /// </summary>
        public static GameObject ShellPrefab(string name, int mask, float penetration, float damageMin, float damageMax)
        {
            var shell = Engine.Prefab(name);
            var debris = Engine.Prefab("Ricochet");
            var debrisBody = Add<Rigidbody>(debris);
            Add<ricochet>(debris, r => r.rb = debrisBody);
            Add<shellScript>(shell, s =>
            {
                s.shellMask = mask;
                s.penetration = penetration;
                s.damageMin = damageMin;
                s.damageMax = damageMax;
                s.ricochetDebris = debris;
            });
            return shell;
        }

        /// <summary>
        /// Every call makes a new MuzzleFlare prefab, so each gun has its own.
        /// </summary>
        public static GameObject FlarePrefab()
        {
            var flare = Engine.Prefab("MuzzleFlare");
            Add<Renderer>(flare);
            Add<flareKill>(flare);
            return flare;
        }

        /// <summary>
        /// Each hostile kind gets three of these: Explosion, Fire and Scorch.
        /// </summary>
        static GameObject EffectPrefab(string name)
        {
            var effect = Engine.Prefab(name);
            Add<ParticleSystem>(effect);
            return effect;
        }
    }
}
