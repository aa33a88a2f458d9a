/*
 * Tests the arena gameplay scripts in scenes built by ArenaScene.Build: gun firing and reloading,
 * game over, the repair station, the wave payout carried back to the shop, the follow camera and
 * pinch zoom, screen-corner UI, the throttle axis and the gate. Arena builds the scene and caches
 * the gun and the player health component for the tests that use them. Input is faked through
 * CrossPlatformInputManager's Fire button and Input.touches. Engine.Run advances simulated time,
 * so cooldowns, reloads and timers are checked against set durations. Shots counts plays of the
 * gun's AudioSource as the number of rounds fired.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Example;
using GameOver;
using HosHealth;
using HosTur;
using PlayerGunFire;
using PlyrHealth;
using ResourceScript;
using SpawnScript;
using trackerScript;
using static Example.SceneKit;

namespace Tests
{
    public class PlayerTests : EngineTest
    {
        GunFire gun;
        PlayerHealth player;

        void Arena()
        {
            Scene("arena1", ArenaScene.Build);
            // Found by hierarchy path, so the built scene must place the gun at
            // PlayerTank/TurretRing/Gun.
            gun = GameObject.Find("PlayerTank/TurretRing/Gun").GetComponent<GunFire>();
            player = GameObject.Find("PlayerTank").GetComponent<PlayerHealth>();
        }

        int Shots => gun.GetComponent<AudioSource>().playCount;

        /// <summary>
        /// The button stays down for the whole span, but the tests show that a long hold fires only
        /// when cooldown and magazine allow.
        /// </summary>
        static void Hold(float seconds)
        {
            CrossPlatformInputManager.SetButtonDown("Fire");
            Engine.Run(seconds);
            CrossPlatformInputManager.SetButtonUp("Fire");
        }

        [Fact]
        public void P1_FireButtonFiresAndTheGunReloadsOverTheLoaderTime()
        {
            // Loader level 5 selects the reload multiplier that gives the 1.5 s reload timed
            // below.
            PlayerPrefs.SetInt("britLoaderLevel", 5);
            Arena();
            Assert.Equal("Shell ready", gun.uiText.text);
            Assert.True(gun.imgReady.activeSelf);

            Hold(0.02f);
            Assert.Equal(1, Shots);
            Assert.NotNull(GameObject.Find("PlayerShell(Clone)"));
            Assert.NotNull(GameObject.Find("MuzzleFlare(Clone)"));
            // The shot gives the tank a backward velocity along negative z.
            Assert.True(gun.tankrb.velocity.z < -0.5f);
            Assert.Equal(0f, gun.magazine);
            Engine.Run(0.02f);
            Assert.Equal("Reloading", gun.uiText.text);
            Assert.True(gun.imgLoading.activeSelf);
            Assert.False(gun.imgReady.activeSelf);

            // ROF 1 s, then reloadSpeed 3 x loaderMod[5] 0.5 = 1.5 s.
            Hold(0.7f);
            Assert.InRange(gun.magBar.value, 0.4f, 0.6f);
            // About 2.34 s have passed since the shot, short of the 2.5 s of cooldown plus reload.
            // So holding Fire adds no shot and reloading is still true.
            Hold(1.6f);
            Assert.Equal(1, Shots);
            Assert.True(gun.reloading);
            // At about 2.64 s the reload has finished: the magazine is back to 1, the bar is full
            // and the text reads Shell ready.
            Engine.Run(0.3f);
            Assert.Equal(1f, gun.magazine);
            Assert.Equal("Shell ready", gun.uiText.text);
            Assert.Equal(1f, gun.magBar.value);
        }

        [Fact]
        public void P1_NoFireWhileCoolingDownReloadingOrFrozen()
        {
            Arena();
            // With two rounds loaded, the 0.9 s hold fires once. The next 0.2 s takes the elapsed
            // time past the 1 s rate of fire, so the second round fires.
            gun.magazineCap = gun.magazine = 2;
            Hold(0.9f);
            Assert.Equal(1, Shots);
            Hold(0.2f);
            Assert.Equal(2, Shots);
            // The magazine is now empty, so 3.5 s of holding fires nothing while the reload runs.
            Hold(3.5f);
            Assert.Equal(2, Shots);
            Assert.True(gun.reloading);
            Engine.Run(1f);
            // With time frozen, holding Fire shoots nothing. Once timeScale is restored, the next
            // hold fires at once.
            Time.timeScale = 0;
            Hold(1f);
            Assert.Equal(2, Shots);
            Time.timeScale = 1;
            Hold(0.02f);
            Assert.Equal(3, Shots);
        }

        [Fact]
        public void P3_GameOverRunsOnceAndTurretsStopFiring()
        {
            Arena();
            // A hostile from the spawner's first prefab is placed 20 units away so its turret can
            // be checked after the player dies.
            var prefab = GameObject.Find("Spawner").GetComponent<spawnerScript>().hostileTank[0];
            var turret = Object.Instantiate(prefab, new Vector3(0, 0, 20), Quaternion.identity).GetComponentInChildren<HostileTurret>();
            var over = GameObject.Find("GameOver").GetComponent<gameOverScript>();
            // 60 damage leaves 40, so the player started at 100 and the next 40 is lethal.
            player.SendMessage("DecreaseHP", 60f);
            Assert.Equal(40f, player.playerHP);
            Assert.False(over.fadeScreen.activeSelf);

            player.SendMessage("DecreaseHP", 40f);
            Assert.True(over.fadeScreen.activeSelf);
            // 1.5 s after death the fade shows but the text does not, and the turret range is
            // already zeroed. By 2.1 s the text shows and time is frozen.
            Engine.Run(1.5f);
            Assert.False(over.textScreen.activeSelf);
            Assert.Equal(0f, turret.maxGunRange);
            Engine.Run(0.6f);
            Assert.True(over.textScreen.activeSelf);
            Assert.Equal(0f, Time.timeScale);

            // Damage after game over must not run it again: the text stays off and timeScale stays
            // at 1.
            Time.timeScale = 1;
            over.textScreen.SetActive(false);
            player.SendMessage("DecreaseHP", 5f);
            Engine.Run(2.5f);
            Assert.False(over.textScreen.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void P4_RepairStationHealsOnlyAtFifteenOrLessAndUntilRepLeftIsSpent()
        {
            Arena();
            // Box gives the station an 8 by 4 by 8 box on the Ignore Raycast layer, and repLeft
            // caps the total healing at 1.5.
            var station = Obj("RepairStation", null, 0, 1, 0);
            station.layer = IgnoreRaycast;
            Box(station, 8, 4, 8, true);
            var repair = Add<repairStationScript>(station, r => r.repLeft = 1.5f);
            // At 16 HP, above the threshold of 15, a second in range heals nothing.
            player.playerHP = 16;
            Engine.Run(1f);
            Assert.Equal(16f, player.playerHP);

            // At 10 HP, healing runs at about 1 HP per second, reaching about 11 after one second.
            // Only 0.5 of repLeft is left after that, so two more seconds stop near 11.5.
            player.playerHP = 10;
            Engine.Run(1f);
            Assert.InRange(player.playerHP, 10.9f, 11.01f);
            Engine.Run(2f);
            Assert.InRange(player.playerHP, 11.49f, 11.53f);
            Assert.True(repair.repLeft <= 0);
        }

        [Fact]
        public void P5_WavePayoutIsShownDoubledAndSavedForTheShop()
        {
            PlayerPrefs.SetInt("Purchased2xres", 1);
            PlayerPrefs.SetInt("britishResource", 7);
            ScoreTracker tracker = null;
            Scene("arena1", () =>
            {
                ArenaScene.Build();
                tracker = Add<ScoreTracker>(Obj("ScoreTracker"), s => { s.Objective = new GameObject[0]; s.loadingImg = Hidden("Loading"); });
            });
            // Six seconds lets the first wave place exactly one hostile. Zeroing its HP ends the
            // wave.
            Engine.Run(6f);
            var hostile = GameObject.FindGameObjectsWithTag("listHostile");
            Assert.Single(hostile);
            hostile[0].GetComponent<HostileHealth>().HosHP = 0;
            Engine.Run(5f);

            // Hostile1's prize 15 + 5 after the first wave; shown and saved doubled.
            Assert.Equal(20, GameObject.Find("PlayerTank").GetComponent<PlayerHealth>().bankResources);
            Assert.Equal("40", GameObject.Find("resCounter").GetComponent<Text>().text);

            // Adds a British resource total to the menu scene that buttonMainMenuYes loads, so the
            // saved balance can be read there.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Add<Text>(Obj("Resource"));
                Add<totalResource>(GameObject.Find("Resource"), t => t.British = true);
            };
            tracker.buttonMainMenuYes();
            Engine.Run(0.1f);
            // The 7 already saved plus the doubled 40 gives 47.
            Assert.Equal(47, PlayerPrefs.GetInt("britishResource"));
            Assert.Equal("Resource: 47", GameObject.Find("Resource").GetComponent<Text>().text);
        }

        [Fact]
        public void P6_CameraFollowsAtFixedAnglesAndPinchZoomsOutsideTheDeadZone()
        {
            Arena();
            var cam = Camera.main;
            Engine.Run(3f);
            Vector3 focus = GameObject.Find("camFocus").transform.position;
            // After 3 s the camera's horizontal position sits 6 units from camFocus along a
            // direction pitched 45 and turned 290 degrees, with the height between 2.9 and 3.5.
            Vector3 offset = Quaternion.Euler(45, 290, 0) * Vector3.forward * 6f;
            Assert.InRange(Vector3.Distance(new Vector3(focus.x - offset.x, 0, focus.z - offset.z),
                new Vector3(cam.transform.position.x, 0, cam.transform.position.z)), 0f, 0.01f);
            Assert.InRange(cam.transform.position.y, 2.9f, 3.5f);

            // A 500 px spread zooms the field of view to 25 and lowers camFocus to -1 locally. A
            // 100 px pinch at height 100 then leaves it at 25.
            Pinch(500f);
            Assert.Equal(25f, cam.fieldOfView);
            Assert.InRange(GameObject.Find("camFocus").transform.localPosition.y, -1.01f, -0.99f);
            Pinch(100f, y: 100f);
            Assert.Equal(25f, cam.fieldOfView);
            // While paused, a pinch is ignored. Unpaused, a -500 spread zooms back out to 50.
            GameObject.Find("gameMaster").GetComponent<pauseScript.pause>().paused = true;
            Pinch(-500f);
            Assert.Equal(25f, cam.fieldOfView);
            GameObject.Find("gameMaster").GetComponent<pauseScript.pause>().paused = false;
            Pinch(-500f);
            Assert.Equal(50f, cam.fieldOfView);

            // With a portrait screen size, one frame later distClamp is 1.
            Screen.width = 1080;
            Screen.height = 1920;
            Engine.Run(0.02f);
            Assert.Equal(1f, cam.GetComponent<CamFollow>().distClamp);
        }

        /// <summary>Two touches at height y moving apart by spread pixels this frame.</summary>
        static void Pinch(float spread, float y = 500f)
        {
            Input.touches = new[]
            {
                new Touch { position = new Vector2(400, y), deltaPosition = new Vector2(-spread / 2, 0) },
                new Touch { position = new Vector2(800, y), deltaPosition = new Vector2(spread / 2, 0) },
            };
            Engine.Run(0.02f);
            // Cleared after the frame so later frames see no touches.
            Input.touches = new Touch[0];
        }

        [Fact]
        public void P6_BillboardCornerControlsAndClouds()
        {
            Arena();
            var board = Obj("Board");
            Add<CameraFacingBillboard>(board, b => b.m_Camera = Camera.main);
            var ui = Add<UISprites>(Obj("UI"), u => { u.leftUI = Obj("L"); u.rightUI = Obj("R"); u.healthUI = Obj("H"); u.pauseUI = Obj("P"); });
            var clouds = Obj("Clouds");
            Add<cloudRoll>(clouds);
            Engine.Run(10f);
            // After 10 s the billboard faces along the camera rotation, each UI piece sits at its
            // corner of a 1920 by 1080 screen, and the clouds have rolled about 10 degrees.
            Assert.True(Quaternion.Angle(board.transform.rotation, Camera.main.transform.rotation) < 0.5f);
            Assert.Equal(new Vector3(1920, 0, 0), ui.rightUI.transform.position);
            Assert.Equal(new Vector3(1920, 1080, 0), ui.healthUI.transform.position);
            Assert.Equal(new Vector3(0, 1080, 0), ui.pauseUI.transform.position);
            Assert.Equal(new Vector3(0, 0, 0), ui.leftUI.transform.position);
            Assert.InRange(clouds.transform.eulerAngles.z, 9.9f, 10.1f);
        }

        [Fact]
        public void P7_ThrottleSliderMapsToMinusOneToOne()
        {
            var throttle = Add<InputAxisScrollbar>(Obj("Throttle"), t => t.axis = "Vertical");
            // Maps the 0 to 1 slider value to 2v - 1: 0.75 gives 0.5 and 0 gives -1.
            throttle.HandleInput(0.75f);
            Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Vertical"));
            throttle.HandleInput(0f);
            Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));
        }

        [Fact]
        public void P8_GateShowsExactlyOneState()
        {
            var gate = Add<barrierScript>(Obj("Gate"), b => { b.gateOpened = Obj("Open"); b.gateClosed = Obj("Closed"); });
            // false shows only the closed object, and true shows only the open one.
            gate.toggleGate(false);
            Assert.False(gate.gateOpened.activeSelf);
            Assert.True(gate.gateClosed.activeSelf);
            gate.toggleGate(true);
            Assert.True(gate.gateOpened.activeSelf);
            Assert.False(gate.gateClosed.activeSelf);
        }
    }
}
