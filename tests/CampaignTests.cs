/*
 * Builds a campaign level in code and checks the victory flow of ScoreTracker, the pause and
 * pop-up buttons, the minimap markers and the tutorial stages. Campaign builds the scene and
 * stores the tracker, minimap and player in fields that the asserts read. Kill zeroes objective
 * health, and each test then advances time with Engine.Run. The player's position is moved into
 * and out of the ScoreTracker trigger to test when victory may fire. The asserts read the scripts'
 * public fields along with Time.timeScale, PlayerPrefs and the active scene, all of which the
 * scripts change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using director;
using Example;
using HosHealth;
using pauseScript;
using trackerScript;
using tutorMasterScript;
using static Example.SceneKit;

namespace Tests
{
    public class CampaignTests : EngineTest
    {
        ScoreTracker tracker;
        miniMap map;
        GameObject player;

        /// <summary>
        /// A campaign level: the player at (4, 0, 10) inside the ScoreTracker's trigger, five hostile
        /// objectives, the minimap and two tutorial stages whose pop-up triggers hold the player.
        /// </summary>
        void Campaign(int level = 2, int campaign = 1, bool tutorial = false)
        {
            Scene("level1", () =>
            {
                ArenaScene.GameMaster();
                ArenaScene.LevelUi();
                player = ArenaScene.PlayerTank(4, 10);
                // The arena director is added with enabled false, so its Update never runs in a
                // campaign level.
                Add<directorArena>(Obj("arenaMaster"), d => d.enabled = false);
                var objectives = new GameObject[5];
                var prefab = ArenaScene.HostilePrefab(0);
                // Objectives stand at x = 40, 50, 60, 70 and 80 on z = 60, and are kinematic so
                // they stay there; C3's minimap numbers are worked from these places.
                for (int i = 0; i < 5; i++)
                {
                    objectives[i] = Object.Instantiate(prefab, new Vector3(40 + 10 * i, 0, 60), Quaternion.identity);
                    objectives[i].GetComponent<Rigidbody>().isKinematic = true;
                }
                var area = Obj("ScoreTracker", null, 4, 0, 10);
                // Kept on IgnoreRaycast so that ray casts whose mask leaves that layer out are not
                // stopped by this trigger around the player.
                area.layer = IgnoreRaycast;
                // A 10 by 10 trigger centred on (4, 0, 10) spans x from -1 to 9 and z from 5 to
                // 15, so the player is inside at (4, 0, 10) and outside at (30, 0, 10).
                Box(area, 10, 4, 10, true);
                var fade = Hidden("VictoryFade");
                // The fade starts fully transparent, so the later alpha check above 0.75 measures
                // how far it has faded in.
                Add<Image>(fade, i => i.color = new Color(0, 0, 0, 0));
                tracker = Add<ScoreTracker>(area, s =>
                {
                    s.levelNumber = level;
                    s.campaignNumber = campaign;
                    s.Objective = objectives;
                    // One health slot and one done flag per objective; both arrays must match the
                    // five objectives.
                    s.objHP = new float[5];
                    s.objDone = new bool[5];
                    s.victoryScreenFade = fade;
                    s.victoryScreenImg = Hidden("VictoryImg");
                    s.victoryRestart = Hidden("VictoryRestart");
                    s.loadingImg = Hidden("Loading");
                    s.restartButton = Hidden("Restart");
                    s.menuButton = Hidden("Menu");
                    s.helpMenu = Hidden("Help");
                    s.optionsMenu = Hidden("Options");
                });

                var mapBg = Obj("MapBG");
                Obj("PlayerMarker", mapBg);
                Obj("TurretMarker", mapBg);
                // Each objective gets an objMark and an objDone marker, and the digit in the name
                // is its index.
                for (int i = 0; i < 5; i++) { Obj("objMark" + i, mapBg); Obj("objDone" + i, mapBg); }
                map = Add<miniMap>(Obj("MiniMap"));

                Add<tutorMaster>(Obj("TutorMaster"));
                var canvas = Obj("TutorCanvas");
                var markers = Obj("TutorMarkers");
                // Three markers are made, but the break after Marker103 means only stages 101 and
                // 102 get pop-up triggers.
                for (int stage = 101; stage <= 103; stage++)
                {
                    // Markers sit at x = stage - 100 on z = 5, so Marker101 is at (1, 0, 5) and
                    // Marker102 at (2, 0, 5), which C4 relies on.
                    Obj("Marker" + stage, markers, stage - 100, 0, 5);
                    if (stage == 103) break;
                    // Both pop-up triggers sit on the player's spot, so the player is inside each
                    // of them from the start.
                    var popUp = Obj("PopUp" + stage, null, 4, 0, 10);
                    popUp.layer = IgnoreRaycast;
                    Box(popUp, 8, 4, 8, true);
                    // The for variable is shared across iterations, so the copy gives each lambda
                    // its own stage even if it runs after the loop has moved on.
                    int s = stage;
                    Add<tutorPopUp>(popUp, p => { p.tutorInt = s; p.thisHint = Hidden("Hint" + s, canvas); });
                }
            });
            // Without tutorial mode the stage is forced to 0 after the build, so the pop-ups
            // around the player stay silent.
            if (!tutorial) GameObject.Find("TutorMaster").GetComponent<tutorMaster>().tutorialStage = 0;
        }

        /// <summary>
        /// Looked up on every use, so it still finds the pause script after a scene reload.
        /// </summary>
        static pause Master => GameObject.Find("gameMaster").GetComponent<pause>();

        void Kill(params int[] objectives)
        {
            // Only sets HosHP; the tracker sees the change on the next Engine.Run.
            foreach (int i in objectives) tracker.Objective[i].GetComponent<HostileHealth>().HosHP = 0;
        }

        [Fact]
        public void C1_VictoryOnceAllObjectivesAreDoneWithThePlayerInside()
        {
            // Progress starts at 1, and finishing level 2 is expected to raise it to 3.
            PlayerPrefs.SetInt("levelProgress", 1);
            Campaign();
            // Four of the five are killed, so victory has to wait.
            Kill(0, 1, 2, 3);
            Engine.Run(0.5f);
            Assert.True(tracker.objDone[3]);
            Assert.False(tracker.objDone[4]);
            Assert.False(tracker.victoryScreenFade.activeSelf);

            // The player leaves the trigger before the last kill.
            player.transform.position = new Vector3(30, 0, 10);
            Kill(4);
            Engine.Run(0.5f);
            Assert.True(tracker.allObjectivesComplete());
            // Every objective is done but there is no fade, because the player is outside.
            Assert.False(tracker.victoryScreenFade.activeSelf);
            // Objective 0 gets health back, yet objDone[0] stays true: a done mark is not undone.
            tracker.Objective[0].GetComponent<HostileHealth>().HosHP = 5;
            player.transform.position = new Vector3(4, 0, 10);
            Engine.Run(0.1f);
            Assert.True(tracker.objDone[0]);
            Assert.True(tracker.victoryScreenFade.activeSelf);
            Assert.False(Master.pauseEnable);
            Assert.Equal(3, PlayerPrefs.GetInt("levelProgress"));
            Engine.Run(0.6f);
            Assert.True(tracker.victoryScreenImg.activeSelf);
            // After 0.6 s the victory image is shown, the fade is mostly opaque and time is
            // frozen.
            Assert.True(tracker.victoryScreenFade.GetComponent<Image>().color.a > 0.75f);
            Assert.Equal(0f, Time.timeScale);

            // For campaign 1 the victory button restores time, picks menu 4 and loads menu_main.
            tracker.buttonVictory();
            Engine.Run(0.02f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(4, Master.curMenuNo);
            Assert.Equal("menu_main", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void C1_AWreckRemovedBeforeTheLastKillStaysDone()
        {
            Campaign();
            // Held still: a stuck tank would look for the arena's zones, and a campaign level has none.
            foreach (var tank in tracker.Objective) tank.GetComponent<HosMove.HostileMove>().enabled = false;
            player.transform.position = new Vector3(30, 0, 10);
            Kill(0);
            // 76 s with the player at (30, 0, 10), about 51 units from the wreck at (40, 0, 60),
            // is expected to remove the wreck.
            Engine.Run(76f);
            // Compared with == rather than Assert.Null, so a destroyed object counts as gone, as
            // with Unity's Object equality.
            Assert.True(tracker.Objective[0] == null);
            Kill(1, 2, 3, 4);
            player.transform.position = new Vector3(4, 0, 10);
            Engine.Run(1f);
            // The removed objective still counts as done, and victory comes without logged errors.
            Assert.True(tracker.objDone[0]);
            Assert.True(tracker.victoryScreenImg.activeSelf);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void C1_LevelProgressOnlyMovesForwardAndCampaignZeroOpensMenuThree()
        {
            // Progress 5 is past the 3 that level 2 would give, so it must stay 5.
            PlayerPrefs.SetInt("levelProgress", 5);
            Campaign(2, 0);
            Kill(0, 1, 2, 3, 4);
            Engine.Run(1f);
            Assert.True(tracker.victoryScreenImg.activeSelf);
            Assert.Equal(5, PlayerPrefs.GetInt("levelProgress"));
            tracker.buttonVictory();
            // Campaign 0 opens menu 3, where campaign 1 opened menu 4.
            Assert.Equal(3, Master.curMenuNo);
        }

        [Fact]
        public void C2_PauseMenuFreezesTimeOpensPopupsAndRestarts()
        {
            Campaign();
            // Pausing freezes time and also clears pauseEnable.
            tracker.pausing();
            Assert.True(Master.paused);
            Assert.False(Master.pauseEnable);
            Assert.Equal(0f, Time.timeScale);
            tracker.buttonResume();
            Assert.False(Master.paused);
            Assert.Equal(1f, Time.timeScale);

            // Every open button shows its panel, and the matching close or No button hides it
            // again.
            tracker.buttonHelp();
            tracker.buttonOptions();
            tracker.buttonRestart();
            tracker.buttonMainMenu();
            tracker.buttonVictoryRestart();
            Assert.True(tracker.helpMenu.activeSelf && tracker.optionsMenu.activeSelf && tracker.restartButton.activeSelf
                && tracker.menuButton.activeSelf && tracker.victoryRestart.activeSelf);
            tracker.buttonCloseHelp();
            tracker.buttonCloseOptions();
            tracker.buttonRestartNo();
            tracker.buttonMainMenuNo();
            tracker.buttonVictoryRestartNo();
            Assert.False(tracker.helpMenu.activeSelf || tracker.optionsMenu.activeSelf || tracker.restartButton.activeSelf
                || tracker.menuButton.activeSelf || tracker.victoryRestart.activeSelf);

            string reloaded = null;
            // Subscribed after the scene is built, so only the restart's load sets reloaded.
            SceneManager.sceneLoaded += (scene, mode) => reloaded = scene.name;
            tracker.pausing();
            tracker.buttonRestartYes();
            // The loading image shows at once; the load itself happens on the next Run.
            Assert.True(tracker.loadingImg.activeSelf);
            Engine.Run(0.02f);
            Assert.Equal("level1", reloaded);
            Assert.False(Master.paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("ScoreTracker"));
        }

        [Fact]
        public void C3_MiniMapPlacesMarkersSwapsDoneOnesAndFreezesTime()
        {
            Campaign();
            Assert.False(map.map.activeSelf);
            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            Kill(2);
            Engine.Run(0.1f);
            // Markers map a world point to (2.25 * z, -2.25 * x): the player at x 4, z 10 gives
            // (22.5, -9), objective 1 at x 50, z 60 gives (135, -112.5), and objective 2 at x 60
            // gives (135, -135).
            Assert.Equal(new Vector3(22.5f, -9f, 0), map.playerMarker.transform.localPosition);
            // A rotation.z near -0.707 is sin(-45°), a 90° turn about the marker's z axis for the
            // player's 90° yaw.
            Assert.InRange(map.playerMarker.transform.rotation.z, -0.71f, -0.70f);
            Assert.Equal(new Vector3(135f, -112.5f, 0), map.objMarker[1].transform.localPosition);
            // The dead objective swaps its normal marker for the done one, placed at the same
            // mapped point.
            Assert.False(map.objMarker[2].activeSelf);
            Assert.True(map.objDoneMarker[2].activeSelf);
            Assert.Equal(new Vector3(135f, -135f, 0), map.objDoneMarker[2].transform.localPosition);
            Assert.False(map.objDoneMarker[1].activeSelf);

            // The map button toggles the full map and freezes time while it is open.
            map.miniMapButton();
            Assert.True(map.map.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            map.miniMapButton();
            Assert.False(map.map.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void C4_TutorialHintsShowAtTheirStageAndTutorOkayMovesTheMarkerOn()
        {
            // In tutorial mode the player stands in PopUp101's trigger, so stage 101 starts and
            // Hint101 is shown.
            Campaign(tutorial: true);
            var tutor = GameObject.Find("TutorMaster").GetComponent<tutorMaster>();
            var highlight = Add<Image>(Obj("Highlight"));
            // The highlight belongs to stage 102, so it is expected to be off at 101.
            Add<controlHighlight>(highlight.gameObject, h => h.highlightInt = 102);
            var target = Obj("FireButtonTarget", null, 7, 8, 0);
            var mask = Hidden("Mask");
            Add<controlMaskTrack>(mask, m => { m.targetString = "FireButtonTarget"; m.disableInt = 102; });
            // The mask is switched on after its setup, then is expected to sit on its target until
            // stage 102 hides it.
            mask.SetActive(true);
            Engine.Run(0.1f);
            Assert.Equal(101, tutor.tutorialStage);
            var hint = GameObject.Find("TutorCanvas/Hint101");
            Assert.NotNull(hint);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Master.pauseEnable);
            Assert.False(highlight.enabled);
            Assert.Equal(target.transform.position, mask.transform.position);

            Vector3 old = GameObject.Find("TutorMarkers/Marker101").transform.position;
            tutor.tutorOkay();
            Engine.Run(0.02f);
            Assert.False(hint.activeSelf);
            Assert.Equal(102, tutor.tutorialStage);
            // On Okay, Marker101 drops to y -5 and Marker102 moves from (2, 0, 5) to Marker101's
            // old spot (1, 0, 5).
            Assert.Equal(-5f, GameObject.Find("TutorMarkers/Marker101").transform.position.y);
            Assert.Equal(new Vector3(old.x, 0, old.z), GameObject.Find("TutorMarkers/Marker102").transform.position);
            Assert.True(highlight.enabled);
            Assert.False(mask.activeSelf);

            // The player is still inside PopUp102's trigger, so Hint102 opens and time freezes
            // again.
            Engine.Run(0.1f);
            Assert.False(hint.activeSelf);
            Assert.True(GameObject.Find("TutorCanvas/Hint102").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // Stopping the tutorial resets the stage to 0 and gives time and the pause button
            // back.
            tutor.tutorStop();
            Assert.Equal(0, tutor.tutorialStage);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Master.pauseEnable);
            Engine.Run(0.1f);
            Assert.Null(GameObject.Find("TutorCanvas/Hint102"));
        }

        [Fact]
        public void C4_TipFollowsAndFadesAndTimedPopUpLifts()
        {
            GameObject target = null, tip = null;
            Image image = null;
            Engine.Load("level1", () =>
            {
                target = Obj("Target", null, 3, 4, 0);
                tip = Obj("Tip");
                image = Add<Image>(tip);
                Add<controlHighlightTip>(tip, t => t.targetString = "Target");
            });
            // Made after the load at y -50 with a 1 s delay; startDelay starts the count.
            var popUp = Add<timedPopUp>(Obj("Later", null, 0, -50, 0), p => p.delay = 1f);
            popUp.startDelay();
            Engine.Run(0.9f);
            // At 0.9 s the tip sits on its target at full alpha, and the pop-up has not risen yet.
            Assert.Equal(target.transform.position, tip.transform.position);
            Assert.Equal(-50f, popUp.transform.position.y);
            Assert.Equal(1f, image.color.a);
            Engine.Run(0.2f);
            // By 1.1 s the delay has passed and the pop-up is at y 0.
            Assert.Equal(0f, popUp.transform.position.y);
            Engine.Run(1.2f);
            // Alpha falls from 1 at 0.9 s, to between 0.05 and 0.95 at 2.3 s, to below 0.4 at 4.3
            // s.
            Assert.InRange(image.color.a, 0.05f, 0.95f);
            Engine.Run(2f);
            Assert.True(image.color.a < 0.4f);
        }
    }
}
