/*
 * Tests the menu-side scripts in scenes built by hand: the upgrade shop and resource total, the
 * main menu panels and level loading, lock objects, the sound toggle, the progress reset popups,
 * the camouflage picker and the bonus paints. Each test writes the PlayerPrefs keys it needs
 * before building the scene, because the checks show the components reading those keys as they
 * start. It then calls their public methods and asserts on the saved keys and on which UI objects
 * are active. LoadShop and LoadMenu build shared fixtures and store components in fields, so a
 * test calls one of them before it reads shop, total, menu or panels. Engine.Run advances frames
 * so that per-frame or deferred updates land before the next assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using BuyingScript;
using ResourceScript;
using pauseScript;
using trackerScript;
using Example;
using static Example.SceneKit;

namespace Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Set by LoadShop and replaced on each call. Null until LoadShop has run in the current
        /// test.
        /// </summary>
        upgradeBuying shop;
        totalResource total;

        /// <summary>The shop's menu: gameMaster, the British resource total and the upgrade panel.</summary>
        void LoadShop(int resources)
        {
            // Written before the scene is built so the starting balance is already there when the
            // shop and total start. The first shop test expects "Resource: 500" straight after
            // loading.
            PlayerPrefs.SetInt("britishResource", resources);
            Scene("menu_main", () =>
            {
                // Builds the gameMaster object before the menu components are added.
                ArenaScene.GameMaster();
                var res = Obj("Resource");
                // The total writes its display into this Text on the same object, and Shown reads
                // it back.
                Add<Text>(res);
                total = Add<totalResource>(res, t => t.British = true);
                shop = Add<upgradeBuying>(Obj("Shop"), s =>
                {
                    // Costs are indexed by current level. Level 0 costs 100 and level 1 costs 150,
                    // as the purchase test checks. The trailing 0 sits at level 5, where the label
                    // reads Max instead of a price.
                    s.engineCost = new[] { 100, 150, 200, 250, 300, 0 };
                    s.turretCost = new[] { 100, 150, 200, 250, 300, 0 };
                    s.loaderCost = new[] { 100, 150, 200, 250, 300, 0 };
                    // This is the same object that holds total. After a purchase the tests expect
                    // the shown balance to follow the new saved value.
                    s.resourceContainer = res;
                    s.engineCostNo = Label("engineCost"); s.turretCostNo = Label("turretCost"); s.loaderCostNo = Label("loaderCost");
                    s.engineLevelSlider = Bar("engineLevel"); s.turretLevelSlider = Bar("turretLevel"); s.loaderLevelSlider = Bar("loaderLevel");
                    s.engineSliderText = Label("engineText"); s.turretSliderText = Label("turretText"); s.loaderSliderText = Label("loaderText");
                    // confirm and max must be inactive after loading, because the tests assert
                    // that pickUpgrade is what turns them on.
                    s.confirmPurchase = Hidden("confirm"); s.confirmContainer = Label("confirmText");
                    s.maxMessage = Hidden("max"); s.maxContainer = Label("maxText");
                    s.britLevel3SkinPopup = Hidden("skin3"); s.britLevel5SkinPopup = Hidden("skin5");
                });
            });
        }

        /// <summary>
        /// Read fresh on each use, so it reflects any refresh that happened since the last read.
        /// </summary>
        string Shown => total.GetComponent<Text>().text;

        [Fact]
        public void M6_ShopBuysAnUpgrade()
        {
            LoadShop(500);
            Assert.Equal("Resource: 500", Shown);
            Assert.Equal("100", shop.engineCostNo.text);
            Assert.Equal("1", shop.engineSliderText.text);

            // pickUpgrade only stages the choice and shows the confirm popup with the level-0
            // price. Nothing is spent until pickUpgradeConfirm.
            shop.pickUpgrade("engine");
            Assert.True(shop.confirmPurchase.activeSelf);
            Assert.Equal("Purchase Engine upgrade for 100 Resources?", shop.confirmContainer.text);
            shop.pickUpgradeConfirm();
            // One frame lets the total refresh before its text is read.
            Engine.Run(0.02f);

            // Trace: 500 minus engineCost[0] 100 leaves 400. The level goes from 0 to 1, the next
            // price is engineCost[1] 150, the slider shows 1 and its text shows level plus one.
            Assert.Equal(1, PlayerPrefs.GetInt("britEngineLevel"));
            Assert.Equal(400, PlayerPrefs.GetInt("britishResource"));
            Assert.Equal("Resource: 400", Shown);
            Assert.Equal("150", shop.engineCostNo.text);
            Assert.Equal(1f, shop.engineLevelSlider.value);
            Assert.Equal("2", shop.engineSliderText.text);
            Assert.False(shop.confirmPurchase.activeSelf);
        }

        [Fact]
        public void M6_PickUpgradeRefusesWithTooFewResourcesAndAtTheTopLevel()
        {
            // Turret starts at level 5, the top, so its label reads Max and its text reads 6.
            PlayerPrefs.SetInt("britTurretLevel", 5);
            LoadShop(50);
            Assert.Equal("Max", shop.turretCostNo.text);
            Assert.Equal("6", shop.turretSliderText.text);

            // Loader at level 0 costs 100 but only 50 is held, so the max popup reports the
            // shortfall and the confirm popup stays closed.
            shop.pickUpgrade("loader");
            Assert.Equal("You do not have enough Resources", shop.maxContainer.text);
            Assert.True(shop.maxMessage.activeSelf);
            Assert.False(shop.confirmPurchase.activeSelf);
            // pickUpgradeCancel also closes the max popup, not only the confirm popup.
            shop.pickUpgradeCancel();
            Assert.False(shop.maxMessage.activeSelf);

            // At the top level the refusal names the upgrade in full, and the balance stays at 50.
            shop.pickUpgrade("turret");
            Assert.Equal("Turret Drive has been fully upgraded", shop.maxContainer.text);
            Assert.Equal(50, PlayerPrefs.GetInt("britishResource"));
        }

        [Fact]
        public void M6_SkinsUnlockWhenAllLevelsReachTwoAndFiveAndTheirPopupsShowOnce()
        {
            // Starting at 2, 2 and 1, raising engine to 3 still leaves loader at 1, so the level-3
            // skin stays locked. Raising loader to 2 puts all three at 2 or more and unlocks it.
            PlayerPrefs.SetInt("britEngineLevel", 2);
            PlayerPrefs.SetInt("britTurretLevel", 2);
            PlayerPrefs.SetInt("britLoaderLevel", 1);
            LoadShop(5000);
            shop.pickUpgrade("engine");
            shop.pickUpgradeConfirm();
            Assert.False(PlayerPrefs.HasKey("britLevel3Skin"));

            shop.pickUpgrade("loader");
            shop.pickUpgradeConfirm();
            Assert.Equal(1, PlayerPrefs.GetInt("britLevel3Skin"));
            Assert.True(shop.britLevel3SkinPopup.activeSelf);
            // The second loader purchase leaves the skin flag set but must not reopen its popup.
            shop.pickUpgradeCancel();
            shop.pickUpgrade("loader");
            shop.pickUpgradeConfirm();
            Assert.False(shop.britLevel3SkinPopup.activeSelf);

            // The levels are rewritten directly in PlayerPrefs. Buying loader from 4 to 5 then
            // puts all three at 5, unlocks the level-5 skin and turns the loader label to Max.
            PlayerPrefs.SetInt("britEngineLevel", 5);
            PlayerPrefs.SetInt("britTurretLevel", 5);
            PlayerPrefs.SetInt("britLoaderLevel", 4);
            // The test toggles enabled to make the shop pick up the levels rewritten above before
            // the next purchase.
            shop.enabled = false;
            shop.enabled = true;
            shop.pickUpgrade("loader");
            shop.pickUpgradeConfirm();
            Assert.Equal(1, PlayerPrefs.GetInt("britLevel5Skin"));
            Assert.True(shop.britLevel5SkinPopup.activeSelf);
            Assert.Equal("Max", shop.loaderCostNo.text);
        }

        [Fact]
        public void M6_TotalResourceReloadsOnEnable()
        {
            LoadShop(70);
            // The balance changes while the total is inactive. Reactivating it must reread the key
            // rather than keep showing 70.
            total.gameObject.SetActive(false);
            PlayerPrefs.SetInt("britishResource", 90);
            total.gameObject.SetActive(true);
            Engine.Run(0.02f);
            Assert.Equal("Resource: 90", Shown);
        }

        mMenuScript menu;
        GameObject[] panels;

        /// <summary>
        /// Builds MainMenu with eleven child panels, then mMenuScript holding those panels and
        /// mainMenu, after gameMaster exists so mainMenu can link to its pause component.
        /// </summary>
        void LoadMenu()
        {
            Scene("menu_main", () =>
            {
                ArenaScene.GameMaster();
                var g = Obj("MainMenu");
                panels = new GameObject[11];
                for (int i = 0; i < panels.Length; i++) panels[i] = Obj("Panel" + i, g);
                menu = Add<mMenuScript>(g, m => m.menuMenu = panels);
                Add<mainMenu>(g);
            });
        }

        /// <summary>
        /// Looked up by name on every use, so the level-load test also confirms that the same
        /// gameMaster object is still the one found after the load.
        /// </summary>
        pause Master => GameObject.Find("gameMaster").GetComponent<pause>();

        [Fact]
        public void M1_MenuShowsOnlyThePanelOfCurMenuNo()
        {
            LoadMenu();
            // Loading the menu leaves Purchasedsupdev present and Purchased2xres reading 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Purchased2xres"));
            Assert.True(PlayerPrefs.HasKey("Purchasedsupdev"));
            Assert.Same(Master, menu.GetComponent<mainMenu>().pauseMenuInt);
            Assert.True(panels[0].activeSelf);
            Assert.False(panels[3].activeSelf);

            // buttonPush stores the index on the pause component. A frame later only panel 3 is
            // active and panel 0 is hidden.
            menu.buttonPush(3);
            Engine.Run(0.02f);
            Assert.Equal(3, Master.curMenuNo);
            Assert.False(panels[0].activeSelf);
            Assert.True(panels[3].activeSelf);

            var popUp = Hidden("PopUp");
            menu.activePopUp(popUp);
            Assert.True(popUp.activeSelf);
            menu.inactivePopUp(popUp);
            Assert.False(popUp.activeSelf);
        }

        [Fact]
        public void M2_LevelSelectLoadsTheLevelWhichClearsLoadingScene()
        {
            LoadMenu();
            pause master = Master;
            bool loadingSeen = false;
            // Runs when the level scene loads. It captures loadingScene at that moment, then adds
            // a gameMaster and a ScoreTracker with no objectives to the new scene.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                loadingSeen = master.loadingScene;
                ArenaScene.GameMaster();
                Add<ScoreTracker>(Obj("ScoreTracker"), s => s.Objective = new GameObject[0]);
            };
            menu.levelSelect("level1");
            Engine.Run(0.1f);

            Assert.Equal("level1", SceneManager.GetActiveScene().name);
            Assert.True(loadingSeen);
            Assert.Same(master, Master);
            // The persisting gameMaster plus the one the handler adds must still leave exactly one
            // object of that name.
            Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "gameMaster");
            // Once the level is up, loadingScene is cleared, pauseEnable is true and the menu
            // objects are gone.
            Assert.False(master.loadingScene);
            Assert.True(master.pauseEnable);
            Assert.Null(GameObject.Find("MainMenu"));

            menu.exitGame();
            Assert.True(Application.quitCalled);
        }

        [Fact]
        public void M3_LocksHideOnceTheirKeyReadsOneAndAMissingKeyIsWrittenZero()
        {
            // level2unlocked is preset to 1, while level1unlocked and level3unlocked are absent.
            // lock1 sets no lockString, yet the test expects level1unlocked to be written, so that
            // is the key it uses.
            PlayerPrefs.SetInt("level2unlocked", 1);
            GameObject lock1 = null, lock2 = null, remote = null;
            Scene("menu_main", () =>
            {
                lock1 = Obj("Lock1");
                Add<menuLocking>(lock1);
                lock2 = Obj("Lock2");
                Add<menuLocking>(lock2, l => l.lockString = "level2unlocked");
                remote = Obj("Remote");
                Add<remoteLocker>(Obj("RemoteLocker"), r => { r.lockThis = remote; r.lockString = "level3unlocked"; });
            });
            // The -1 default proves the key was written as 0 rather than just missing. A lock
            // whose key reads 0 stays visible.
            Assert.Equal(0, PlayerPrefs.GetInt("level1unlocked", -1));
            Assert.True(lock1.activeSelf);
            Assert.False(lock2.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("level3unlocked", -1));
            Assert.True(remote.activeSelf);

            // The remote locker sees a later change: one frame after its key becomes 1, its target
            // hides.
            PlayerPrefs.SetInt("level3unlocked", 1);
            Engine.Run(0.02f);
            Assert.False(remote.activeSelf);
        }

        [Fact]
        public void M4_SoundOptionSavesTheVolumeKeyAndSetsTheListener()
        {
            // The volume key is inverted: 1 means muted. So the listener starts at 0 and the on
            // toggle is the one shown.
            PlayerPrefs.SetInt("volume", 1);
            GameObject on = null, off = null;
            optionsAudio options = null;
            Scene("menu_main", () =>
            {
                on = Obj("ToggleOn");
                off = Obj("ToggleOff");
                options = Add<optionsAudio>(Obj("Options"), o => { o.toggleOn = on; o.toggleOff = off; });
            });
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(on.activeSelf);
            Assert.False(off.activeSelf);

            options.switchOn();
            Assert.Equal(0, PlayerPrefs.GetInt("volume"));
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(off.activeSelf);
            options.switchOff();
            Assert.Equal(1, PlayerPrefs.GetInt("volume"));
            Assert.Equal(0f, AudioListener.volume);

            // With the key deleted, re-enabling treats it as unmuted: the listener returns to full
            // volume and the on toggle hides.
            PlayerPrefs.DeleteKey("volume");
            options.gameObject.SetActive(false);
            options.gameObject.SetActive(true);
            Assert.Equal(1f, AudioListener.volume);
            Assert.False(on.activeSelf);
        }

        [Fact]
        public void M5_ResetWipesProgressButKeepsPurchaseFlagsAndVolume()
        {
            resetPopup popup = null;
            Scene("menu_main", () => popup = Add<resetPopup>(Obj("Reset"), r => { r.popUp1 = Hidden("Sure"); r.popUp2 = Hidden("Undo"); }));
            popup.areYouSure();
            Assert.True(popup.popUp1.activeSelf);
            popup.cannotUndo();
            Assert.False(popup.popUp1.activeSelf);
            Assert.True(popup.popUp2.activeSelf);

            // These keys are set just before the reset. Afterwards levelProgress is gone,
            // Purchasedsupdev and volume survive, and Purchased2xres exists with value 0.
            PlayerPrefs.SetInt("Purchasedsupdev", 1);
            PlayerPrefs.SetInt("volume", 1);
            PlayerPrefs.SetInt("levelProgress", 4);
            popup.resetPrefs();
            Assert.False(popup.popUp2.activeSelf);
            Assert.False(PlayerPrefs.HasKey("levelProgress"));
            Assert.Equal(1, PlayerPrefs.GetInt("Purchasedsupdev"));
            Assert.Equal(0, PlayerPrefs.GetInt("Purchased2xres", -1));
            Assert.Equal(1, PlayerPrefs.GetInt("volume"));

            // The shop's resetPrefs also keeps purchase flags and volume while removing the
            // balance. clearPrefs goes further and removes Purchased2xres as well.
            LoadShop(300);
            PlayerPrefs.SetInt("Purchased2xres", 1);
            shop.resetPrefs();
            Assert.False(PlayerPrefs.HasKey("britishResource"));
            Assert.Equal(1, PlayerPrefs.GetInt("Purchased2xres"));
            Assert.Equal(1, PlayerPrefs.GetInt("volume"));
            shop.clearPrefs();
            Assert.False(PlayerPrefs.HasKey("Purchased2xres"));

            popup.popUp1.SetActive(true);
            popup.cancel();
            Assert.False(popup.popUp1.activeSelf);
        }

        [Fact]
        public void M7_CamouflagePickIsSavedOnConfirmOnly()
        {
            britishCamoPick camo = null;
            Scene("menu_main", () => camo = Add<britishCamoPick>(Obj("Camo"), c =>
            {
                c.skinConfirmPopup = Hidden("Confirm");
                c.pickContainer = Label("PickText");
                // Index 2 is Forest, which is the name the confirm text shows after
                // pickSkinPopup(2).
                c.camoNames = new[] { "Plain", "Desert", "Forest", "Snow", "Urban", "Night" };
                c.equipped = new Sprite();
                c.unequipped = new Sprite();
                // The loop only fills camoButton, so the component must already hold an array of
                // at least six slots.
                for (int i = 0; i < 6; i++) { c.camoButton[i] = Add<Image>(Obj("Camo" + i)); Add<Button>(c.camoButton[i].gameObject); }
            }));
            // With no saved pick the key is written as 0, and button 0 shows the equipped sprite
            // and cannot be clicked.
            Assert.Equal(0, PlayerPrefs.GetInt("britCamoPick", -1));
            Assert.Same(camo.equipped, camo.camoButton[0].sprite);
            Assert.False(camo.camoButton[0].GetComponent<Button>().interactable);

            camo.pickSkinPopup(2);
            Assert.True(camo.skinConfirmPopup.activeSelf);
            Assert.Equal("Equip 'Forest' camouflage pattern?", camo.pickContainer.text);
            // Cancel discards the staged pick, and the saved value stays 0.
            camo.pickSkinCancel();
            Assert.False(camo.skinConfirmPopup.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("britCamoPick"));

            camo.pickSkinPopup(4);
            // Confirm saves 4, moves the equipped sprite to button 4, and gives button 0 the
            // unequipped sprite and makes it clickable again.
            camo.pickSkinConfirm();
            Assert.Equal(4, PlayerPrefs.GetInt("britCamoPick"));
            Assert.Same(camo.equipped, camo.camoButton[4].sprite);
            Assert.Same(camo.unequipped, camo.camoButton[0].sprite);
            Assert.True(camo.camoButton[0].GetComponent<Button>().interactable);

            // Re-enabling rebuilds the buttons from the saved pick, so button 4 is now the one
            // that cannot be clicked.
            camo.gameObject.SetActive(false);
            camo.gameObject.SetActive(true);
            Assert.False(camo.camoButton[4].GetComponent<Button>().interactable);
        }

        [Fact]
        public void M8_BonusPaintsFollowThePurchaseFlag()
        {
            GameObject[] paints = new GameObject[3];
            Scene("menu_main", () =>
            {
                for (int i = 0; i < 3; i++) paints[i] = Obj("Paint" + i);
                // All three paints start hidden while Purchasedsupdev is unset. One frame after it
                // becomes 1 they all show.
                Add<bonusPaints>(Obj("Paints"), b => b.bonusPaint = paints);
                Add<mMenuScript>(Obj("Menu"), m => m.menuMenu = new GameObject[0]);
                ArenaScene.GameMaster();
            });
            Assert.All(paints, p => Assert.False(p.activeSelf));

            PlayerPrefs.SetInt("Purchasedsupdev", 1);
            Engine.Run(0.02f);
            Assert.All(paints, p => Assert.True(p.activeSelf));
        }
    }
}
