/*
 * Runs the game's manager scripts inside the engine host. Each test builds its scene objects and
 * sets the fields an Inspector would wire, then calls manager methods. It asserts on object
 * activity, texts, PlayerPrefs, Globals and Messenger broadcasts. Work that takes frames, such as
 * downloads, advances only when a test calls EngineHost.Step or StepUntil. The XML cases pass
 * literal server answers to XMLUtility.ObjectFromXML and check how each element lands in the
 * result class.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Mivarel.Tests
{
    /// <summary>A scene script that listens to an event and never removes itself.</summary>
    public class Ear : MonoBehaviour
    {
        /// <summary>
        /// Counts calls to Hear; the scene-change test expects it to stay 0 because the owner is
        /// destroyed before the broadcast.
        /// </summary>
        public int heard;
        public void Hear() => heard++;
    }

    /// <summary>The app's managers: FKManager (error popup, loading screen, scenes), settings and sound, the home top bar,
    /// the start flow, downloads, events and the server's XML answers.</summary>
    public class AppManagerTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this reset runs before each Fact and
        /// before each InlineData row of a Theory.
        /// </summary>
        public AppManagerTests()
        {
            EngineHost.Reset();
        }

        /// <summary>FKManager as the scene holds it: the error popup and the loading screen are its inactive children.</summary>
        static FKManager MakeManager() => TestScene.Make<FKManager>("FKManager", f =>
        {
            // The popup hangs under the manager's transform, and its message text hangs under the
            // popup, as in the scene; it starts inactive until an error is shown.
            f.errorPopup = TestScene.Make<Error_PopUpHandler>("ErrorPopup", p => p.msg_Text = TestScene.Make<TextMeshProUGUI>("Msg", null, p.transform), f.transform);
            f.errorPopup.gameObject.SetActive(false);
            // The loading screen is a plain child object, and the tests read its activeSelf to see
            // whether it shows.
            f.loadingScreen = TestScene.Child(f.transform, "Loading");
            f.loadingScreen.SetActive(false);
        });

        /// <summary>
        /// Unparented text objects for FkHomeUI's fields; only their text is read.
        /// </summary>
        static TextMeshProUGUI Text(string name) => TestScene.Make<TextMeshProUGUI>(name);

        [Fact]
        public void ErrorPopupOpensWithItsTextOverTheLoadingScreenAndCloses()
        {
            FKManager manager = MakeManager();
            // Opening the loading screen first lets the last assertion check that showing an error
            // hides it.
            manager.ShowLoadingScreen();
            // Called through FKManager.Instance, so the popup read below only changes if the
            // singleton is the manager built above.
            FKManager.Instance.ShowErrorPopup(Constants.NOINTERNET);

            Error_PopUpHandler popup = manager.errorPopup;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(Constants.NOINTERNET, popup.msg_Text.text);
            Assert.Equal(Error_PopUpHandler.Valuetype.Normal, popup._currentType);
            Assert.False(manager.loadingScreen.activeSelf);

            popup.ClosePopup();
            Assert.False(popup.gameObject.activeSelf);
        }

        // The manager lives across scenes; Cleanup keeps its listener and drops the destroyed scene script's.
        [Fact]
        public void LoadingScreenClosesOnRemoveEventAfterASceneChange()
        {
            FKManager manager = MakeManager();
            Ear ear = TestScene.Make<Ear>("SceneScript");
            Messenger.AddListener(Events.REMOVE_LOADING_SCREEN, ear.Hear);
            EngineHost.RegisterScene("FKHome", () => new GameObject("HomeCanvas"));

            manager.ShowLoadingScreen();
            manager.ChangeScene(GameScenes.FKHome);
            Assert.Equal("FKHome", SceneManager.GetActiveScene().name);
            // The scene change destroyed the script's object, so Unity's overloaded == reports it
            // equal to null, while the C# reference still reads heard below.
            Assert.True(ear == null);
            Assert.Same(manager, FKManager.Instance);
            // The loading screen shown before the change stays active in the new scene, so only
            // the broadcast closes it.
            Assert.True(manager.loadingScreen.activeSelf);

            Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);
            Assert.False(manager.loadingScreen.activeSelf);
            // The manager heard the broadcast but the destroyed script did not, so its listener
            // was dropped rather than called.
            Assert.Equal(0, ear.heard);
        }

        [Theory]
        [InlineData(NetworkReachability.NotReachable, true)]
        [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, false)]
        [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, false)]
        public void CheckInternetIsTrueOnlyWithoutAConnection(NetworkReachability reachability, bool noConnection)
        {
            // The three rows give CheckInternet true only for NotReachable and false for carrier
            // data or a local network.
            EngineHost.internetReachability = reachability;
            Assert.Equal(noConnection, FKManager.Instance.CheckInternet());
        }

        [Theory]
        [InlineData(false, EInitialScreens.SelectClub, false)]
        [InlineData(true, EInitialScreens.SelectLeague, true)]
        public void ContinueFromTheLeagueGoesToTheClubUnlessTheLeagueIsLocked(bool locked, EInitialScreens expected, bool refused)
        {
            FKManager manager = MakeManager();
            // The array order must follow EInitialScreens, because the test indexes it with
            // (int)expected and reads screens[1] as the league screen.
            var screens = new[] { new GameObject("State"), new GameObject("League"), new GameObject("Club") };
            var flow = TestScene.Make<InitialFlowManager>("InitialFlow", f => f.screens = screens);
            // Unlocked: the flow moves to SelectClub, the league screen hides and no popup opens.
            // Locked: it stays on SelectLeague, that screen keeps showing and the popup shows
            // ERROR_BUYLOCKEDLEAGUE.
            Globals.lockStatusLeague = locked;

            InitialFlowManager._instance.SetState(EInitialScreens.SelectLeague);
            InitialFlowManager._instance.ContinueToNextScreen();

            Assert.Equal(expected, flow.currentState);
            Assert.True(screens[(int)expected].activeSelf);
            Assert.Equal(refused, screens[1].activeSelf);
            Assert.Equal(refused, manager.errorPopup.gameObject.activeSelf);
            if (refused)
                Assert.Equal(Constants.ERROR_BUYLOCKEDLEAGUE, manager.errorPopup.msg_Text.text);
        }

        [Fact]
        public void TopBarShowsTheCountsAndHomeScreenOpens()
        {
            var screens = new[] { new GameObject("Home"), new GameObject("Transfer"), new GameObject("SquadSetUp") };
            var coinAnimator = TestScene.Make<Animator>("CoinAnimation");
            FkHomeUI home = TestScene.Make<FkHomeUI>("FkHomeUI", h =>
            {
                h.coinText = Text("Coins"); h.moneyText = Text("Money"); h.healthText = Text("Health");
                h.restsText = Text("Rests"); h.moraleText = Text("Morale"); h.coinAnimationText = Text("CoinAdded");
                h.coinAnimator = coinAnimator; h.screens = screens;
            });
            (Globals.coin_Count, Globals.money_Count, Globals.health_Count, Globals.rests_Count, Globals.morale_Count) = (550, 10000, 3, 1, 2);

            // Each count is written as plain integer text, e.g. money 10000 as "10000" with no
            // separators.
            FkHomeUI._instance.UpdateTopValueText();
            Assert.Equal(new[] { "550", "10000", "3", "1", "2" },
                new[] { home.coinText.text, home.moneyText.text, home.healthText.text, home.restsText.text, home.moraleText.text });

            FkHomeUI._instance.PlayCoinAnimation("+50");
            Assert.Equal("+50", home.coinAnimationText.text);
            // PlayCoinAnimation sets the given text and records exactly one trigger on the
            // animator.
            Assert.Single(coinAnimator.triggers);

            // Being on squad setup is faked by hand; OpenHomeScreen must remember it as
            // prevScreen, switch to Home and leave only screens[0] active.
            home.currentScreen = FkHomeUI.EFkHomeScreens.squadsetup;
            screens[2].SetActive(true);
            FkHomeUI._instance.OpenHomeScreen();
            Assert.Equal(FkHomeUI.EFkHomeScreens.squadsetup, home.prevScreen);
            Assert.Equal(FkHomeUI.EFkHomeScreens.Home, home.currentScreen);
            Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(screens, s => s.activeSelf));
        }

        [Fact]
        public void HomeButtonsShowOnlyTheirPanel()
        {
            var buttons = TestScene.Make<HomeScreenButtonAnimationControler>("HomeButtons", b =>
                (b.Challange, b.Transfer, b.Shop) = (new GameObject("Challange"), new GameObject("Transfer"), new GameObject("Shop")));
            bool[] Shown() => new[] { buttons.Challange.activeSelf, buttons.Transfer.activeSelf, buttons.Shop.activeSelf };

            // Each Play call shows its own panel and hides the other two. The order Transfer,
            // Shop, Challange checks that each call switches away from a panel that is showing.
            buttons.PlayTransferAnimation();
            Assert.Equal(new[] { false, true, false }, Shown());
            buttons.PlayShopAnimation();
            Assert.Equal(new[] { false, false, true }, Shown());
            buttons.PlayChallangeAnimation();
            Assert.Equal(new[] { true, false, false }, Shown());
        }

        [Fact]
        public void SettingsReadStoreAndSwitchTheSound()
        {
            // The prefs are written before the scripts are made, since the asserts below expect
            // the stored values to be read when Setting and SoundManager start.
            PlayerPrefs.SetFloat("FXSLIDERVOLUME", 0.3f);
            PlayerPrefs.SetFloat("BGSLIDERVOLUME", 0.7f);
            PlayerPrefs.SetInt("SOUNDSTATUS", (int)SoundStatus.IsOff);
            Globals.VideoUrl = "https://video.example/tutorial";
            // Any two distinct sprites do, as Assert.Same only tells which of them the sound
            // button shows.
            Sprite on = Resources.Load<Sprite>("correct"), off = Resources.Load<Sprite>("caution");
            SoundManager sound = TestScene.Make<SoundManager>("SoundManager");
            Setting setting = TestScene.Make<Setting>("Settings", s =>
            {
                (s.sound_On, s.sound_Off, s.sound) = (on, off, TestScene.Make<Image>("SoundButton"));
                (s.music_Slider, s.fx_Slider) = (TestScene.Make<Slider>("Music"), TestScene.Make<Slider>("Fx"));
                s.music_Slider.onValueChanged.AddListener(_ => s.SetBgSliderVolume()); // as wired in the Inspector
                s.fx_Slider.onValueChanged.AddListener(_ => s.SetFxSliderVolume());
            });

            // Stored music 0.7 and effects 0.3 reach the sliders and Globals; each tuple lists
            // music first, then effects.
            Assert.Equal((0.7f, 0.3f), (setting.music_Slider.value, setting.fx_Slider.value));
            Assert.Equal((0.7f, 0.3f), (Globals.gameBGVolume, Globals.gameEffectsVolume));
            // The stored music volume is also expected on SoundManager's menu music source.
            Assert.Equal(0.7f, sound.menuBGSource.volume);
            Assert.False(Globals.isSoundOn);
            Assert.Same(off, setting.sound.sprite);

            // Setting a slider value fires onValueChanged, so the listeners above store it: 0.2
            // goes to BGSLIDERVOLUME and the music source, 0.9 to FXSLIDERVOLUME and
            // Globals.gameEffectsVolume.
            setting.music_Slider.value = 0.2f;
            setting.fx_Slider.value = 0.9f;
            Assert.Equal(0.2f, sound.menuBGSource.volume);
            Assert.Equal((0.2f, 0.9f), (PlayerPrefs.GetFloat("BGSLIDERVOLUME"), PlayerPrefs.GetFloat("FXSLIDERVOLUME")));
            Assert.Equal(0.9f, Globals.gameEffectsVolume);

            // From the stored IsOff state, the first toggle turns sound on (music plays, on
            // sprite, IsOn saved) and the second turns it off again.
            setting.SoundOnOff();
            Assert.True(Globals.isSoundOn && sound.menuBGSource.isPlaying);
            Assert.Same(on, setting.sound.sprite);
            Assert.Equal((int)SoundStatus.IsOn, PlayerPrefs.GetInt("SOUNDSTATUS"));
            setting.SoundOnOff();
            Assert.False(Globals.isSoundOn || sound.menuBGSource.isPlaying);
            Assert.Same(off, setting.sound.sprite);
            Assert.Equal((int)SoundStatus.IsOff, PlayerPrefs.GetInt("SOUNDSTATUS"));

            // The host records the last URL opened, which must be Globals.VideoUrl.
            setting.PlayVideoTutorials();
            Assert.Equal(Globals.VideoUrl, EngineHost.lastOpenedURL);
            // Deactivating the settings object is expected to leave the screen in full-screen
            // mode.
            setting.gameObject.SetActive(false);
            Assert.True(Screen.fullScreen);
        }

        /// <summary>
        /// Records each download event as a short string in arrival order, plus the text of every
        /// completed download; the lambdas capture both lists, so the tests read them after
        /// stepping.
        /// </summary>
        static (List<string> events, List<string> texts) ListenToDownloads()
        {
            var events = new List<string>();
            var texts = new List<string>();
            Messenger.AddListener<string, float, FileType>(Events.DOWNLOAD_PROGRESS, (f, p, t) => events.Add("progress " + f + " " + t));
            Messenger.AddListener<string, WWW, FileType>(Events.DOWNLOAD_COMPLETE, (f, w, t) => { events.Add("complete " + f); texts.Add(w.text); });
            Messenger.AddListener<string, FileType>(Events.ON_DOWNLOAD_FAILED, (f, t) => events.Add("failed " + f));
            return (events, texts);
        }

        static string TempFile(string name, string text)
        {
            // Returns a file URI to a new temp file, which DownloadFile takes as its address here.
            string path = Path.Combine(Path.GetTempPath(), "mivarel-" + name + ".txt");
            File.WriteAllText(path, text);
            return new System.Uri(path).AbsoluteUri;
        }

        [Fact]
        public void DownloadReportsProgressThenCompletesWithTheText()
        {
            var (events, texts) = ListenToDownloads();
            // DownloadFile only starts the transfer: DownloadInProgress is set at once, and the
            // events arrive as frames are stepped.
            FileDownloader.Instance.DownloadFile("app_config", FileType.JSON, TempFile("app_config", "{\"tutorial\":\"v1\"}"), false, false);
            Assert.True(Globals.DownloadInProgress);

            // StepUntil reports whether completion came; at least one progress event must also
            // have named the file and its JSON type.
            Assert.True(EngineHost.StepUntil(() => events.Contains("complete app_config")));
            Assert.Contains("progress app_config JSON", events);
            Assert.Equal(new[] { "{\"tutorial\":\"v1\"}" }, texts);
            Assert.False(Globals.DownloadInProgress);
        }

        [Fact]
        public void DownloadOfAMissingFileFails()
        {
            var (events, _) = ListenToDownloads();
            // A file URI to a path that does not exist makes the request fail. The failed event
            // arrives, no completion does, and the in-progress flag is cleared.
            FileDownloader.Instance.DownloadFile("missing", FileType.Bundle, "file:///no/such/mivarel/file.json", false, false);

            Assert.True(EngineHost.StepUntil(() => events.Contains("failed missing")));
            Assert.DoesNotContain("complete missing", events);
            Assert.False(Globals.DownloadInProgress);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StopDownloadEndsItUnlessASceneLoadForgotIt(bool sceneLoaded)
        {
            var (events, _) = ListenToDownloads();
            // Next only has to exist as a scene name for LoadScene below.
            EngineHost.RegisterScene("Next", null);
            FileDownloader downloader = FileDownloader.Instance;
            EngineHost.Step(); // its Start
            downloader.DownloadFile("squad", FileType.JSON, TempFile("squad", "<hash/>"), false, false);
            if (sceneLoaded)
                SceneManager.LoadScene("Next");

            // StopDownload takes the file name and type joined as squad_JSON. Without a scene load
            // it ends the transfer, so no completion arrives. After LoadScene the file is expected
            // to complete anyway.
            downloader.StopDownload("squad_JSON");
            Assert.False(Globals.DownloadInProgress);
            // The 1f bounds the wait, so a stopped download makes StepUntil return false instead
            // of stepping on.
            Assert.Equal(sceneLoaded, EngineHost.StepUntil(() => events.Contains("complete squad"), 1f));
        }

        [Fact]
        public void BroadcastsReachTheListenersOfTheirArguments()
        {
            // No helper object exists before the first listener; adding one is expected to create
            // the MessengerHelper GameObject.
            Assert.Null(GameObject.Find("MessengerHelper"));
            var heard = new List<string>();
            System.Action none = () => heard.Add("none");
            Messenger.AddListener("Test.none", none);
            Assert.NotNull(GameObject.Find("MessengerHelper"));
            Messenger.AddListener<Tactics>("Test.one", t => heard.Add("one " + t));
            Messenger.AddListener<string, int>("Test.two", (a, b) => heard.Add("two " + a + b));
            Messenger.AddListener<string, int, bool>("Test.three", (a, b, c) => heard.Add("three " + a + b + c));

            // A broadcast with no listeners must neither throw nor add anything.
            Messenger.Broadcast("Test.nobody");
            Messenger.Broadcast("Test.none");
            Messenger.Broadcast("Test.one", Tactics.Attacking);
            Messenger.Broadcast("Test.two", "a", 2);
            Messenger.Broadcast("Test.three", "b", 3, true);
            Messenger.RemoveListener("Test.none", none);
            Messenger.Broadcast("Test.none");

            // Entries follow broadcast order, and the bool prints as True through string
            // concatenation. The second Test.none adds nothing because its listener was removed.
            Assert.Equal(new[] { "none", "one Attacking", "two a2", "three b3True" }, heard);
        }

        [Fact]
        public void ServerAnswersAreReadIntoTheirHashClasses()
        {
            // Answers have a hash root and hyphenated element names that the result classes map to
            // their own fields, e.g. coin 500 to coinCount and treatment 3 to healthCount.
            var home = (UserDeatailHome)XMLUtility.ObjectFromXML("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<hash><responseCode>200</responseCode>" +
                "<user-details><manager-name>Ann</manager-name><money>10000</money><coin>500</coin><treatment>3</treatment><morale>2</morale><rest>1</rest></user-details></hash>",
                typeof(UserDeatailHome));
            Assert.Equal(("Ann", 500, 10000, 3, 2, 1), (home.userData.managerName, home.userData.coinCount, home.userData.moneyCount,
                home.userData.healthCount, home.userData.moraleCount, home.userData.restCount));

            // Lists arrive doubly nested (league-list in league-list, club-list in club-list).
            // is-locked true becomes lockStatus, and a club with no name element gets a null
            // clubName.
            var tournament = (TournamentDetails)XMLUtility.ObjectFromXML("<hash><responseCode>200</responseCode><user-coins>500</user-coins>" +
                "<league-list><league-list><id>league-2</id><name>Second</name><price>200</price><is-locked>true</is-locked>" +
                "<club-list><club-list><id>c1</id><name>Rovers</name><is-show>true</is-show></club-list><club-list><id>c2</id></club-list></club-list>" +
                "</league-list></league-list><state-list><state-list><id>s1</id><name>Texas</name></state-list></state-list></hash>", typeof(TournamentDetails));
            LeagueData league = Assert.Single(tournament.allLeagues);
            Assert.Equal(("league-2", 200, true, 500), (league.leagueID, league.price, league.lockStatus, tournament.userCoin));
            Assert.Equal(new[] { "Rovers", null }, league.allClubs.ConvertAll(c => c.clubName));
            Assert.Equal("Texas", Assert.Single(tournament.allStates).StateName);

            var money = (MoneyDetails)XMLUtility.ObjectFromXML("<hash><responseCode>200</responseCode><money><money><id>m1</id>" +
                "<quantity>1000</quantity><price>20</price></money></money></hash>", typeof(MoneyDetails));
            // Money pack quantity and price are kept as strings, not numbers.
            Assert.Equal(("1000", "20"), (money.allMoney[0].quantityValue, money.allMoney[0].priceValue));

            // A non-200 answer still maps: code 409 and its message are read, and the coin arrives
            // as text in the first useraccount entry.
            var records = (AchievementDetails)XMLUtility.ObjectFromXML("<hash><responseCode>409</responseCode><responseMessage>Collected</responseMessage>" +
                "<user-details><coin>550</coin></user-details><achievements><achievement><id>ach-1</id><reward-points>50</reward-points>" +
                "<unlock>true</unlock><is-redeemed>true</is-redeemed></achievement></achievements></hash>", typeof(AchievementDetails));
            Assert.Equal((409, "Collected", "550"), (records.responseCode, records.responseMsg, records.useraccount[0].coin));
            Assert.True(records.allAchievement[0].unlockStatus && records.allAchievement[0].redeemStatus);

            // A squad answer needs no responseCode. x-axis 3 becomes x, and player-image and
            // condition-message become image and restMessage.
            var squad = (SquadPlayerDetails)XMLUtility.ObjectFromXML("<hash><formation>4-4-2</formation><players><player><id>player-1</id>" +
                "<role>GK</role><current-role>GK</current-role><x-axis>3</x-axis><y-axis>0</y-axis><player-image>p-101.png</player-image>" +
                "<condition-message>Player is fit.</condition-message></player></players></hash>", typeof(SquadPlayerDetails));
            Assert.Equal(("4-4-2", "player-1", "GK", 3), (squad.formation, squad.allSquadPlayer[0].id, squad.allSquadPlayer[0].actualRole, squad.allSquadPlayer[0].x));
            Assert.Equal(("p-101.png", "Player is fit."), (squad.allSquadPlayer[0].image, squad.allSquadPlayer[0].restMessage));
        }

        [Theory]
        [InlineData("{\"responseCode\":501,\"responseMessage\":\"Invalid token\"}")]
        [InlineData("<answer><responseCode>200</responseCode></answer>")]
        [InlineData("")]
        [InlineData(null)]
        public void TextThatIsNotTheHashXmlGivesNull(string text)
        {
            // JSON, XML with a different root, empty text and null must all give null rather than
            // throw.
            Assert.Null(XMLUtility.ObjectFromXML(text, typeof(LockedLagueBuyDetail)));
        }
    }
}
