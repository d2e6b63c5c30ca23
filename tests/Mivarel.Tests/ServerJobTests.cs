/*
 * Drives the game's UI components against the running game server from ServerFixture, stepping the
 * engine host and then checking both what the screens show and what the server holds. The
 * constructor resets the host, sets the sign-in token and builds the FKManager (error popup,
 * purchase manager) and FkHomeUI that the tested screens report to. Helper builders put up one
 * screen with Globals filled in. Each test then calls the screen's handler, waits until the engine
 * settles, and compares the popup, Globals and server values. The server is shared across the
 * class, so tests read its coin count first and assert on the change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Mivarel.Tests.TestScene;

namespace Mivarel.Tests
{
    /// <summary>What talks to the game server: the locked league, records, a coin pack, the player profile and the daily reward.</summary>
    public class ServerJobTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Put into Globals.userIDToken by the constructor. Tests that swap it for null expect the
        /// server to answer 501, which signs the player out or yields an unusable reply.
        /// </summary>
        const string Token = "mivarel-demo-token";
        /// <summary>
        /// Shared by every test of the class through IClassFixture. League locks, redeemed
        /// achievements and coins persist from test to test, so the tests never assume starting
        /// values.
        /// </summary>
        readonly ServerFixture server;
        /// <summary>
        /// Built anew for each test. Tests read its error popup and loading screen to see how a
        /// request ended.
        /// </summary>
        readonly FKManager fk;
        /// <summary>
        /// Shows the coin, health and money totals that a successful request updates.
        /// </summary>
        readonly FkHomeUI home;

        public ServerJobTests(ServerFixture server)
        {
            this.server = server;
            // Runs before anything is built, so the objects below go into a freshly reset host.
            EngineHost.Reset();
            Globals.userIDToken = Token;
            fk = Wired<FKManager>("FKManager", f =>
            {
                // The popup is a child of FKManager and starts hidden. Popup reports null until a
                // handler shows it.
                f.errorPopup = Wired<Error_PopUpHandler>("ErrorPopup", null, f.transform);
                f.errorPopup.gameObject.SetActive(false);
                f.fkPurchaseManager = Part<FkPurchaseManager>(f, "PurchaseManager");
            });
            // The empty screens array is replaced by ProfileScreen in the tests that open home
            // screens.
            home = Wired<FkHomeUI>("FkHomeUI", h => { h.coinAnimator = Part<Animator>(h, "CoinAnimation"); h.screens = new GameObject[0]; });
        }

        /// <summary>As the Inspector would: each text, image and object field gets its own child, then setup sets the rest.</summary>
        static T Wired<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component => TestScene.Make<T>(name, c =>
        {
            // Only public instance fields are wired. A GameObject field gets a bare child named
            // after the field, and a TextMeshProUGUI or Image field gets such a child carrying
            // that component. For example, a GameObject field loadingScreen becomes a child named
            // loadingScreen. Fields of other types, such as arrays, Animator or Sprite, are left
            // for setup.
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, TestScene.Child(c.transform, f.Name));
                else if (f.FieldType == typeof(TextMeshProUGUI) || f.FieldType == typeof(Image))
                    f.SetValue(c, TestScene.Child(c.transform, f.Name).AddComponent(f.FieldType));
            // Setup runs after the automatic wiring, so it can overwrite a wired field or add
            // parts under the wired children.
            setup?.Invoke(c);
        }, parent);

        /// <summary>
        /// Returns one entry per direct child, in child order, holding that child's T component.
        /// </summary>
        static T[] Items<T>(GameObject parent) => Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).GetComponent<T>()).ToArray();
        /// <summary>
        /// Fails the test if StepUntil reports that the condition was not reached.
        /// </summary>
        static void Wait(Func<bool> done) => Assert.True(EngineHost.StepUntil(done));
        /// <summary>
        /// Null while the error popup is hidden, otherwise its message text.
        /// </summary>
        string Popup => fk.errorPopup.gameObject.activeSelf ? fk.errorPopup.msg_Text.text : null;
        /// <summary>
        /// Read takes the server state's lock, so the count is not read mid-update.
        /// </summary>
        int ServerCoins => server.Read(s => s.Manager.Coins);

        // The league screen (LeagueChanger's list under leagueHead) moved to league `no`, whose lock is tapped to open the locked league screen.
        LocakedLeagueHandler LockedLeague(int no, out InitialFlowManager flow, out GameObject head)
        {
            // A league with a price above zero is locked. Its trophy URL is URL_BASE plus
            // /images/leagues/<id>.png, and every club is marked as shown.
            LeagueData League(string id, string name, int price, params string[] clubs) => new LeagueData { leagueID = id, leagueName = name, price = price,
                lockStatus = price > 0, leagueTrophyImg = Constants.URL_BASE + "/images/leagues/" + id + ".png", allClubs = clubs.Select(c => new ClubData { clubName = c, isClubShow = true }).ToList() };
            // With 500 coins, league-2 at 200 is affordable and league-3 at 5000 is not. This is
            // what separates the bought case from the refused-before-request case.
            Globals.tournamentDetails = new TournamentDetails { userCoin = 500, allLeagues = new List<LeagueData> {
                League("league-1", "Premier League", 0, "Rovers"), League("league-2", "Champions League", 200, "Lions", "Eagles"), League("league-3", "Legends League", 5000, "Kings") } };
            // One 4x4 texture per league, and both lists point to the same List object.
            Globals.leagueTrophyImages = Globals.leagueLogoImages = Enumerable.Range(0, 3).Select(_ => new Texture2D(4, 4)).ToList();
            var screen = new GameObject("LeagueScreen");
            // The league screen is second of three; buying should move the flow to the third,
            // SelectClub.
            flow = TestScene.Make<InitialFlowManager>("InitialFlow", f => f.screens = new[] { new GameObject("StateScreen"), screen, new GameObject("ClubScreen") });
            flow.SetState(EInitialScreens.SelectLeague);
            // Each league item gets a Lock_Image child with a Button, which the test clicks to
            // open the locked screen.
            var item = Wired<LeagueMenuItem>("LeagueMenuItem", i => TestScene.Child(i.transform, "Lock_Image").AddComponent<Button>());
            var leagueHead = head = TestScene.Child(screen.transform, "LeagueHead");
            var club = Wired<LockedClubMenuItem>("LockedClubMenuItem");
            // The locked-league handler sits under the league screen, hidden until a lock is
            // tapped. It receives leagueHead so it can update the list after a purchase.
            var handler = Wired<LocakedLeagueHandler>("LockedLeagueScreen", h => { h.lockedclubPrefab = club.gameObject; h.leagueHead = leagueHead; }, screen.transform);
            handler.gameObject.SetActive(false);
            var changer = Wired<LeagueChanger>("LeagueChanger", c =>
            {
                c.leaguePrefab = item.gameObject; c.leagueParent = leagueHead; c.lockedLeagueScreen = handler;
                c.league_logos = c.league_trophies = new Sprite[0];
            }, screen.transform);
            // The lines after this step expect the league items to exist under leagueHead, one
            // child per league in list order.
            EngineHost.Step();
            // Each right-key press moves one league. For example, no = 1 leaves Champions League
            // current.
            for (int i = 0; i < no; i++) changer.RightKeyPressed();
            leagueHead.transform.GetChild(no).Find("Lock_Image").GetComponent<Button>().OnPointerClick(new PointerEventData());
            Assert.True(handler.gameObject.activeSelf);
            // The trophy is fetched from the server through the proxy. Its blank png is 4 pixels
            // wide, unlike the local 4x4 placeholders only by being a fetched sprite.
            Wait(() => handler.LeagueImage.sprite != null);
            Assert.Equal(4, handler.LeagueImage.sprite.texture.width); // the server's blank png
            return handler;
        }

        [Fact]
        public void LockedLeagueListsItsClubsAndIsBought()
        {
            var screen = LockedLeague(1, out var flow, out var head);
            Assert.Equal(new[] { "Lions", "Eagles" }, Items<LockedClubMenuItem>(screen.clubParent).Select(c => c.clubName.text));
            // The price label keeps its two leading spaces; the coin label reads userCoin from
            // tournamentDetails.
            Assert.Equal(("Champions League", "  Buy 200", "500 Coins"), (screen.leagueName.text, screen.leagueAmount.text, screen.userCoin.text));
            int coins = ServerCoins;

            // A successful purchase takes 200 coins on the server and unlocks league-2 there. It
            // also updates Globals, selects the league and moves the flow to club selection.
            screen.BuyLockedLeague();
            Wait(() => flow.currentState == EInitialScreens.SelectClub);
            Assert.Equal("You have successfully bought this league.", Popup);
            Assert.False(fk.loadingScreen.activeSelf);
            Assert.False(server.Read(s => s.League("league-2").Locked));
            Assert.Equal(coins - 200, ServerCoins);
            Assert.False(Globals.tournamentDetails.allLeagues[1].lockStatus);
            Assert.Equal(("league-2", 1, false), (Globals.leagueID, Globals.leagueNo, Globals.lockStatusLeague));
            Assert.Same(Globals.tournamentDetails.allLeagues[1], Globals.selectedLeague);
            // Items are found by leagueID names. Only the bought league loses its lock image.
            Assert.False(head.transform.Find("league-2/Lock_Image").gameObject.activeSelf);
            Assert.True(head.transform.Find("league-3/Lock_Image").gameObject.activeSelf);
        }

        [Theory]
        [InlineData(2, Token, Constants.LESS_COINTOBUY_LEAGUE, false)] // 5000 > 500 coins: refused before any request
        [InlineData(1, null, null, true)]                              // no token: the server's 501 signs out
        public void LockedLeagueRefused(int no, string token, string message, bool signedOut)
        {
            var screen = LockedLeague(no, out var flow, out _);
            string id = Globals.leagueID;
            // Recorded before the attempt so the test can show that the server's lock is untouched
            // either way.
            bool locked = server.Read(s => s.League(id).Locked);
            Globals.userIDToken = token;

            screen.BuyLockedLeague();
            // A pending request right after the call is what tells a server refusal apart from a
            // local one.
            Assert.Equal(signedOut, EngineHost.pendingWebRequests > 0);
            Wait(() => EngineHost.quitRequested == signedOut && EngineHost.pendingWebRequests == 0);
            Assert.Equal(message, Popup);
            // Signing out writes PREFS_LOGOUTVALUE under PREFS_LOGOUT; otherwise GetString returns
            // its empty default.
            Assert.Equal(signedOut ? Constants.PREFS_LOGOUTVALUE : "", PlayerPrefs.GetString(Constants.PREFS_LOGOUT));
            Assert.Equal(EInitialScreens.SelectLeague, flow.currentState);
            Assert.Equal(locked, server.Read(s => s.League(id).Locked));
        }

        // The records screen lists Globals.achievementDetails when it opens.
        RecordMenuItem[] Records()
        {
            // The description is the heading with "!" appended, which the records test checks.
            Achievement A(string id, string name, string reward, int points, int required, bool unlocked, bool redeemed) => new Achievement { id = id, heading = name,
                description = name + "!", amount = reward, currentPoints = points, pointsRequired = required, unlockStatus = unlocked, redeemStatus = redeemed };
            // ach-1 is unlocked and uncollected, ach-2 is already redeemed with 4 of 2 points, and
            // ach-3 is locked at 1 of 3.
            Globals.achievementDetails = new AchievementDetails { allAchievement = new List<Achievement> {
                A("ach-1", "First Win", "50", 1, 1, true, false), A("ach-2", "First Goal", "20", 4, 2, true, true), A("ach-3", "Hat-trick Hero", "100", 1, 3, false, false) } };
            var prefab = Wired<RecordMenuItem>("RecordPrefab");
            return Items<RecordMenuItem>(Wired<Record_Manager>("RecordScreen", m => m.recordPrefab = prefab.gameObject).recordParent);
        }

        [Fact]
        public void RecordsListAchievementsAndCollectOne()
        {
            var items = Records();
            Assert.Equal(new[] { "First Win", "First Goal", "Hat-trick Hero" }, items.Select(r => r.heading_Text.text));
            Assert.Equal(("Hat-trick Hero!", "100"), (items[2].discription_Text.text, items[2].amount_Text.text));
            // ach-2 shows 2/2 rather than 4/2, and its fill is 1, so progress is capped at the
            // requirement.
            Assert.Equal(new[] { "1/1", "2/2", "1/3" }, items.Select(r => r.progress_Text.text));
            Assert.Equal(new[] { 1f, 1f, 1f / 3 }, items.Select(r => r.progress_Image.fillAmount));
            Assert.Equal(new[] { false, false, true }, items.Select(r => r.lockObject.activeSelf));
            // Only the redeemed ach-2 hides its collect button; the locked ach-3 still shows one,
            // which the refusal test uses.
            Assert.Equal(new[] { true, false, true }, items.Select(r => r.collectButton.activeSelf));
            int coins = ServerCoins;

            // Collecting ach-1 adds its 50 on the server, in Globals.coin_Count and in the home
            // coin text. It also plays the +50 coin animation and marks the achievement redeemed.
            items[0].CollectRecord();
            Wait(() => !items[0].collectButton.activeSelf);
            Assert.Equal(coins + 50, ServerCoins);
            Assert.Equal(coins + 50, Globals.coin_Count);
            Assert.Equal((coins + 50).ToString(), home.coinText.text);
            Assert.Equal("+50", home.coinAnimationText.text);
            Assert.Contains("Play", home.coinAnimator.triggers);
            Assert.True(server.Read(s => s.Achievement("ach-1").Redeemed));
        }

        [Theory]
        [InlineData(false, 0, Token, Constants.NOINTERNET)]
        [InlineData(true, 2, Token, "This achievement is still locked.")]
        [InlineData(true, 0, null, "Something went wrong.")] // no token: the server's 501 text is no achievement list
        public void CollectingARecordRefused(bool online, int index, string token, string message)
        {
            // Set before the screen is built, so the collect call already sees no connection.
            if (!online) EngineHost.internetReachability = NetworkReachability.NotReachable;
            var item = Records()[index];
            AchievementDetails shown = Globals.achievementDetails;
            int coins = ServerCoins;
            Globals.userIDToken = token;

            item.CollectRecord();
            Assert.Equal(online, EngineHost.pendingWebRequests > 0);
            Wait(() => Popup != null);
            Assert.Equal(message, Popup);
            Assert.False(fk.loadingScreen.activeSelf);
            Assert.True(item.collectButton.activeSelf);
            Assert.Equal(coins, ServerCoins);
            // Assert.Same shows that a failed collect leaves the achievement list object in place
            // rather than replacing it.
            Assert.Same(shown, Globals.achievementDetails);
        }

        [Fact]
        public void CoinPackIsAddedOnlyWhenPaid()
        {
            var shop = TestScene.Make<BuyCoins>("BuyCoins");
            Globals.coin_Count = 7;
            int coins = ServerCoins;

            // With the store reporting unpaid, no request goes out and both the local and server
            // coins stay as they were.
            shop.BuyRequiredPack(100);
            Assert.Equal(0, EngineHost.pendingWebRequests);
            Assert.Equal("The purchase was not completed.", Popup);
            Assert.Equal((7, coins), (Globals.coin_Count, ServerCoins));

            // The finally block resets the store, so later tests see an unpaid store again.
            BillingStore.SetPaidForTest(true);
            try
            {
                shop.BuyRequiredPack(100);
                Wait(() => home.coinText.text == (coins + 100).ToString());
            }
            finally { BillingStore.SetPaidForTest(false); }
            Assert.Equal(coins + 100, ServerCoins);
            // The totals come from the server, not from adding to the local 7. If the server held
            // 600, coin_Count becomes 700, not 107.
            Assert.Equal((coins + 100, coins + 100), (Globals.coin_Count, Globals.userCoinDetail.userCoins.coin));
            Assert.False(fk.loadingScreen.activeSelf);
        }

        // The profile screen, hidden until FkHomeUI opens it, among the home screens.
        PlayerProfileData ProfileScreen(GameObject squadScreen = null)
        {
            var screen = new GameObject("PlayerProfileScreen");
            screen.SetActive(false);
            // The profile screen is fourth among the home screens. A caller may pass a real squad
            // screen as the third.
            home.screens = new[] { new GameObject("Home"), new GameObject("TransferCentre"), squadScreen ?? new GameObject("SquadSetUpScreen"), screen };
            return Wired<PlayerProfileData>("PlayerProfile", p =>
            {
                // Five star images under rating, which the rating row fills as enabled or
                // disabled.
                for (int i = 0; i < 5; i++) Part<Image>(p.rating.transform, "Star" + i);
                // The add-more buttons in order: treatment, morale, rest. They are shown only when
                // the profile comes from the squad.
                p.AddMoreButton = new[] { TestScene.Child(p.transform, "AddTreatment"), TestScene.Child(p.transform, "AddMorale"), TestScene.Child(p.transform, "AddRest") };
            }, screen.transform);
        }

        /// <summary>The squad screen, shown, with the server's player-2 and player-3 (at full values); the test taps a row.</summary>
        PlayerProfileData SquadProfile()
        {
            // Only treatment, morale and condition vary. Endurance 52 is what a treatment later
            // raises.
            SquadPlayer P(string id, string treatment, string morale, string condition) => new SquadPlayer { id = id, knownName = "Rob Stone", jerseyNumber = "4", actualRole = "DF",
                endurance = "52", treatment = treatment, morale = morale, condition = condition, age = "24", nationality = "England", speciality = "Tackling", height = "183", weight = "9",
                foot = "Left", rating = "3", image = Constants.URL_BASE + "/images/players/p-102.png",
                healthMessage = "Player has a minor knock.", moraleMessage = "Player is content.", restMessage = "Player needs some rest." };
            // player-2 has room to improve; player-3 is at 100 in all three, which the add-more
            // refusal test needs.
            Globals.squadPlayerDetails = new SquadPlayerDetails { allSquadPlayer = new List<SquadPlayer> { P("player-2", "40", "55", "60"), P("player-3", "100", "100", "100") } };
            PlayerProfileData profile = ProfileScreen(TestScene.SquadScreen().gameObject);
            // Opening the squad screen and stepping once fills Globals.allplayerListObject with
            // one row per squad player.
            home.OpenSquadSetupScreen();
            EngineHost.Step();
            return profile;
        }

        static void Tap(GameObject row) => row.GetComponent<Button>().OnPointerClick(new PointerEventData());

        /// <summary>
        /// An image with no sprite gives null in the result instead of throwing.
        /// </summary>
        static string[] Sprites(params Image[] images) => images.Select(i => i.sprite?.name).ToArray();

        [Fact]
        public void ProfileFromTransferCentreShowsPlayerWithoutAddMore()
        {
            // Height "8" is expected to show as an empty label, and rating 4 lights four of the
            // five stars.
            Globals.playerProfileTransferDetails = new PlayerProfileTransferDetails { playerProfile = new PlayerProfile { name = "Leo Marsh", age = "21",
                nationality = "Wales", speciality = "Pace", height = "8", weight = "75", foot = "Right", treatment = "80", morale = "35", condition = "100", rating = 4,
                moraleMessage = "Player is unhappy.", healthMessage = "Player is fit.", restMessage = "Player is fresh." } };
            // A 6x6 texture, checked with Assert.Same, so the test can tell it apart from the
            // 4-pixel server png.
            Globals.playerProfileImage = new Texture2D(6, 6);
            var p = ProfileScreen();

            // Opening from the transfer centre first makes the profile hide all three add-more
            // buttons.
            home.OpenTransferScreen();
            home.OpenPlayerProfileScreen();
            Assert.True(p.isActiveAndEnabled);
            Assert.All(p.AddMoreButton, b => Assert.False(b.activeSelf));
            Assert.Equal(new[] { "Leo Marsh", "21", "Wales", "Pace", "", "75", "Right", "80%", "35%", "100%", "Player is unhappy.", "Player is fit.", "Player is fresh." },
                new[] { p.name, p.age, p.nationality, p.speciality, p.height, p.weight, p.foot, p.treatmentValue, p.moraleValue, p.conditionValue, p.moraleText, p.healthText, p.restText }.Select(t => t.text));
            // Each percentage fills its bar at value/100, so 80 gives .8.
            Assert.Equal(new[] { .8f, .35f, 1f }, new[] { p.treatmentFillBar, p.moraleFillBar, p.conditionFillBar }.Select(i => i.fillAmount));
            Assert.Equal(new[] { "rating_enable", "rating_enable", "rating_enable", "rating_enable", "rating_disable" }, Sprites(Items<Image>(p.rating)));
            Assert.Same(Globals.playerProfileImage, p.image.sprite.texture);
        }

        [Fact]
        public void ProfileFromASquadRowAddsTreatmentFromTheServer()
        {
            var p = SquadProfile();
            // Row 0 is player-2. The tap records squadsetup as the previous screen and shows the
            // profile.
            Tap(Globals.allplayerListObject[0]);
            Assert.Equal((FkHomeUI.EFkHomeScreens.squadsetup, FkHomeUI.EFkHomeScreens.PlayerProfile), (home.prevScreen, home.currentScreen));
            Assert.True(p.isActiveAndEnabled);
            Assert.All(p.AddMoreButton, b => Assert.True(b.activeSelf));
            Assert.Equal(("Rob Stone", "24", "England", "Tackling", "183", "", "Left"), (p.name.text, p.age.text, p.nationality.text, p.speciality.text, p.height.text, p.weight.text, p.foot.text));
            Assert.Equal(("40%", "55%", "60%", "Player has a minor knock."), (p.treatmentValue.text, p.moraleValue.text, p.conditionValue.text, p.healthText.text));
            // Treatment 40 uses bar_2, while morale 55 and condition 60 use bar_3.
            Assert.Equal(new[] { "bar_2", "bar_3", "bar_3" }, Sprites(p.treatmentFillBar, p.moraleFillBar, p.conditionFillBar));
            Wait(() => p.image.sprite != null);
            Assert.Equal(4, p.image.sprite.texture.width); // the server's blank png

            // The server raises player-2's treatment from 40 to 60 and leaves the manager's
            // treatment count at 2. The screen then takes these values.
            p.ConMorTreatButtonClick("treatment");
            Wait(() => p.treatmentValue.text != "40%");
            Assert.Equal((60, 2), server.Read(s => (s.Player("player-2").Treatment, s.Manager.Treatment)));
            Assert.Equal(("60%", .6f, "Player has a minor knock."), (p.treatmentValue.text, p.treatmentFillBar.fillAmount, p.healthText.text));
            Assert.Equal(new[] { "bar_3", "bar_3", "bar_3" }, Sprites(p.treatmentFillBar, p.moraleFillBar, p.conditionFillBar));
            Assert.Equal(("2", 2, "10000"), (home.healthText.text, Globals.health_Count, home.moneyText.text));
            Scrolling row = Globals.allplayerListObject[0].GetComponent<Scrolling>();
            var ground = Globals.addPlayerListObjectGround[0].GetComponent<PlayerPositionDragged>();
            // The same answer raises endurance from 52 to 58 on the squad row, its bar (0.58) and
            // the pitch marker, and writes both values back into Globals.
            Assert.Equal(("58", "60", .58f), (row._playerEndurance, row._playerInjury, row.enduranceBar.fillAmount));
            Assert.Equal(("60", "endurance_bar_yellow"), (ground.heath, ground.endurance.sprite.name));
            Assert.Equal(("60", "58"), (Globals.squadPlayerDetails.allSquadPlayer[0].treatment, Globals.squadPlayerDetails.allSquadPlayer[0].endurance));
            Assert.Equal("60", Globals.squadPlayerProfile.PlayerInjuries);

            home.OpenSquadSetupScreen();
            // The row keeps the updated value, so a second tap shows 60% rather than the original
            // 40%.
            Tap(Globals.allplayerListObject[0]); // opened again: the values the add more button brought
            Assert.Equal("60%", p.treatmentValue.text);
        }

        [Theory]
        [InlineData("treatment")]
        [InlineData("morale")]
        [InlineData("rest")]
        public void AddMoreAtFullValueSendsNothing(string type)
        {
            var p = SquadProfile();
            Tap(Globals.allplayerListObject[1]);
            // Waits for the profile image download, so the count checked next covers only the
            // add-more click.
            Wait(() => EngineHost.pendingWebRequests == 0);

            p.ConMorTreatButtonClick(type);
            // At full value the click sends nothing and shows FULLENDURANCE.
            Assert.Equal(0, EngineHost.pendingWebRequests);
            Assert.Equal(Constants.FULLENDURANCE, Popup);
        }

        // The reward scene: camera behind the ball looking down at it, a target named `target` just in front of it.
        (Reward_Ball ball, GameObject instructions) RewardScene(string target, float z = -20)
        {
            // The reward ranges are centre 10 to 11 and corner 30 to 31; the expected texts use
            // the lower bounds.
            Globals.dailyRewardDetail = new DailyRewardDetail { minCenterGoal = 10, maxCenterGoal = 11, minCornerGoal = 30, maxCornerGoal = 31 };
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            // The camera sits 3 up and 4.33 behind the ball's z and is pitched 30 degrees down, so
            // a swipe up on screen kicks toward +z.
            cam.transform.position = new Vector3(0, 3, z - 4.33f);
            cam.transform.rotation = Quaternion.Euler(30, 0, 0);
            if (target != null)
            {
                var t = new GameObject(target);
                // The target is a 6 by 6 collider, 0.2 thick, placed one unit in front of the ball
                // and named after the region it stands for.
                t.AddComponent<BoxCollider>().size = new Vector3(6, 6, 0.2f);
                t.transform.position = new Vector3(0, 1, z + 1);
            }
            var go = new GameObject("Sphere");
            // The ball starts inactive; the first tap on the canvas activates it.
            go.SetActive(false);
            go.AddComponent<SphereCollider>();
            go.AddComponent<Rigidbody>();
            var ball = go.AddComponent<Reward_Ball>();
            // A single spawn point, so the ball always starts at (0, 0.5, z).
            ball.randomBallPosition = new[] { new Vector3(0, 0.5f, z) };
            ball.popUpScreen = new GameObject("RewardPopup");
            ball.textPopUpScreen = Part<TextMeshProUGUI>(ball.popUpScreen.transform, "Text");
            ball.popUpScreen.SetActive(false);
            // The canvas receives the ball to activate. Its instruction screen is a wired child
            // that the tap hides.
            var canvas = Wired<Reward_Canvas_Ball>("RewardCanvas", c => c.soccerBall = go);
            return (ball, canvas.instructionScreen);
        }

        /// <summary>A tap (leaves the instructions), then a quick swipe up from the ball.</summary>
        static void Kick()
        {
            EngineHost.mousePosition = new Vector3(640, 360);
            // The first press and release is the tap that leaves the instructions.
            EngineHost.PressMouse(0); EngineHost.Step(); EngineHost.ReleaseMouse(0); EngineHost.Step();
            EngineHost.PressMouse(0); EngineHost.Step();
            // Moving from y 360 to y 720 before release makes a 360-pixel upward swipe, which
            // launches the ball.
            EngineHost.mousePosition = new Vector3(640, 720);
            EngineHost.ReleaseMouse(0); EngineHost.Step();
        }

        [Fact]
        public void DailyRewardKickIntoTheGoalIsPostedAndGoesHome()
        {
            // Registers the home scene, so closing the popup can load it; the test finds it by its
            // FKHomeScreen object.
            EngineHost.RegisterScene("FKHome", () => new GameObject("FKHomeScreen"));
            var (ball, instructions) = RewardScene("Back");
            EngineHost.Step();
            Assert.True(instructions.activeSelf);
            Assert.False(ball.gameObject.activeSelf);

            Kick();
            Assert.False(instructions.activeSelf);
            Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 0);
            // The popup is not up 1.5 seconds after the kick but is up by 2.5 seconds.
            EngineHost.RunFor(1.5f);
            Assert.False(ball.popUpScreen.activeSelf);
            EngineHost.RunFor(1f);
            Assert.True(ball.popUpScreen.activeSelf);
            Assert.Equal("You Won 10 coins", ball.textPopUpScreen.text);
            int coins = ServerCoins;

            // Closing the popup posts the reward, adding the 10 coins on the server, and then
            // loads the home scene.
            ball.PopUpCloseButton();
            Wait(() => GameObject.Find("FKHomeScreen") != null);
            Assert.Equal(coins + 10, ServerCoins);
            Assert.True(Globals.isBackFromRewadScene);
            // Unity's equality reports a destroyed object as null, so the ball is gone with the
            // reward scene.
            Assert.True(ball == null);
        }

        [Theory]
        [InlineData("Left", -20, "You Won 30 coins")]
        [InlineData("Right", -20, "You Won 30 coins")]
        [InlineData("Wall", -13, Constants.BETTERLUCKNEXTTIME)]
        [InlineData(null, -13, "You Won 10 coins")]             // stops past z = -12.5
        [InlineData(null, -20, Constants.BETTERLUCKNEXTTIME)]   // stops short of it
        public void DailyRewardByWhereTheBallGoes(string target, float z, string text)
        {
            var (ball, _) = RewardScene(target, z);
            Kick();
            EngineHost.RunFor(3f);
            Assert.True(ball.popUpScreen.activeSelf);
            Assert.Equal(text, ball.textPopUpScreen.text);
            // Hiding the popup and running on checks that it is never raised a second time.
            ball.popUpScreen.SetActive(false);
            EngineHost.RunFor(3f);
            Assert.False(ball.popUpScreen.activeSelf); // shown once, also for a ball that stops on its own
        }

        [Theory]
        [InlineData(Token, false)] // no https_proxy: the post fails
        [InlineData(null, true)]   // no token: the server's 501 signs out
        public void DailyRewardNotPosted(string token, bool signedOut)
        {
            EngineHost.RegisterScene("FKHome", () => new GameObject("FKHomeScreen"));
            var (ball, _) = RewardScene("Back");
            Kick();
            EngineHost.RunFor(3f);
            Globals.userIDToken = token;
            // Saved and restored in finally, so later tests in the class still reach the server
            // through the proxy.
            string proxy = Environment.GetEnvironmentVariable("https_proxy");
            if (!signedOut) Environment.SetEnvironmentVariable("https_proxy", null);
            try
            {
                ball.PopUpCloseButton();
                Wait(() => signedOut ? EngineHost.quitRequested : Popup != null);
            }
            finally { Environment.SetEnvironmentVariable("https_proxy", proxy); }
            Assert.Equal(signedOut ? null : "Something went wrong.", Popup);
            // After a sign-out the loading screen stays up; after a failed post it is hidden
            // behind the error popup.
            Assert.Equal(signedOut, fk.loadingScreen.activeSelf);
            EngineHost.Step();
            // Neither case loads the home scene, and the reward popup stays open.
            Assert.Null(GameObject.Find("FKHomeScreen"));
            Assert.True(ball.popUpScreen.activeSelf);
        }
    }
}
