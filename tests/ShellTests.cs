/*
 * Checks shell behaviour in the arena scene: damage, knockback, retargeting, ricochet debris,
 * layer filtering, lifetime removal, and the flare and tracer effects. Each test builds the scene
 * through the shared helpers and spawns shells from prefabs made by ArenaScene.ShellPrefab. The
 * engine then advances in 0.02-second frames, and the tests assert on health, rigidbody velocity
 * and which objects still exist by name. ArenaWithHostile fills the hostile field that the HP and
 * Push properties read, so those properties work only after it has run.
 */
using UnityEngine;
using Xunit;
using Example;
using HosHealth;
using navParasite;
using PlyrHealth;
using SpawnScript;
using static Example.SceneKit;

namespace Tests
{
    public class ShellTests : EngineTest
    {
        GameObject hostile;

        /// <summary>The arena with the player moved out of sight and one hostile (armour 50) at z = 20.</summary>
        void ArenaWithHostile()
        {
            Scene("arena1", ArenaScene.Build);
            GameObject.Find("PlayerTank").transform.position = new Vector3(-40, 0, 0);
            var prefab = GameObject.Find("Spawner").GetComponent<spawnerScript>().hostileTank[1];
            hostile = Object.Instantiate(prefab, new Vector3(0, 0, 20), Quaternion.identity);
            // One frame lets the new hostile's components start before a test fires at it.
            Engine.Run(0.02f);
        }

        /// <summary>Fires a shell and runs frames until it is gone; returns how many it took.</summary>
        static int Fire(GameObject shellPrefab, Vector3 from, Vector3 direction, float seconds = 1f)
        {
            var shell = Object.Instantiate(shellPrefab, from, Quaternion.LookRotation(direction, Vector3.up));
            int frames = 0;
            // The loop stops when the shell destroys itself or after seconds / 0.02 frames, which
            // is 50 for the default one second; a shell gone after the first frame gives 1.
            for (; shell != null && frames < seconds / 0.02f; frames++) Engine.Run(0.02f);
            return frames;
        }

        float HP => hostile.GetComponent<HostileHealth>().HosHP;
        Vector3 Push => hostile.GetComponent<Rigidbody>().velocity;

        [Fact]
        public void P2_PenetratingShellDamagesAndPushesAndABounceThrowsDebris()
        {
            ArenaWithHostile();
            var pen = ArenaScene.ShellPrefab("Pen", ArenaScene.HostileMask, 80, 4, 4);
            Fire(pen, new Vector3(0, 1, 14), Vector3.forward);
            Assert.Equal(8f, HP);
            float penPush = Push.z;
            Assert.True(penPush > 0.02f);
            // The hit makes the hostile aim at the player's moved position.
            Assert.Equal(new Vector3(-40, 0, 0), hostile.GetComponent<navmeshParasite>().navTarget);
            Assert.Null(GameObject.Find("Pen(Clone)"));

            // A second passes so the first hit's push and effects settle before the ricochet shot
            // is compared with penPush.
            Engine.Run(1f);
            var dink = ArenaScene.ShellPrefab("Dink", ArenaScene.HostileMask, 30, 4, 4);
            Fire(dink, new Vector3(0, 1, 14), Vector3.forward);
            Assert.Equal(8f, HP);
            // A ricochet still pushes, but by less than half of the penetrating push.
            Assert.InRange(Push.z, 0.005f, penPush * 0.5f);
            Assert.NotNull(GameObject.Find("Ricochet(Clone)"));
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void P2_ShellMissesOtherLayersAndArmourlessHitsAndIsRemovedAfterItsLifetime()
        {
            ArenaWithHostile();
            var obstacle = Obj("Rock", null, 0, 1, 10);
            // The rock shares the hostile layer but has no health, so the shell fired just in
            // front of it is gone after one frame and the hostile stays at 12.
            obstacle.layer = HostileLayer;
            Box(obstacle, 2, 2, 2);
            var pen = ArenaScene.ShellPrefab("Pen", ArenaScene.HostileMask, 80, 4, 4);
            Assert.Equal(1, Fire(pen, new Vector3(0, 1, 8.5f), Vector3.forward));
            Assert.Equal(12f, HP);

            var ours = ArenaScene.ShellPrefab("Ours", ArenaScene.PlayerMask, 80, 4, 4);
            int frames = Fire(ours, new Vector3(0, 1, 14), Vector3.forward, 3f);
            Assert.Equal(12f, HP);
            // With a three-second cap of 150 frames, a shell that hits nothing is removed after
            // about 100 frames, roughly two seconds.
            Assert.InRange(frames, 99, 102);
        }

        [Fact]
        public void P2_EnemyShellLowersThePlayersHp()
        {
            Scene("arena1", ArenaScene.Build);
            var shell = ArenaScene.ShellPrefab("HostileShell", ArenaScene.PlayerMask, 80, 5, 5);
            Fire(shell, new Vector3(0, 1, 10), Vector3.back);
            Assert.Equal(95f, GameObject.Find("PlayerTank").GetComponent<PlayerHealth>().playerHP);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void P2_RicochetSpinsAndFlareAndTracerGo()
        {
            ArenaWithHostile();
            // The prefab built with all-zero arguments is used only to reach its ricochet debris
            // prefab.
            var debris = ArenaScene.ShellPrefab("Pen", 0, 0, 0, 0).GetComponent<shellScript>().ricochetDebris;
            var piece = Object.Instantiate(debris, Vector3.zero, Quaternion.identity);
            var flare = Object.Instantiate(ArenaScene.FlarePrefab(), Vector3.zero, Quaternion.identity);
            var tracer = Obj("Tracer", null, 0, 1, 0);
            Add<tracerPathScript>(tracer, t => t.tracerMask = ArenaScene.HostileMask);

            // After 0.06 s the debris spins, the tracer has moved forward and the flare has begun
            // to fade; the later runs check that the tracer goes first, then the flare, and the
            // debris only after five more seconds.
            Engine.Run(0.06f);
            Assert.NotEqual(Vector3.zero, piece.GetComponent<Rigidbody>().angularVelocity);
            Assert.InRange(tracer.transform.position.z, 4f, 17f);
            Assert.True(flare.GetComponent<Renderer>().material.color.a < 1f);
            Engine.Run(0.1f);
            Assert.Null(GameObject.Find("Tracer"));
            Engine.Run(0.1f);
            Assert.Null(GameObject.Find("MuzzleFlare(Clone)"));
            Assert.NotNull(GameObject.Find("Ricochet(Clone)"));
            Engine.Run(5f);
            Assert.Null(GameObject.Find("Ricochet(Clone)"));
        }
    }
}
