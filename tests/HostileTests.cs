/*
 * Plays hostile tanks in arena scenes built in code and checks their behaviour: the commander
 * spotting and turning, turret fire and reload, driving by navmesh targets, death and cook-off,
 * wave spawning, capture zones and the director's score. Arena builds a scene and stops the
 * director's coroutines, and Spawn adds tanks from the spawner's prefab list at a chosen spot and
 * yaw. The tests then advance time with Engine.Run and read public fields on the hostile scripts,
 * the zones and the director. Many setups make tanks kinematic, so their rigidbody step leaves
 * them in place while their turret or zone logic runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using CapArea;
using director;
using Example;
using HosCom;
using HosHealth;
using HosMove;
using HosTur;
using navParasite;
using PlyrHealth;
using SpawnScript;
using static Example.SceneKit;

namespace Tests
{
    public class HostileTests : EngineTest
    {
        /// <summary>The arena with the first wave held back, so only the test's hostiles are there.</summary>
        void Arena(string scene = "arena1")
        {
            Scene(scene, ArenaScene.Build);
            // Tests that need waves, such as H5's arena2 test, call Scene directly and skip this
            // step.
            GameObject.Find("arenaMaster").GetComponent<directorArena>().StopAllCoroutines();
        }

        /// <summary>
        /// A tank of kind k shows up as "Hostilek(Clone)", which later tests look up by name.
        /// </summary>
        static GameObject Spawn(int kind, float x, float z, float yaw = 0) =>
            Object.Instantiate(GameObject.Find("Spawner").GetComponent<spawnerScript>().hostileTank[kind],
                new Vector3(x, 0, z), Quaternion.Euler(0, yaw, 0));

        static PlayerHealth Player => GameObject.Find("PlayerTank").GetComponent<PlayerHealth>();
        static directorArena Director => GameObject.Find("arenaMaster").GetComponent<directorArena>();
        static capArea Zone(string name) => GameObject.Find(name).GetComponent<capArea>();

        [Fact]
        public void H1_CommanderSpotsTurnsTowardThePlayerAndForgetsAfterSpotTime()
        {
            Arena();
            // Spawned at (0, 0, 20); the casemate check below takes the player to be at the
            // origin.
            var tank = Spawn(0, 0, 20);
            var commander = tank.GetComponentInChildren<HostileCommander>();
            Engine.Run(0.1f);
            Assert.True(commander.playerSpot);
            Assert.Equal(0f, commander.detState);
            // After 1 s the commander is expected about 60° round, on either side, and turning
            // with its traverse sound on.
            Engine.Run(0.9f);
            Assert.True(commander.traverseAudio);
            float yaw = commander.transform.eulerAngles.y;
            Assert.True(yaw > 40 && yaw < 80 || yaw > 280 && yaw < 320, "turned about 60 deg: " + yaw);

            // Spotted at the start, so the spot holds until spotTime (5 s) is spent.
            GameObject.Find("PlayerTank").transform.position = new Vector3(0, 0, -200);
            Engine.Run(3.8f);
            Assert.True(Vector3.Angle(commander.transform.forward, Vector3.back) < 10);
            Assert.False(commander.traverseAudio);
            // Spotted at about 0.1 s, 0.1 + 0.9 + 3.8 = 4.8 s is still under the 5 s spotTime, and
            // 0.4 s more passes it.
            Assert.True(commander.playerSpot);
            Engine.Run(0.4f);
            Assert.False(commander.playerSpot);
            Assert.Equal(1f, commander.detState);
        }

        [Fact]
        public void H1_NearestPrioPointThatIsReallyHitWinsAndCasematesKeepToMaxTrav()
        {
            Arena();
            var commander = Spawn(0, 0, 40).GetComponentInChildren<HostileCommander>();
            Engine.Run(0.02f);
            Vector3 from = commander.cupola.transform.position;
            // With a clear line, the nearest point hit is on the player's centre line, at x about
            // 0.
            RaycastHit hit = commander.GetShortestRayCastHit(from);
            Assert.Equal("PlayerTank", hit.collider.tag);
            Assert.InRange(hit.point.x, -0.01f, 0.01f);

            var wall = Obj("Wall", null, 0, 1, 20);
            // On PlayerLayer, so the commander's rays can hit the wall.
            wall.layer = PlayerLayer;
            Box(wall, 1, 6, 1);
            hit = commander.GetShortestRayCastHit(from);
            Assert.Equal("PlayerTank", hit.collider.tag);
            // A 1-wide wall blocks the centre, so a point off to the side (|x| > 0.3) wins because
            // its ray really reaches the player.
            Assert.True(Mathf.Abs(hit.point.x) > 0.3f);
            // Widened 20 times, the wall blocks every point and its own collider is returned.
            wall.transform.localScale = new Vector3(20, 1, 1);
            Assert.Same(wall.GetComponent<BoxCollider>(), commander.GetShortestRayCastHit(from).collider);

            Object.Destroy(wall);
            var casemate = Spawn(0, 10, 20).GetComponentInChildren<HostileCommander>();
            casemate.hostileHealth.hostile.isKinematic = true;
            casemate.caseMate = true;
            casemate.maxTrav = 30;
            Engine.Run(3f);
            Assert.True(casemate.playerSpot);
            // Seen from (10, 0, 20), the player at the origin is about 207° off a hull facing 0°,
            // beyond maxTrav 30, so the casemate stays with the hull.
            Assert.True(Quaternion.Angle(casemate.transform.rotation, casemate.hostileHealth.transform.rotation) < 1f);
            // With the hull at 200° the player is about 6.6° off, inside maxTrav, so the commander
            // turns to face it.
            casemate.hostileHealth.transform.rotation = Quaternion.Euler(0, 200, 0);
            Engine.Run(3f);
            Assert.True(Vector3.Angle(casemate.transform.forward, new Vector3(-10, 0, -20)) < 10f);
        }

        [Fact]
        public void H2_TurretFiresInRangeOnReloadAndStopsWhenDead()
        {
            Arena();
            var tank = Spawn(0, 0, 20, 180);
            var turret = tank.GetComponentInChildren<HostileTurret>();
            // Kinematic so the tank stays put; the recoil still shows in velocity.
            tank.GetComponent<Rigidbody>().isKinematic = true;
            Engine.Run(0.1f);
            Assert.Equal(1, turret.cannon.playCount);
            Assert.NotNull(GameObject.Find("HostileShell(Clone)"));
            Assert.NotNull(GameObject.Find("MuzzleFlare(Clone)"));
            // The recoil impulse of 750 moves the 1000 kg hull back at 0.75 units/s, no more.
            Assert.InRange(tank.GetComponent<Rigidbody>().velocity.z, 0.2f, 0.75f);
            Assert.Equal("PlayerTank", turret.aimHit.tag);
            // One shot, then ROF 1 s and reload 4 s before each next one; every round hits.
            float hp = 100;
            for (int shot = 1; shot <= 3; shot++)
            {
                // The first check comes 0.6 s in, after the first shot lands; each later one 5 s
                // on (1 s ROF plus 4 s reload) expects exactly one more shot.
                Engine.Run(shot == 1 ? 0.5f : 5f);
                Assert.Equal(shot, turret.cannon.playCount);
                Assert.True(Player.playerHP < hp, "round " + shot + " hit");
                hp = Player.playerHP;
            }

            tank.GetComponent<HostileHealth>().HosHP = 0;
            Engine.Run(10f);
            // Once dead, the gun range drops to 0 and no shot follows in 10 s.
            Assert.Equal(0f, turret.maxGunRange);
            Assert.Equal(3, turret.cannon.playCount);

            // At 35 units away the tank is out of range and fires nothing in 3 s.
            var far = Spawn(0, 0, 35, 180).GetComponentInChildren<HostileTurret>();
            Engine.Run(3f);
            Assert.Equal(0, far.cannon.playCount);

            // Point-blank, the muzzle sits inside the player's hull, so no aim ray hits anything.
            var close = Spawn(0, 0, 3, 180).GetComponentInChildren<HostileTurret>();
            Engine.Run(1.5f);
            Assert.Empty(Engine.errors);
            // The test expects no logged errors and aimHit still holding a reference.
            Assert.NotNull(close.aimHit);
        }

        [Fact]
        public void H3_TankTurnsDrivesToItsTargetAndStops()
        {
            Arena();
            var tank = Spawn(0, 40, -40, 180);
            var move = tank.GetComponent<HostileMove>();
            var nav = tank.GetComponent<navmeshParasite>();
            Engine.Run(0.1f);
            // The target is set after the first run, so it is in place once the navigation script
            // has started.
            nav.navTarget = new Vector3(60, 0, -20);
            Engine.Run(0.1f);
            Assert.True(nav.driving);
            Assert.True(move.turnLeft != move.turnRight);
            // Wheels 0 and 7 get opposite motor torque while the tank turns toward the target.
            Assert.Equal(-move.wheelColliders[0].motorTorque, move.wheelColliders[7].motorTorque);
            Assert.Equal(60f, move.exhaust.emission.rate.constantMax);
            Engine.Run(20f);
            // After 20 s the tank is within 3 units of its target, braked at 200, with the exhaust
            // back down from 60 to 10.
            Assert.True(Vector3.Distance(tank.transform.position, nav.navTarget) < 3f);
            Assert.False(nav.driving);
            Assert.Equal(200f, move.wheelColliders[0].brakeTorque);
            Assert.Equal(10f, move.exhaust.emission.rate.constantMax);
            // Track bone 3 follows wheel collider 3's position.
            Assert.Equal(move.wheelColliders[3].transform.position, move.trackBones[3].position);
        }

        [Fact]
        public void H3_StuckTankMovesOnAndADeadOneFadesAndSwitchesOff()
        {
            Arena();
            var tank = Spawn(0, 40, -40);
            var move = tank.GetComponent<HostileMove>();
            // Kinematic, so it can never reach (40, 0, -10) and counts as stuck.
            tank.GetComponent<Rigidbody>().isKinematic = true;
            Engine.Run(0.1f);
            tank.GetComponent<navmeshParasite>().navTarget = new Vector3(40, 0, -10);
            Engine.Run(9.5f);
            Assert.False(move.idle);
            // Between 9.6 and 10.6 s it gives up and takes a new target within 5 units on x and z
            // of one of the three zones.
            Engine.Run(1f);
            Vector3 target = tank.GetComponent<navmeshParasite>().navTarget;
            Assert.Contains(new[] { "objA", "objB", "objC" }, n =>
                Mathf.Abs(target.x - GameObject.Find(n).transform.position.x) <= 5 && Mathf.Abs(target.z - GameObject.Find(n).transform.position.z) <= 5);

            // On death the motors stop and the engine sound fades; about 3 s on, the move script
            // and the gravel sound are off.
            tank.GetComponent<HostileHealth>().HosHP = 0;
            Engine.Run(1f);
            Assert.True(move.ko);
            Assert.Equal(0f, move.wheelColliders[0].motorTorque);
            Assert.True(move.engineIdle.volume < 0.6f);
            Engine.Run(2.1f);
            Assert.False(move.enabled);
            Assert.False(move.gravel.enabled);
        }

        [Fact]
        public void H4_CookOffRunsOnceAndTheWreckGoesWhenThePlayerIsFar()
        {
            Arena();
            var tank = Spawn(2, 0, 30);
            var health = tank.GetComponent<HostileHealth>();
            Engine.Run(0.1f);
            tank.GetComponent<navmeshParasite>().navTarget = new Vector3(9, 0, 9);
            // While alive, makeAware replaces the nav target with the origin.
            health.makeAware();
            Assert.Equal(Vector3.zero, tank.GetComponent<navmeshParasite>().navTarget);

            // 30 damage is enough to kill this kind: the director gets 20 resource and the tag
            // becomes "Hostile".
            health.SendMessage("DecreaseHP", 30f);
            Engine.Run(0.1f);
            Assert.Equal(20, Director.tempResource);
            Assert.Equal("Hostile", tank.tag);
            Assert.False(tank.GetComponent<navmeshParasite>().enabled);
            Assert.False(tank.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
            Assert.True(tank.GetComponent<UnityEngine.AI.NavMeshObstacle>().carving);
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Assert.NotNull(GameObject.Find("Scorch(Clone)"));
            Assert.Same(tank.transform, GameObject.Find("Fire(Clone)").transform.parent);
            // Once dead, makeAware leaves the nav target as it is.
            tank.GetComponent<navmeshParasite>().navTarget = new Vector3(9, 0, 9);
            health.makeAware();
            Assert.Equal(new Vector3(9, 0, 9), tank.GetComponent<navmeshParasite>().navTarget);

            Engine.Run(6f);
            // Six seconds on, the resource is still 20, so the reward was paid once; the wreck is
            // heavier and darkened and its exhaust is off.
            Assert.Equal(20, Director.tempResource);
            Assert.Equal(4f, health.hostile.drag);
            Assert.Equal(1200f, health.hostile.mass);
            Assert.False(tank.GetComponent<HostileMove>().exhaust.enableEmission);
            Assert.InRange(tank.GetComponent<Renderer>().material.color.g, 0.19f, 0.21f);

            // With the player on the wreck, 70 s pass and the wreck stays.
            GameObject.Find("PlayerTank").transform.position = tank.transform.position;
            Engine.Run(70f);
            Assert.NotNull(GameObject.Find("Hostile2(Clone)"));
            // Moved 30 units away, the player no longer holds it, and the wreck goes within 0.1 s.
            GameObject.Find("PlayerTank").transform.position = tank.transform.position + new Vector3(30, 0, 0);
            Engine.Run(0.1f);
            Assert.Null(GameObject.Find("Hostile2(Clone)"));
        }

        [Fact]
        public void H5_WavesSpawnAtTheFarthestFreeEntryAndEndOnTheTimer()
        {
            Scene("arena2", ArenaScene.Build);
            var spawner = GameObject.Find("Spawner").GetComponent<spawnerScript>();
            Assert.Equal(new[] { 2, 2 }, spawner.waveLists[0]);
            // The player at (-60, 0, 60) makes (0, 0, -70) the farthest free entry for the first
            // tank.
            GameObject.Find("PlayerTank").transform.position = new Vector3(-60, 0, 60);
            Engine.Run(5.5f);
            Assert.Equal("1", Director.waveDisplay.text);
            // The countdown takes its first second off as the wave starts.
            Assert.Equal("00:59", Director.timerDisplay.text);
            var tanks = GameObject.FindGameObjectsWithTag("listHostile");
            Assert.Single(tanks);
            // Kind 2 is spawned, as the first entry of { 2, 2 } asks.
            Assert.Equal("Hostile2(Clone)", tanks[0].name);
            Assert.True(Vector3.Distance(tanks[0].transform.position, new Vector3(0, 0, -70)) < 3f);
            Vector3 target = tanks[0].GetComponent<navmeshParasite>().navTarget;
            Assert.Contains(new[] { "objA", "objB", "objC" }, n => Vector3.Distance(target, GameObject.Find(n).transform.position) < 7.1f);
            Engine.Run(6f);
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("listHostile").Length);
            Assert.Equal(2, spawner.curWeight);
            // Six seconds after 00:59 the timer shows 59 - 6 = 53.
            Assert.Equal("00:53", Director.timerDisplay.text);

            // Setting waveTimer to 1 ends the wave early, so wave 2 starts within 5 s.
            Director.waveTimer = 1;
            Engine.Run(5f);
            Assert.Equal("2", Director.waveDisplay.text);
            Assert.Equal("01:09", Director.timerDisplay.text);
            Assert.False(PlayerPrefs.HasKey("arena2unlocked"));
            // Setting curWave to 11 is expected to write the arena2unlocked key as 1.
            Director.curWave = 11;
            Engine.Run(0.1f);
            Assert.Equal(1, PlayerPrefs.GetInt("arena2unlocked"));
        }

        [Fact]
        public void H5_WaveListsOfEachArenaAndSpawnWeightSkipping()
        {
            Arena("arena3");
            var spawner = GameObject.Find("Spawner").GetComponent<spawnerScript>();
            Assert.Equal(new[] { 0, 0, 3 }, spawner.waveLists[0]);
            Assert.Equal(new[] { 7, 7, 7, 7 }, spawner.waveLists[24]);
            // Changes the prefab in the spawner's list, before any tank of kind 0 is made.
            spawner.hostileTank[0].GetComponent<HostileHealth>().spawnWeight = 2;
            Engine.Run(1.1f);
            // The test starts wave 1 itself, because Arena stopped the director's coroutines.
            spawner.spawnHostile(1);
            Engine.Run(6f);
            // The first tank's weight of 2 skips the second entry of { 0, 0, 3 }.
            Assert.Equal(3, spawner.curWeight);
            var spawned = GameObject.FindGameObjectsWithTag("listHostile");
            // Only two tanks come: kind 0 for the first entry, then kind 3, with the second 0
            // skipped.
            Assert.Equal(new[] { "Hostile0(Clone)", "Hostile3(Clone)" }, System.Array.ConvertAll(spawned, g => g.name));
            Assert.Equal(3, Director.currentWeight);

            // A second Scene call in the same test builds arena1, whose first wave is { 1 }.
            Scene("arena1", ArenaScene.Build);
            Assert.Equal(new[] { 1 }, GameObject.Find("Spawner").GetComponent<spawnerScript>().waveLists[0]);
        }

        [Fact]
        public void H6_CaptureZoneCountsTanksClampsAndHandsOver()
        {
            Arena();
            var objA = Zone("objA");
            var marker = Add<Image>(Obj("MarkerA"));
            Add<mapMarkerCol>(marker.gameObject, m => m.zoneName = "A");
            // At (-25, 0, 32) the kinematic tank stands inside objA.
            var tank = Spawn(0, -25, 32);
            tank.GetComponent<Rigidbody>().isKinematic = true;
            Engine.Run(0.1f);
            Assert.Single(objA.hostCount);
            Assert.True(tank.GetComponent<HostileMove>().capping);
            Assert.True(objA.contested);
            Engine.Run(2f);
            // With one hostile and no ally, curVal ends between -19 and -17.9 after 2 s.
            Assert.InRange(objA.curVal, -19f, -17.9f);
            Assert.True(objA.progressBar.activeSelf);
            Assert.Equal(new Color32(102, 175, 218, 255), (Color32)objA.progressFill.GetComponent<Image>().color);

            GameObject.Find("PlayerTank").transform.position = new Vector3(-25, 0, 30);
            Engine.Run(1f);
            Assert.Single(objA.allyCount);
            // One tank from each side leaves no net influence, so infVal is 0.
            Assert.Equal(0f, objA.infVal);
            GameObject.Find("PlayerTank").transform.position = Vector3.zero;
            objA.curVal = 19.5f;
            Engine.Run(1f);
            // Pushed from 19.5, curVal is clamped at 20, and the zone turns hostile: red marker,
            // hostile sprite, bar hidden.
            Assert.Equal(20f, objA.curVal);
            Assert.False(objA.ownership);
            Assert.Equal("hostile", objA.GetComponent<SpriteRenderer>().sprite.name);
            Assert.False(objA.progressBar.activeSelf);
            Assert.False(objA.contested);
            Assert.Equal(new Color32(160, 50, 40, 255), (Color32)marker.color);

            // The "Hostile" tag, which H4 shows a dead tank getting, drops the tank from
            // hostCount.
            tank.tag = "Hostile";
            Engine.Run(0.1f);
            Assert.Empty(objA.hostCount);
            GameObject.Find("PlayerTank").transform.position = new Vector3(-25, 0, 30);
            Engine.Run(2f);
            Assert.True(objA.contested);
            // The player alone in the zone pulls curVal down from 20 and contests it.
            Assert.True(objA.curVal < 20f);
            Assert.Equal(new Color32(159, 59, 47, 255), (Color32)objA.progressFill.GetComponent<Image>().color);
        }

        [Fact]
        public void H7_HostileScoreGrowsWithHoldingsAndEndsInFiftyDamageOnce()
        {
            Arena();
            // All three zones start hostile at 20.
            foreach (var n in new[] { "objA", "objB", "objC" }) { Zone(n).curVal = 20; Zone(n).ownership = false; }
            Engine.Run(4.1f);
            Assert.Equal(3, Director.totalHoldings);
            // With three zones held the score is expected at 4 after 4.1 s, with upTwo showing.
            Assert.Equal(4f, Director.hostVictory);
            Assert.True(Director.upTwo.activeSelf);
            Assert.Equal(4f, GameObject.Find("hostileScore").GetComponent<Slider>().value);
            Assert.Equal(new Color32(160, 50, 40, 255), (Color32)Director.objDisplay[0].GetComponent<Image>().color);

            Zone("objC").curVal = -20;
            Engine.Run(2f);
            // With objC taken back it rises by only 1 in 2 s, to 5, and upOne shows.
            Assert.Equal(5f, Director.hostVictory);
            Assert.True(Director.upOne.activeSelf);
            Assert.Equal(new Color32(50, 90, 200, 255), (Color32)Director.objDisplay[2].GetComponent<Image>().color);

            // Pushing the score past its end costs the player 50 HP once; 4 s more changes
            // nothing.
            Director.hostVictory = 99;
            Engine.Run(4f);
            Assert.Equal(50f, Player.playerHP);
            Assert.True(Director.itsOver);
            Engine.Run(4f);
            Assert.Equal(50f, Player.playerHP);

            foreach (var n in new[] { "objA", "objB" }) Zone(n).curVal = -20;
            Director.hostVictory = 5f;
            Engine.Run(2f);
            // With no zones held it falls to 4, then rests at 0 with the arrow hidden, so it does
            // not go below zero.
            Assert.Equal(4f, Director.hostVictory);
            Assert.True(Director.downOne.activeSelf);
            Engine.Run(10f);
            Assert.Equal(0f, Director.hostVictory);
            Assert.False(Director.downOne.activeSelf);
        }
    }
}
