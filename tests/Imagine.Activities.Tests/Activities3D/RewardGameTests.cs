using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Imagine.Activities.Tests.Start;
using Imagine.Framework;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Mercury.JungleHabitat;
using Imagine.Mercury.MazelCannon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Imagine.Activities.Tests.Activities3D
{
    /// <summary>
    /// The reward games' rules, run through their own classes as their scene's installer binds
    /// them. The engine's scenes are not in this tree, so each test builds in the engine stand-in
    /// what the installer looks up by name: scene ILE's root container ("InjectionRoot") first,
    /// then the game's level, loaded additively as a streamed scene is, whose game objects the
    /// installer's container injects.
    /// </summary>
    // The engine stand-in's state (preferences, scenes, time) is one per process.
    [Collection("Engine stand-in")]
    public class RewardGameTests
    {
        /// <summary>
        /// Set only when the scene loader builds ILE, and replaced by each LoadLevel call, so tests
        /// read it only after LoadLevel returns.
        /// </summary>
        private static DiContainer _root;

        /// <summary>
        /// Loads scene ILE and then the level that build makes; returns the level's container.
        /// build gives the behaviours to inject, as the scene's composition root would.
        /// </summary>
        private static DiContainer LoadLevel<TInstaller>(Func<IEnumerable<MonoBehaviour>> build) where TInstaller : MonoInstaller
        {
            Player.Paced = false;
            // Each call makes a new temporary folder for persistent data, so the call starts with
            // nothing that an earlier call saved there.
            Player.ResourcesPath = Path.Combine(ProgramRun.Root(), "Resources");
            Player.PersistentDataPath = Directory.CreateTempSubdirectory("ile-").FullName;
            // Filled in by the loader closure when the level scene loads; it stays null until
            // then, and reading its Container at the end needs that load to have happened.
            LevelRoot level = null;
            // Scene ILE becomes the injection root; any other name is taken as the game's level.
            Player.SceneLoader = name =>
            {
                if (name == "ILE")
                {
                    var injectionRoot = new GameObject("InjectionRoot");
                    // ILEModule is the root's only installer, and the root's container is what
                    // tests later resolve IStudentData from.
                    var compositionRoot = injectionRoot.AddComponent<CompositionRoot>();
                    compositionRoot.Installers = new MonoInstaller[] { injectionRoot.AddComponent<ILEModule>() };
                    _root = compositionRoot.Container;
                    return;
                }
                // build runs here, during the level's load, so the objects and the outer test
                // variables it sets exist only after LoadLevel has loaded the level.
                level = new GameObject(name).AddComponent<LevelRoot>();
                level.Installer = level.gameObject.AddComponent<TInstaller>();
                level.Behaviours = build().ToList();
            };
            // Both scenes are registered by name; the level's name is the installer type's name,
            // as the additive load below asks for.
            Player.Levels.Add("ILE");
            Player.Levels.Add(typeof(TInstaller).Name);
            // ILE loads first, so its container exists before the level's installer runs.
            Player.LoadScene("ILE");
            Application.LoadLevelAdditiveAsync(typeof(TInstaller).Name);
            // The level loads at the frame's start; its behaviours start in that frame.
            Player.RunFrame();
            // Set by LevelRoot.Awake during the frame just run.
            return level.Container;
        }

        /// <summary>
        /// Wakes first in its level, as the scene's composition root does: runs the installer and
        /// injects the level's game behaviours.
        /// </summary>
        private class LevelRoot : MonoBehaviour
        {
            public MonoInstaller Installer;
            public List<MonoBehaviour> Behaviours;
            public DiContainer Container;

            /// <summary>
            /// Order matters: the installer is injected before it binds, and the behaviours are
            /// injected only after InstallBindings, so they can receive what it bound; injecting
            /// them first would find no bindings.
            /// </summary>
            public void Awake()
            {
                Container = new DiContainer();
                Container.Inject(Installer);
                Installer.InstallBindings();
                foreach (var behaviour in Behaviours)
                {
                    Container.Inject(behaviour);
                }
            }
        }

        private static void RunSeconds(float seconds)
        {
            for (var i = 0; i < seconds / Player.FrameStep; i++)
            {
                Player.RunFrame();
            }
        }

        /// <summary>
        /// With no parent the object stays at the scene's root; the new component of type T is
        /// returned.
        /// </summary>
        private static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            return go.AddComponent<T>();
        }

        /// <summary>A prefab: an asset out of the scene, as the engine gives from Resources.</summary>
        private static GameObject Prefab(string name, Action<GameObject> build)
        {
            // The loader ignores the path and type it is given and builds a fresh object named
            // after the prefab; it is left in place after this call, so later resource loads also
            // get this builder until another Prefab call replaces it.
            Player.ResourceLoader = (path, type) =>
            {
                var go = new GameObject(name);
                build(go);
                return go;
            };
            return Resources.Load<GameObject>("Prefabs/" + name);
        }

        /// <summary>
        /// Plain slots get price 0 and store pieces their shop price; SecondaryAnimations is set to
        /// an empty array.
        /// </summary>
        private static MazelCoasterTrackPiece TrackPiece(GameObject go, int price)
        {
            go.AddComponent<Animation>();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            go.AddComponent<MaterialPulser>();
            var piece = go.AddComponent<MazelCoasterTrackPiece>();
            piece.PriceInjection = price;
            piece.SecondaryAnimations = new Animation[0];
            return piece;
        }

        /// <summary>
        /// The lock overlay, graphic and label children are made before the button component is
        /// added; levelReq is the student level the piece needs.
        /// </summary>
        private static MazelCoasterStoreButton StoreButton(Transform grid, GameObject piece, int levelReq)
        {
            var go = new GameObject(piece.name + "Button");
            go.transform.parent = grid;
            Make<UISprite>("LockOverlay", go.transform);
            Make<UISprite>("Graphic", go.transform);
            Make<UILabel>("Label", go.transform);
            var button = go.AddComponent<MazelCoasterStoreButton>();
            button.Prefab = piece;
            button.LevelReq = levelReq;
            return button;
        }

        [Fact]
        public void CoasterStoreSellsATrackPieceForBoosterBitsAtItsLevelAndBuysItBackAtHalfItsPrice()
        {
            // Set inside the build callback, so they hold values only once LoadLevel has loaded
            // the level.
            var slots = new List<MazelCoasterTrackPiece>();
            MazelCoasterStoreButton loop = null, lockedByLevel = null, tooDear = null;
            MazelCoasterTrackManager track = null;
            MazelCoasterSellbackManager sellback = null;
            LoadLevel<MazelCoasterModule>(() =>
            {
                // The scene's menus, timers and click catcher only raise events here.
                foreach (var menu in new Behaviour[]
                {
                    Make<MazelCoasterNavMenuController>("NavMenu"), Make<ClickThroughDetector>("ClickThroughDetector"),
                    Make<MazelCoasterSellbackConfirmMenuController>("SellBackConfirmMenu"), Make<MazelCoasterHabitatTimers>("HabitatTimers")
                })
                {
                    menu.enabled = false;
                }
                // Four prefabs: the plain piece at 0, which a sold piece is swapped back to; the
                // loop and the tall piece at 60; and the gold piece at 500, more than the 100 bits
                // the test gives.
                var vanilla = Prefab("TrackSegment_00_Vanilla", go => TrackPiece(go, 0));
                var loopPiece = Prefab("TrackSegment_Loop", go => TrackPiece(go, 60));
                var tallPiece = Prefab("TrackSegment_Tall", go => TrackPiece(go, 60));
                var dearPiece = Prefab("TrackSegment_Gold", go => TrackPiece(go, 500));

                track = Make<MazelCoasterTrackManager>("ManagerContainer");
                // The sellback manager sits on the track manager's object.
                sellback = track.gameObject.AddComponent<MazelCoasterSellbackManager>();
                track.TrackPiecePrefabs = new List<GameObject> { vanilla, loopPiece, tallPiece, dearPiece };
                track.TrackSpawnLocator = new GameObject("TrackSpawnLocator");
                // Eight placed slots named TrackSegment_00 to TrackSegment_07, each priced 0;
                // slots[1] is the one the test replaces.
                for (var i = 0; i < 8; i++)
                {
                    slots.Add(TrackPiece(new GameObject("TrackSegment_0" + i), 0));
                }
                track.TrackPiecesInjection = slots;

                var storeMenu = Make<MazelCoasterStoreMenuController>("StoreMenu");
                storeMenu.gameObject.AddComponent<TweenPosition>();
                var grid = Make<UIGrid>("Grid").transform;
                // The loop needs level 1 and costs 60, so 100 bits buy it; the tall piece needs
                // level 2; the gold piece needs level 1 but costs 500.
                loop = StoreButton(grid, loopPiece, 1);
                lockedByLevel = StoreButton(grid, tallPiece, 2);
                tooDear = StoreButton(grid, dearPiece, 1);
                // The slots, the managers, the store menu and the three buttons are injected; the
                // disabled menus are not.
                return slots.Cast<MonoBehaviour>().Concat(new MonoBehaviour[] { track, sellback, storeMenu, loop, lockedByLevel, tooDear });
            });
            var student = _root.Resolve<IStudentData>();
            // Earned bits count toward the level too: 100 keeps the student at level 1.
            student.AddNewBoosterBits(100);
            Assert.Equal(1, student.Level);

            // A piece above the student's level, or dearer than the bits earned, is not sold.
            Assert.False(lockedByLevel.Purchasable);
            Assert.False(tooDear.Purchasable);
            lockedByLevel.OnClick();
            tooDear.OnClick();
            // Neither click bought anything, so the balance is still the 100 granted.
            Assert.Equal(100, student.BoosterBits);

            // The loop costs 60; once bought it waits to be put in place of a replaceable slot.
            var placing = 0;
            track.PlacingTrackPiece += () => placing++;
            loop.OnClick();
            // 100 − 60 leaves 40, and the placing event fires once for the bought loop.
            Assert.Equal(40, student.BoosterBits);
            Assert.Equal(1, placing);
            // While a piece is being placed, selecting a slot puts it there.
            track.SelectTrackPiece(slots[1]);
            Assert.Equal("TrackSegment_Loop", track.TrackPieces[1].Name);

            // Selling the placed loop gives back half its price and puts a plain piece in its slot.
            track.SelectTrackPiece(track.TrackPieces[1]);
            // Half of 60 is 30, so the balance goes from 40 to 70.
            Assert.Equal(30, sellback.SellbackValue());
            sellback.Sell();
            Assert.Equal(70, student.BoosterBits);
            Assert.Equal("TrackSegment_00_Vanilla", track.TrackPieces[1].Name);
        }
    

        [Fact]
        public void CannonStoreSellsAnUpgradeForBoosterBitsAtItsLevelAndItRaisesTheLaunchPower()
        {
            Game game = null;
            MazelCannonStore store = null;
            ShopButton power = null, balloons = null;
            // The level's container is kept to resolve MazelCannonData, which records upgrade
            // ranks.
            var level = LoadLevel<MazelCannonModule>(() =>
            {
                // The cannon game itself waits for a click here; its store only listens to it.
                game = Make<Game>("Game");
                game.enabled = false;
                store = Make<MazelCannonStore>("Store");
                var powerUpgrade = Make<CannonPowerUpgrade>("CannonPower");
                powerUpgrade.Name = MazelCannonUpgrade.CannonPower;
                // Two ranks priced 20 and then 40, open from level 1.
                powerUpgrade.Prices = new[] { 20, 40 };
                powerUpgrade.Maxranks = 2;
                powerUpgrade.LevelRequirement = 1;
                // Ten bits would cover the balloons, but they need level 3, so only the level
                // locks this one.
                var balloonUpgrade = Make<Upgrade>("BalloonClipCapacity");
                balloonUpgrade.Name = MazelCannonUpgrade.BalloonClipCapacity;
                balloonUpgrade.Prices = new[] { 10 };
                balloonUpgrade.Maxranks = 1;
                balloonUpgrade.LevelRequirement = 3;
                power = ShopButton(powerUpgrade);
                balloons = ShopButton(balloonUpgrade);
                store.Buttons = new[] { power, balloons };
                // The store and both upgrades are injected; the shop buttons are reached only
                // through store.Buttons.
                return new MonoBehaviour[] { store, powerUpgrade, balloonUpgrade };
            });
            var student = _root.Resolve<IStudentData>();
            student.AddNewBoosterBits(30);
            // Refreshes each button's interactable state and text from the student's bits and
            // level, after the 30 bits are granted.
            store.UpdateButtons();

            // An upgrade above the student's level cannot be bought.
            Assert.True(power.Button.interactable);
            Assert.False(balloons.Button.interactable);
            // A level-locked button shows the level it needs in place of a price.
            Assert.Equal("Level 3", balloons.Text.text);

            // The first power rank costs 20 and raises the launch power by 5.
            store.BuyUpgrade(power);
            // 30 − 20 leaves 10; the launch power checked next is 10, 5 above its start, per the
            // rule above.
            Assert.Equal(10, student.BoosterBits);
            Assert.Equal(10f, game.CurrentMaxLaunchPower);
            Assert.Equal(1, level.Resolve<MazelCannonData>().GetRank(MazelCannonUpgrade.CannonPower));
            // The bits left do not pay for another rank.
            Assert.False(power.Button.interactable);
        }

        /// <summary>
        /// The Button sits on the same object as the ShopButton; the text, fill bar, lock overlay
        /// and icon are its children, and the object is named after the upgrade's game object, e.g.
        /// CannonPowerButton.
        /// </summary>
        private static ShopButton ShopButton(Upgrade upgrade)
        {
            var button = Make<ShopButton>(upgrade.name + "Button");
            button.gameObject.AddComponent<Button>();
            button.Text = Make<Text>("Text", button.transform);
            button.Fillbar = Make<Image>("Fillbar", button.transform);
            button.LockOverlay = Make<Image>("LockOverlay", button.transform);
            button.Icon = Make<Image>("Icon", button.transform);
            button.MyUpgrade = upgrade;
            return button;
        }

        [Fact]
        public void MonkeyRushLetsOneMoreMonkeyOutEachWaveAndAddsABananaAfterALostWave()
        {
            MonkeyRushGame game = null;
            MonkeyGenerator generator = null;
            BananaManager bananas = null;
            LoadLevel<MonkeyRushModule>(() =>
            {
                // Exists only as a named object; no component is added to it.
                new GameObject("GemPile");
                var monkey = Prefab("HungryMonkey", go =>
                {
                    go.AddComponent<NavMeshAgent>();
                    go.AddComponent<Animator>();
                    go.AddComponent<HungryMonkey>();
                });
                game = Make<MonkeyRushGame>("Game");
                game.ResultsImage = Make<Image>("Results");
                game.WaveReadout = Make<Text>("Wave");
                game.WaveToJumpToScreen = Make<RectTransform>("WaveToJumpTo");
                game.WaveToJumpTo = Make<InputField>("WaveToJumpToField");
                game.UpgradeWindow = Make<RectTransform>("Upgrades");
                game.BananaUpgradeReadout = Make<Text>("BananaUpgrades");
                game.ReloadUpgradeReadout = Make<Text>("ReloadUpgrades");
                game.GemUpgradeReadout = Make<Text>("GemUpgrades");
                generator = Make<MonkeyGenerator>("MonkeyGenerator");
                generator.MonkeyTemplate = monkey;
                var meter = Make<RectTransform>("BananaMeterFill").gameObject.AddComponent<TimedMeter>();
                bananas = Make<BananaManager>("BananaManager");
                // Ten banana images to show the count; the game starts with 3 of them in use.
                bananas.DisplayBananas = Enumerable.Range(0, 10).Select(i => Make<Image>("Banana" + i)).ToArray();
                return new MonoBehaviour[] { game, generator, meter, bananas };
            });
            // Counts every HungryMonkey in the scene, so each monkey the generator brings out from
            // the template is counted.
            Func<int> monkeysOut = () => UnityEngine.Object.FindObjectsOfType<HungryMonkey>().Length;

            // Wave 1 lasts 18 seconds with at most three monkeys out at once.
            Assert.Equal(1, game.Wave);
            Assert.Equal(3, bananas.BananaCount);
            var most = 0;
            // Runs frames for 19 seconds, one past wave 1's 18, and keeps the most monkeys seen
            // out at once.
            for (var i = 0; i < 19 / Player.FrameStep; i++)
            {
                Player.RunFrame();
                most = Math.Max(most, monkeysOut());
            }
            Assert.Equal(3, most);
            // By the end of the wave the counter already reads 2 and the game waits in Results for
            // acknowledgement.
            Assert.Equal(2, game.Wave);
            Assert.Equal(GameMode.Results, game.Mode);

            // The next wave starts with the monkeys called back and lets four out.
            game.ResultsAcknowledged();
            // Right after acknowledgement, with no frame run, no monkey is out.
            Assert.Equal(0, monkeysOut());
            most = 0;
            for (var i = 0; i < 15 / Player.FrameStep; i++)
            {
                Player.RunFrame();
                most = Math.Max(most, monkeysOut());
            }
            Assert.Equal(4, most);

            // A wave lost (the gems gone) is played again after an upgrade: one banana more.
            game.GemsDepleted();
            game.ResultsAcknowledged();
            Assert.Equal(GameMode.Upgrading, game.Mode);
            game.BananaUpgradeSelected();
            Assert.Equal(2, game.Wave);
            Assert.Equal(4, bananas.BananaCount);
        }

        [Fact]
        public void EndOfSessionShowsTheBitsTheSessionEarnedAsSharesOfTheirTotal()
        {
            // What the session's activities left in its data (kept in one static object).
            var session = new Imagine.Framework.ServerCommunication.StaticSessionData().EndOfSessionInfo;
            // Set before the level loads; green, yellow and red add up to the total of 10, and
            // blue is counted on its own.
            session.GreenBits = 6;
            session.YellowBits = 3;
            session.RedBits = 1;
            session.TotalBits = 10;
            session.BlueBits = 2;
            session.ActivitiesCompleted = 4;
            EoSNet net = null;
            LoadLevel<EoSModule>(() =>
            {
                // The avatar package and its Avatar, Managers and Pickers children are made by
                // name only, with no components added.
                var avatarPackage = new GameObject("AvatarPackage").transform;
                new GameObject("Avatar").transform.parent = avatarPackage;
                new GameObject("Managers").transform.parent = avatarPackage;
                new GameObject("Pickers").transform.parent = avatarPackage;
                net = Make<EoSNet>("Net");
                return new MonoBehaviour[] { net };
            });

            // Each share is its colour's bits over the total: 6/10 = 0.6, 3/10 = 0.3, 1/10 = 0.1;
            // blue bits and activities completed are passed through as counts.
            var data = net.GetData();
            Assert.Equal(10, data.TotalBits);
            Assert.Equal(0.6f, data.GreenPercent);
            Assert.Equal(0.3f, data.YellowPercent);
            Assert.Equal(0.1f, data.RedPercent);
            Assert.Equal(2, data.BlueBits);
            Assert.Equal(4, data.ActivitiesCompleted);

            // A session with no bits shows empty bars.
            session.TotalBits = 0;
            // LoadData rereads the session; with a total of 0 the green share comes out 0.
            net.LoadData();
            Assert.Equal(0f, net.GetData().GreenPercent);
        }

        [Fact]
        public void ARewardVisitEarnedButNotTakenIsStillEarnedAtTheStudentsNextLogin()
        {
            // The student's saved data, kept locally as without the cloud.
            var store = new Assets.Source.Framework.ServerCommunication.LocalStudentDataProvider();
            // Every login builds a new StudentData over the same local store, so a later login
            // reads what an earlier one saved.
            Func<StudentData> logIn = () => new StudentData(store, new NoopLogger(), new TestStudentAuthenticationInfo(),
                new Imagine.Activities.Framework.AuthenticationManager(new Uniject.Impl.UnityPreferences(), null),
                new Imagine.Framework.ServerCommunication.StaticTeacherSessionData());
            var student = logIn();
            // 1000 bits are enough to earn a reward visit.
            student.AddNewBoosterBits(1000);
            Assert.True(student.EarnedRewardVisit);
            // Without saving, the second login would have nothing from this one to read.
            student.SaveChanges();

            Assert.True(logIn().EarnedRewardVisit);
        }
    

        [Fact]
        public void AvatarStoreCountsItsFreeItemsAsBoughtAndKeepsWhatIsBought()
        {
            var level = LoadLevel<AvatarCustomizationModule>(() =>
            {
                var hair = Make<AvatarHairItemManager>("HairItems");
                // Curly sets no price and Mohawk costs 40; IDs 1 and 2 are what the purchase
                // checks below use.
                hair.Items = new List<ItemData> { new ItemData { Name = "Curly", ID = 1 }, new ItemData { Name = "Mohawk", ID = 2, Price = 40 } };
                var factory = Make<AvatarItemButtonFactory>("HairButtons");
                factory.ItemManager = hair;
                factory.Type = AvatarItemButtonFactory.ButtonType.Hair;
                factory.ButtonParent = Make<RectTransform>("HairGrid");
                factory.ButtonPrefab = Prefab("HairButton", go =>
                {
                    go.AddComponent<UIButton>();
                    Make<UITexture>("Graphic", go.transform);
                });
                return new MonoBehaviour[] { factory };
            });

            // A button for each item; the free one is owned from the start.
            Assert.Equal(new[] { "Curly", "Mohawk" }, GameObject.Find("HairGrid").GetComponentsInChildren<AvatarCustomizationHairButton>().Select(b => b.name));
            // Resolved from the level's container, which the AvatarCustomizationModule installer
            // filled.
            var purchases = level.Resolve<IPurchaseManager>();
            // The item with no price counts as bought without a purchase; the priced one counts
            // only after ItemPurchased records it.
            Assert.True(purchases.CheckIfPurchased("Hair", 1));
            Assert.False(purchases.CheckIfPurchased("Hair", 2));
            purchases.ItemPurchased("Hair", 2);
            Assert.True(purchases.CheckIfPurchased("Hair", 2));
        }

        [Fact]
        public void JungleHabitatTurnsTheCustomizerOffWhileAnItemIsPlacedAndBackOnOnceAllArePlaced()
        {
            var bus = new EventBus();
            var customizer = new List<ButtonState>();
            // Records each state asked for the monkey-customize button on the shared bus, in
            // order.
            bus.OnNavMenuStateButtonChangeRequested += (sender, e) => { if (e.Button == NavMenuButtons.MonkeyCustomize) customizer.Add(e.ButtonState); };
            // One fake tutorial arrow for each TutorialArrowType value.
            var arrows = Enum.GetValues<TutorialArrowType>().ToDictionary(t => t, t => Fake.Of<ITutorialArrow>());
            // The controller gets the shared bus, a fake input controller, tutorial state, a fake
            // pause screen and the arrows; every other dependency is null.
            new JungleHabitatUIController(bus, null, null, Fake.Of<Uniject.IInputController>(), null, null, null, new TutorialStateData(), null, null, null, null, null, null,
                Fake.Of<Imagine.Interface.Manager.IPauseScreen>(), arrows, null, null, null, null, null, null, null, null, null, null);
            // The item is built on a separate bus, so only the events raised below on the shared
            // bus reach the controller.
            var item = new HabitatPlaceableItem(new EventBus(), null, null, null, null, null, null, null, PlaceableType.Tree_1, Vector3.zero, Quaternion.identity, Vector3.one);

            new GameObject("PlacementIndicators");
            // Initialize runs on the shared bus, after a PlacementIndicators object was created by
            // name.
            new PlaceableItemsManager(bus, null, null, Fake.Of<IStudentDataProvider>(), null, null).Initialize();

            // Starting to place the item turns the customizer off, and placing it turns it back
            // on, giving exactly Inactive then Active.
            bus.OnItemBeingPlaced(null, new PlaceableItemArgs(item));
            bus.OnItemPlaced(null, new PlaceableItemArgs(item));

            Assert.Equal(new[] { ButtonState.Inactive, ButtonState.Active }, customizer);
        }
    }
}
