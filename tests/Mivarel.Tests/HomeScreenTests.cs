/*
 * xUnit tests for the home screens: shop item lists, the squad setup screen with its list rows,
 * ground players and formation text, and the player stats panel. Each test builds only the objects
 * it needs through TestScene helpers, fills the static Globals data, and advances the engine with
 * EngineHost.Step so that frame-driven work (activation, destruction, collider overlaps) runs
 * before assertions. Drags are simulated by calling the pointer handlers directly in begin, drag
 * and end order. The constructor clears the shared static state each test depends on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Mivarel.Tests.TestScene;

namespace Mivarel.Tests
{
    public class HomeScreenTests
    {
        /// <summary>
        /// Set by SquadScene from the built screen, so the formation tests can read the text after
        /// later steps.
        /// </summary>
        TextMeshProUGUI formation;

        /// <summary>
        /// xUnit creates a new instance per test, so this runs before every test; the Globals lists
        /// and drag flag are static and would otherwise carry positions and a pending list drag
        /// from one test into the next.
        /// </summary>
        public HomeScreenTests()
        {
            EngineHost.Reset();
            foreach (IList list in new IList[] { Globals.stPositionIndex, Globals.AMLPositionIndex, Globals.MLPositionIndex, Globals.DMLPositionIndex, Globals.DCPositionIndex })
                list.Clear();
            Globals.movePlayerListDraggedObject = false;
        }

        /// <summary>
        /// Endurance bars are compared against these loaded sprites, so a colour name here must
        /// match a resource named endurance_bar_&lt;colour&gt;.
        /// </summary>
        static Sprite Bar(string colour) => Resources.Load<Sprite>("endurance_bar_" + colour);

        /// <summary>
        /// Builds a bare prefab carrying T with Price and Quantity text children, which is all the
        /// shop needs to instantiate and fill one row.
        /// </summary>
        static GameObject ShopItem<T>() where T : ShopItemData
        {
            var prefab = new GameObject(typeof(T).Name);
            var item = prefab.AddComponent<T>();
            item.priceText = Part<TextMeshProUGUI>(prefab, "Price");
            item.quantityText = Part<TextMeshProUGUI>(prefab, "Quantity");
            return prefab;
        }

        [Fact]
        public void ShopListsShowPriceAndQuantityAndAreDestroyed()
        {
            // One money, two treatment, one morale and one rest entry, giving the expected child
            // counts 1, 2, 1, 1 below.
            Globals.moneyDetails = new MoneyDetails { allMoney = new List<Money> { new Money { priceValue = "5", quantityValue = "1000" } } };
            Globals.treatmentDetails = new TreatmentDetails { allTreatment = new List<Treatment> { new Treatment { priceValue = "6", quantityValue = "2" }, new Treatment { priceValue = "9", quantityValue = "4" } } };
            Globals.moralDetails = new MoralDetails { allMoral = new List<Moral> { new Moral { priceValue = "7", quantityValue = "3" } } };
            Globals.restDetails = new RestDetails { allRest = new List<Rest> { new Rest { priceValue = "8", quantityValue = "1" } } };
            var shop = TestScene.Make<ShopData>("Shop", s =>
            {
                s.moneyPrefab = ShopItem<MoneyData>(); s.treamentPrefab = ShopItem<TreatmentData>();
                s.moralPrefab = ShopItem<MoraleData>(); s.restPrefab = ShopItem<RestData>();
                s.moneyScrollViewContent = new GameObject("Money"); s.treatmentScrollViewContent = new GameObject("Treatment");
                s.moralScrollViewContent = new GameObject("Morale"); s.restScrollViewContent = new GameObject("Rest");
            });
            // Each tuple pairs a create method with its content object, the expected row count and
            // the price and quantity of the last row; treatment expects 2 rows with "9"/"4", the
            // second entry, so rows must be added in list order.
            var lists = new (System.Action create, GameObject content, int count, string price, string quantity)[]
            {
                (shop.CreateMoneyData, shop.moneyScrollViewContent, 1, "5", "1000"), (shop.CreateTreatmentData, shop.treatmentScrollViewContent, 2, "9", "4"),
                (shop.CreateMoralData, shop.moralScrollViewContent, 1, "7", "3"), (shop.CreateRestData, shop.restScrollViewContent, 1, "8", "1"),
            };
            foreach (var list in lists)
            {
                list.create();
                Assert.Equal(list.count, list.content.transform.childCount);
                // Checking the last child confirms the final entry's values reached the row's
                // texts.
                var item = list.content.transform.GetChild(list.count - 1).GetComponent<ShopItemData>();
                Assert.Equal((list.price, list.quantity), (item.priceText.text, item.quantityText.text));
                shop.DestroyAllPrefab();
                // The child count is asserted only after a Step, so removal is expected to take
                // effect at the frame step rather than during the call.
                EngineHost.Step();
                Assert.Equal(0, list.content.transform.childCount);
            }
            // Second pass fills all four lists at once to check that a single DestroyAllPrefab
            // empties every one of them.
            foreach (var list in lists)
                list.create();
            shop.DestroyAllPrefab();
            EngineHost.Step();
            Assert.All(lists, list => Assert.Equal(0, list.content.transform.childCount));
        }

        /// <summary>
        /// The jersey number is the id without its first character, e.g. "p2" gives "2"; treatment,
        /// morale, condition and rating are the same for every player.
        /// </summary>
        static SquadPlayer Player(string id, string role, string endurance) => new SquadPlayer
        {
            id = id, knownName = "Name " + id, jerseyNumber = id.Substring(1), actualRole = role, endurance = endurance, treatment = "70", morale = "60", condition = "50", rating = "3"
        };

        static SquadPlayer Squad(string id) => Globals.squadPlayerDetails.allSquadPlayer.Find(p => p.id == id);

        /// <summary>
        /// Relies on allPlayerIDScrollView and allplayerListObject being parallel lists, the id's
        /// index in one picking its row in the other.
        /// </summary>
        static Scrolling ListItem(string id) => Globals.allplayerListObject[Globals.allPlayerIDScrollView.IndexOf(id)].GetComponent<Scrolling>();

        /// <summary>The squad screen (see TestScene.SquadScreen) shown with three players: the screen builds their rows, the two ground players take the first two.</summary>
        PlayerPositionDragged[] SquadScene(params GameObject[] gridCells)
        {
            // Endurance 80, 50 and 10 map to bar fills 0.8, 0.5 and 0.1 in the assertions that
            // follow.
            Globals.squadPlayerDetails = new SquadPlayerDetails { allSquadPlayer = new List<SquadPlayer> { Player("p1", "DF", "80"), Player("p2", "MF", "50"), Player("p3", "FW", "10") } };
            SquadPlayerManage screen = SquadScreen(gridCells);
            formation = screen.teamFormationText;
            // Activating and then stepping lets the screen build its rows and place the ground
            // players before the components are collected.
            screen.gameObject.SetActive(true);
            EngineHost.Step();
            return screen.GetComponentsInChildren<PlayerPositionDragged>();
        }

        /// <summary>A user's drag of a ground player to a place of the pitch.</summary>
        static void DragGroundPlayer(PlayerPositionDragged player, float x, float y)
        {
            // One pointer is reused for all three calls, so the drop point is exactly (x, y).
            var pointer = new PointerEventData { position = new Vector2(x, y) };
            player.OnBeginDrag(pointer);
            player.OnDrag(pointer);
            player.OnEndDrag(pointer);
        }

        /// <summary>A user's drag of a list row onto a ground player, where it is dropped.</summary>
        static void DropListItem(string id, PlayerPositionDragged onto)
        {
            Scrolling row = ListItem(id);
            row.OnBeginDrag(new PointerEventData());
            // The row is dragged to the ground player's position; the Steps after the drag and
            // after the end let overlap and drop handling run in between.
            row.OnDrag(new PointerEventData { position = onto.transform.position });
            EngineHost.Step();
            row.OnEndDrag(new PointerEventData());
            EngineHost.Step();
        }

        [Fact]
        public void SquadSetupBuildsTheListFillsTheGroundAndTakesDraggedPlayers()
        {
            PlayerPositionDragged[] ground = SquadScene();

            // Child 4 of each row holds the id text; rows follow the squad order.
            Assert.Equal(new[] { "p1", "p2", "p3" }, Globals.allplayerListObject.Select(r => r.transform.GetChild(4).GetComponent<TextMeshProUGUI>().text));
            Assert.All(Globals.allplayerListObject, r => Assert.Equal("SquadList", r.transform.parent.name));
            Assert.Equal(("Name p3", "FW", 0.1f), (ListItem("p3").PlayerName.text, ListItem("p3").PlayerPosition.text, ListItem("p3").enduranceBar.fillAmount));
            Assert.Equal(ground.Select(g => g.gameObject), Globals.addPlayerListObjectGround);
            Assert.Equal(("p1", "Name p2"), (ground[0].id.text, ground[1].name.text));
            // Only the two ground players are marked as playing; the third row stays blank.
            Assert.Equal(new[] { "true", "true", "" }, Globals.allPlayerIDScrollView.Select(id => ListItem(id).PlayerIsPlaying.text));
            Assert.Equal((0.8f, 0.5f), (ground[0].endurance.fillAmount, ground[1].endurance.fillAmount));
            Assert.Equal((Bar("green"), Bar("yellow")), (ground[0].endurance.sprite, ground[1].endurance.sprite));
            Assert.Equal(("DC", "ST"), (Squad("p1").positionPlayer, Squad("p2").positionPlayer));
            // Throughout this test the icon expectations follow the player's role: p1 (DF) at DC
            // has none, p2 (MF) at ST shows it; later MF at MC hides it, while DF at MR and FW at
            // MC show it.
            Assert.Equal((false, true), (ground[0].informationIconBar.activeSelf, ground[1].informationIconBar.activeSelf));
            Assert.Equal("1  -  1", formation.text);

            DragGroundPlayer(ground[1], 0, 0); // the midfielder to the centre: MC, his own role
            // Dropping at (0, 0) places the midfielder at MC with stored coordinates 0, 0.
            Assert.Equal(("MC", 0, 0), (Squad("p2").positionPlayer, Squad("p2").x, Squad("p2").y));
            Assert.False(ground[1].informationIconBar.activeSelf);
            DragGroundPlayer(ground[0], 0, -275); // the defender to the right midfield
            Assert.Equal(("MR", 0, -28), (Squad("p1").positionPlayer, Squad("p1").x, Squad("p1").y));
            Assert.True(ground[0].informationIconBar.activeSelf);
            Assert.Equal("2", formation.text);

            DropListItem("p3", ground[1]);
            Assert.Equal(new Vector3(0, -3000, 0), ListItem("p3").transform.localPosition); // back in its place in the list
            // The id of the ground player that was replaced, p2, stays recorded after the drop.
            Assert.Equal("p2", PlayerPositionDragged.DraggedObjectId);
            Assert.Equal(("p3", "Name p3", "MC"), (ground[1].id.text, ground[1].name.text, Squad("p3").positionPlayer));
            // Ordered before comparing because the test does not fix the order of playerIDGround
            // after a replacement.
            Assert.Equal(new[] { "p1", "p3" }, Globals.playerIDGround.OrderBy(id => id));
            Assert.True(ground[1].informationIconBar.activeSelf);
            // The ground slot takes p3's endurance 10, shown as fill 0.1 with the red bar.
            Assert.Equal((0.1f, Bar("red")), (ground[1].endurance.fillAmount, ground[1].endurance.sprite));
            Assert.Equal(("true", Color.black), (ListItem("p3").PlayerIsPlaying.text, ListItem("p3").GetComponent<Button>().image.color));
            Assert.Contains(Globals.groundPlayerDataLst, d => d.GroundPlayerID == "p3" && d.GroundPlayerName == "Name p3");
        }

        [Theory]
        [InlineData("p1", false)] // already on the ground
        [InlineData("p3", true)]  // while a list item is being moved
        public void DropOntoAGroundPlayerIsRefused(string dragged, bool moving)
        {
            PlayerPositionDragged[] ground = SquadScene();
            Globals.movePlayerListDraggedObject = moving;
            DropListItem(dragged, ground[1]);
            // Both refusals leave the slot with p2 and playerIDGround unchanged in content and
            // order.
            Assert.Equal(("p2", "Name p2"), (ground[1].id.text, ground[1].name.text));
            Assert.Equal(new[] { "p1", "p2" }, Globals.playerIDGround);
        }

        [Fact]
        public void AGroundPlayerOffThePlayingAreasGoesBackToTheCentre()
        {
            PlayerPositionDragged[] ground = SquadScene();
            DragGroundPlayer(ground[0], 900, 900);
            // A point far outside every area sends the player to local zero, recorded as MC, which
            // is off-role for the defender.
            Assert.Equal(Vector3.zero, ground[0].transform.localPosition);
            Assert.Equal("MC", Squad("p1").positionPlayer);
            Assert.True(ground[0].informationIconBar.activeSelf);
        }

        [Theory]
        [InlineData(FkHomeUI.EFkHomeScreens.squadsetup, "0  -  0  -  0  -  0  -  1", "0  -  0  -  0  -  0  -  0")]
        [InlineData(FkHomeUI.EFkHomeScreens.Home, "1  -  1", "1  -  1")]
        public void AGroundPlayerInAFormationCellCountsOnTheSquadScreenOnly(FkHomeUI.EFkHomeScreens screen, string inCell, string leftCell)
        {
            // The HomeUI's current screen decides whether cell overlaps update the formation text.
            TestScene.Make<FkHomeUI>("HomeUI", h => h.currentScreen = screen);
            // A trigger-collider cell named ST_1 on layer 5 with a Position_txt child, started far
            // away so it overlaps nothing when the scene is built.
            var cell = new GameObject("ST_1") { layer = 5 };
            cell.transform.position = new Vector3(5000, 0, 0);
            cell.AddComponent<BoxCollider2D>().isTrigger = true;
            Part<TextMeshProUGUI>(cell, "Position_txt");
            PlayerPositionDragged[] ground = SquadScene(cell);

            // Moving the cell onto the second ground player and stepping lets the overlap
            // register; moving it back and stepping lets it end.
            cell.transform.position = ground[1].transform.position;
            EngineHost.Step();
            Assert.Equal(inCell, formation.text);
            cell.transform.position = new Vector3(5000, 0, 0);
            EngineHost.Step();
            Assert.Equal(leftCell, formation.text);
        }

        /// <summary>
        /// The stats bar is the Fill image created as the endurance object's first child in Stats.
        /// </summary>
        static Image StatsBar(PlayerStats stats) => stats.endurance.transform.GetChild(0).GetComponent<Image>();

        static PlayerStats Stats() => TestScene.Make<PlayerStats>("PlayerStats", s =>
        {
            s.jusreyNumber = Part<TextMeshProUGUI>(s.gameObject, "Number");
            s.name = Part<TextMeshProUGUI>(s.gameObject, "Name");
            s.ratings = Part<TextMeshProUGUI>(s.gameObject, "Ratings");
            s.endurance = TestScene.Child(s.transform, "Endurance");
            Part<Image>(s.endurance, "Fill");
        });

        [Fact]
        public void GroundPlayerStatsShowTheGroundPlayer()
        {
            SquadScene();
            PlayerStats stats = Stats();
            // The ground player data comes from the list the squad screen filled for p2.
            stats.GetAllStatValues(Globals.groundPlayerDataLst.Find(d => d.GroundPlayerID == "p2"));
            // Rating "3" is shown as "3/5" and endurance 50 as fill 0.5 on the yellow bar.
            Assert.Equal(("2", "Name p2", "3/5"), (stats.jusreyNumber.text, stats.name.text, stats.ratings.text));
            Assert.Equal((0.5f, Bar("yellow")), (StatsBar(stats).fillAmount, StatsBar(stats).sprite));
        }

        [Theory]
        [InlineData(0.6f, "green")]
        [InlineData(0.21f, "yellow")]
        [InlineData(0.2f, "red")]
        [InlineData(0f, null)]
        public void StatsEnduranceBarColourByValue(float value, string colour)
        {
            PlayerStats stats = Stats();
            stats.GetAllStatValues(new GroundPlayerData { GroundPlayerEndurence = value });
            // Assert.Same requires the exact sprite object that Bar loads, or null for the zero
            // case.
            Assert.Same(colour == null ? null : Bar(colour), StatsBar(stats).sprite);
        }
    }
}
