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
        TextMeshProUGUI formation;

        public HomeScreenTests()
        {
            EngineHost.Reset();
            foreach (IList list in new IList[] { Globals.playerIDGround, Globals.groundPlayerDataLst, Globals.allplayerListObject, Globals.allPlayerIDScrollView,
                Globals.addPlayerListObjectGround, Globals.stPositionIndex, Globals.AMLPositionIndex, Globals.MLPositionIndex, Globals.DMLPositionIndex, Globals.DCPositionIndex })
                list.Clear();
            Globals.movePlayerListDraggedObject = false;
        }

        static Sprite Bar(string colour) => Resources.Load<Sprite>("endurance_bar_" + colour);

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
            var lists = new (System.Action create, GameObject content, int count, string price, string quantity)[]
            {
                (shop.CreateMoneyData, shop.moneyScrollViewContent, 1, "5", "1000"), (shop.CreateTreatmentData, shop.treatmentScrollViewContent, 2, "9", "4"),
                (shop.CreateMoralData, shop.moralScrollViewContent, 1, "7", "3"), (shop.CreateRestData, shop.restScrollViewContent, 1, "8", "1"),
            };
            foreach (var list in lists)
            {
                list.create();
                Assert.Equal(list.count, list.content.transform.childCount);
                var item = list.content.transform.GetChild(list.count - 1).GetComponent<ShopItemData>();
                Assert.Equal((list.price, list.quantity), (item.priceText.text, item.quantityText.text));
                shop.DestroyAllPrefab();
                EngineHost.Step();
                Assert.Equal(0, list.content.transform.childCount);
            }
        }

        static SquadPlayer Player(string id, string role, string endurance) => new SquadPlayer
        {
            id = id, knownName = "Name " + id, jerseyNumber = id.Substring(1), actualRole = role, endurance = endurance, treatment = "70", morale = "60", condition = "50"
        };

        static SquadPlayer Squad(string id) => Globals.squadPlayerDetails.allSquadPlayer.Find(p => p.id == id);

        static Scrolling ListItem(string id) => Globals.allplayerListObject[Globals.allPlayerIDScrollView.IndexOf(id)].GetComponent<Scrolling>();

        /// <summary>The squad screen: its list items (as the list builds them) and two ground players, at DC and ST.</summary>
        PlayerPositionDragged[] SquadScene(params GameObject[] gridCells)
        {
            var players = new[] { Player("p1", "DF", "80"), Player("p2", "MF", "50"), Player("p3", "FW", "10") };
            Globals.squadPlayerDetails = new SquadPlayerDetails { allSquadPlayer = players.ToList() };
            foreach (SquadPlayer p in players)
            {
                var go = new GameObject("Item " + p.id);
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                GameObject[] c = Enumerable.Range(0, 10).Select(i => TestScene.Child(go.transform, "Child" + i)).ToArray();
                var s = go.AddComponent<Scrolling>();
                s.PlayerRoleText = c[0].AddComponent<TextMeshProUGUI>();
                s.PlayerIsPlaying = c[1].AddComponent<TextMeshProUGUI>();
                s.PlayerPosition = c[2].AddComponent<TextMeshProUGUI>();
                c[4].AddComponent<TextMeshProUGUI>().text = p.id;
                s.PlayerInformationIcon = c[5];
                c[5].AddComponent<Image>();
                s.PlayerCurrentRole = Part<TextMeshProUGUI>(c[9], "Role");
                s.PlayerPosition.text = s._playerActualRole = p.actualRole;
                (s._playerID, s._playerName, s._jurseyNumber, s._playerRating) = (p.id, p.knownName, p.jerseyNumber, "3");
                (s._playerEndurance, s._playerInjury, s._playerMorale, s._playerCondition) = (p.endurance, p.treatment, p.morale, p.condition);
                Globals.allplayerListObject.Add(go);
                Globals.allPlayerIDScrollView.Add(p.id);
            }
            formation = new GameObject("Formation").AddComponent<TextMeshProUGUI>();
            TestScene.Make<SquadPlayerManage>("SquadSetUpScreen", m => { m.teamFormationText = formation; m.roleArea = new GameObject("RoleArea"); });
            var none = new List<Transform>();
            TestScene.Make<GameManager>("GameManager", g =>
            {
                g.blackColorImage = Color.black;
                g.STPositionGrid = gridCells.Select(c => c.transform).ToList();
                g.AMLPositionGrid = g.MLPositionGrid = g.DMLPositionGrid = g.DLPositionGrid = none;
            });
            var ground = new[] { new Vector3(-380, 0, 0), new Vector3(390, 0, 0) }.Select(at => TestScene.Make<PlayerPositionDragged>("GroundPlayer", g =>
            {
                g.transform.localPosition = at;
                g.name = Part<TextMeshProUGUI>(g.gameObject, "Name");
                g.endurance = Part<Image>(g.gameObject, "Endurance");
                g.id = Part<TextMeshProUGUI>(g.gameObject, "Id");
                g.informationIconBar = TestScene.Child(g.transform, "WrongPosition");
                g.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            })).ToArray();
            EngineHost.Step();
            return ground;
        }

        /// <summary>Drags a list item (layer 9) onto a ground player and off it again.</summary>
        static void DropListItem(string id, PlayerPositionDragged onto)
        {
            GameObject item = ListItem(id).gameObject;
            item.GetComponent<Scrolling>().OnBeginDrag(new PointerEventData());
            item.layer = 9;
            item.AddComponent<BoxCollider2D>().isTrigger = true;
            item.transform.position = onto.transform.position;
            EngineHost.Step();
            item.transform.position = new Vector3(5000, 5000, 0);
            EngineHost.Step();
        }

        [Fact]
        public void SquadSetupFillsTheGroundFollowsPositionsAndTakesADroppedPlayer()
        {
            PlayerPositionDragged[] ground = SquadScene();

            Assert.Equal(("p1", "Name p2"), (ground[0].id.text, ground[1].name.text));
            Assert.Equal(new[] { "true", "true", "" }, Globals.allPlayerIDScrollView.Select(id => ListItem(id).PlayerIsPlaying.text));
            Assert.Equal((0.8f, 0.5f), (ground[0].endurance.fillAmount, ground[1].endurance.fillAmount));
            Assert.Equal((Bar("green"), Bar("yellow")), (ground[0].endurance.sprite, ground[1].endurance.sprite));
            Assert.Equal(("DC", "ST"), (Squad("p1").positionPlayer, Squad("p2").positionPlayer));
            Assert.Equal((false, true), (ground[0].informationIconBar.activeSelf, ground[1].informationIconBar.activeSelf));
            Assert.Equal("1  -  1", formation.text);

            ground[1].transform.localPosition = Vector3.zero;
            ground[1].SetCurrentRoleInPosition();
            Assert.Equal(("MC", 0, 0), (Squad("p2").positionPlayer, Squad("p2").x, Squad("p2").y));
            Assert.False(ground[1].informationIconBar.activeSelf);

            DropListItem("p3", ground[1]);
            Assert.Equal("p2", PlayerPositionDragged.DraggedObjectId);
            Assert.Equal(("p3", "Name p3", "MC"), (ground[1].id.text, ground[1].name.text, Squad("p3").positionPlayer));
            Assert.Equal(new[] { "p1", "p3" }, Globals.playerIDGround.OrderBy(id => id));
            Assert.True(ground[1].informationIconBar.activeSelf);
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
            Assert.Equal(("p2", "Name p2"), (ground[1].id.text, ground[1].name.text));
            Assert.Equal(new[] { "p1", "p2" }, Globals.playerIDGround);
        }

        [Fact]
        public void AGroundPlayerOffThePlayingAreasGoesBackToTheCentre()
        {
            PlayerPositionDragged[] ground = SquadScene();
            ground[0].transform.localPosition = new Vector3(900, 900, 0);
            ground[0].SetCurrentRoleInPosition();
            Assert.Equal(Vector3.zero, ground[0].transform.localPosition);
            Assert.Equal("MC", Squad("p1").positionPlayer);
            Assert.True(ground[0].informationIconBar.activeSelf);
        }

        [Theory]
        [InlineData(FkHomeUI.EFkHomeScreens.squadsetup, "0  -  0  -  0  -  0  -  1", "0  -  0  -  0  -  0  -  0")]
        [InlineData(FkHomeUI.EFkHomeScreens.Home, "1  -  1", "1  -  1")]
        public void AGroundPlayerInAFormationCellCountsOnTheSquadScreenOnly(FkHomeUI.EFkHomeScreens screen, string inCell, string leftCell)
        {
            TestScene.Make<FkHomeUI>("HomeUI", h => h.currentScreen = screen);
            var cell = new GameObject("ST_1") { layer = 5 };
            cell.transform.position = new Vector3(5000, 0, 0);
            cell.AddComponent<BoxCollider2D>().isTrigger = true;
            Part<TextMeshProUGUI>(cell, "Position_txt");
            PlayerPositionDragged[] ground = SquadScene(cell);

            cell.transform.position = ground[1].transform.position;
            EngineHost.Step();
            Assert.Equal(inCell, formation.text);
            cell.transform.position = new Vector3(5000, 0, 0);
            EngineHost.Step();
            Assert.Equal(leftCell, formation.text);
        }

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
            stats.GetAllStatValues(Globals.groundPlayerDataLst.Find(d => d.GroundPlayerID == "p2"));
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
            Assert.Same(colour == null ? null : Bar(colour), StatsBar(stats).sprite);
        }
    }
}
