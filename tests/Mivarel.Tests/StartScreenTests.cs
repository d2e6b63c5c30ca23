/*
 * Drives the state, league and club pickers of the start screens through TestScene, which sets a
 * component's fields before it wakes. Each test then presses keys or clicks items and checks the
 * static Globals and the UI state left behind. The screens read their input from Globals, so each
 * test fills Globals before building its screen. The league screen's items are checked only after
 * EngineHost.Step, while the club screen's are read straight after Make.
 */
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
    public class StartScreenTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test. Tests
        /// share the static Globals, and TestScene turns off parallel runs.
        /// </summary>
        public StartScreenTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void StateSelectionWrapsBothWays()
        {
            var flags = new List<GameObject> { new GameObject("Texas"), new GameObject("Ohio"), new GameObject("Utah") };
            var text = TestScene.Make<TextMeshProUGUI>("StateName");
            // Three flags in order. The first is expected active as soon as the screen wakes, with
            // Globals.stateName holding its upper-cased object name.
            var changer = TestScene.Make<StateChanger>("StateScreen", s => { s.StateFlag = flags; s.stateNameTxt = text; });

            Assert.True(flags[0].activeSelf);
            Assert.Equal("TEXAS", Globals.stateName);

            // Left from index 0 wraps to the last flag, index 2, and hides the first.
            changer.LeftKeyPressed();
            Assert.True(flags[2].activeSelf);
            Assert.False(flags[0].activeSelf);
            Assert.Equal("UTAH", Globals.stateName);

            // Right from 2 wraps back to 0, and the on-screen text shows the same upper-cased
            // name.
            changer.RightKeyPressed();
            Assert.True(flags[0].activeSelf);
            Assert.Equal("TEXAS", text.text);

            changer.RightKeyPressed();
            Assert.Equal("OHIO", Globals.stateName);
        }

        /// <summary>
        /// One league-list element with a single shown club. The id also serves as the prefix of
        /// the name, the club id and the club name, and locked fills is-locked.
        /// </summary>
        static string League(string id, string locked) =>
            $"<league-list><id>{id}</id><name>{id} name</name><price>200</price><is-locked>{locked}</is-locked>" +
            $"<club-list><club-list><id>{id}-club</id><name>{id} FC</name><is-show>true</is-show></club-list></club-list></league-list>";

        static Sprite NewSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));

        [Fact]
        public void LeagueSelectionWrapsAndFollowsTheLeaguesLock()
        {
            // Three leagues with only the first unlocked, parsed by XMLUtility into the
            // TournamentDetails the screen reads from Globals.
            Globals.tournamentDetails = (TournamentDetails)XMLUtility.ObjectFromXML("<hash><responseCode>200</responseCode><league-list>" +
                League("league-1", "false") + League("league-2", "true") + League("league-3", "true") + "</league-list></hash>", typeof(TournamentDetails));
            var lastTrophy = new Texture2D(8, 8);
            // Downloaded art: only index 2 of the trophy list is set, and indices 1 and 2 of the
            // logo list. League-2 is expected to get the scene trophy trophies[1] with its
            // downloaded logo, and league-3 the downloaded lastTrophy.
            Globals.leagueTrophyImages = new List<Texture2D> { null, null, lastTrophy };
            Globals.leagueLogoImages = new List<Texture2D> { null, new Texture2D(6, 6), new Texture2D(7, 7) };
            Sprite[] trophies = { NewSprite(), NewSprite() };
            var prefab = new GameObject("LEAGUEMenuItem");
            var menuItem = prefab.AddComponent<LeagueMenuItem>();
            menuItem.leagueName = Part<TextMeshProUGUI>(prefab, "Name");
            menuItem.leagueLogo = Part<Image>(prefab, "Logo");
            menuItem.leagueTrophy = Part<Image>(prefab, "Trophy");
            // Each item spawned from this prefab keeps a Lock_Image child, whose visibility is
            // later matched to is-locked.
            TestScene.Child(prefab.transform, "Lock_Image").AddComponent<Button>();
            var parent = new GameObject("Leagues");
            var continueButton = new GameObject("Continue");
            var changer = TestScene.Make<LeagueChanger>("LeagueScreen", c =>
            {
                c.leaguePrefab = prefab; c.leagueParent = parent; c.Countinue_Btn = continueButton;
                c.league_logos = new[] { NewSprite() }; c.league_trophies = trophies;
            });
            EngineHost.Step();

            var items = Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i)).ToArray();
            Assert.Equal(new[] { "league-1", "league-2", "league-3" }, items.Select(t => t.name));
            Assert.Equal("league-2 name", items[1].GetComponent<LeagueMenuItem>().leagueName.text);
            Assert.Same(trophies[1], items[1].GetComponent<LeagueMenuItem>().leagueTrophy.sprite);
            Assert.Same(Globals.leagueLogoImages[1], items[1].GetComponent<LeagueMenuItem>().leagueLogo.sprite.texture); // beyond the scene's sprites: the downloaded art
            Assert.Same(lastTrophy, items[2].GetComponent<LeagueMenuItem>().leagueTrophy.sprite.texture);
            // Lock images follow is-locked: hidden for league-1, shown for the other two. Only the
            // selected item, index 0, stays active.
            Assert.Equal(new[] { false, true, true }, items.Select(t => t.Find("Lock_Image").gameObject.activeSelf));
            Assert.Equal(new[] { true, false, false }, items.Select(t => t.gameObject.activeSelf));
            // Continue shows because league-1 is unlocked, and the club screen's trophy is the
            // texture of scene trophy 0.
            Assert.True(continueButton.activeSelf);
            Assert.Equal(("league-1", false, 0), (Globals.leagueID, Globals.lockStatusLeague, Globals.leagueNo));
            Assert.Same(trophies[0].texture, Globals.LeagueTrophyImagesOnClub);

            // Left from 0 wraps to index 2. League-3 is locked, so Continue hides, and the club
            // screen's trophy becomes lastTrophy.
            changer.LeftKeyPressed();
            Assert.Equal(new[] { false, false, true }, items.Select(t => t.gameObject.activeSelf));
            Assert.False(continueButton.activeSelf);
            Assert.Equal(("league-3", true, 2), (Globals.leagueID, Globals.lockStatusLeague, Globals.leagueNo));
            Assert.Same(Globals.tournamentDetails.allLeagues[2], Globals.selectedLeague);
            Assert.Same(lastTrophy, Globals.LeagueTrophyImagesOnClub);

            // Right from 2 wraps to the unlocked league 0, so Continue returns. The selected
            // league's clubs come from the XML club-list.
            changer.RightKeyPressed();
            Assert.True(continueButton.activeSelf);
            Assert.Equal("league-1 FC", Globals.selectedLeague.allClubs[0].clubName);
            changer.RightKeyPressed();
            Assert.Equal(("league-2", 1), (Globals.leagueID, Globals.leagueNo));
        }

        [Fact]
        public void LeagueScreenWithoutLeaguesOffersNoContinue()
        {
            // With an empty league list no item exists, so a right press must leave Continue
            // hidden.
            Globals.tournamentDetails = new TournamentDetails { allLeagues = new List<LeagueData>() };
            var continueButton = new GameObject("Continue");
            var changer = TestScene.Make<LeagueChanger>("LeagueScreen", c => { c.leagueParent = new GameObject("Leagues"); c.Countinue_Btn = continueButton; });
            EngineHost.Step();
            changer.RightKeyPressed();
            Assert.False(continueButton.activeSelf);
        }

        [Fact]
        public void ClubSelectionHighlightsByKeysAndClicksAndOffersOnlyShownClubs()
        {
            // Local factory for clubs. c3 is hidden (isClubShow false), so highlighting it must
            // not offer Select.
            ClubData Club(string id, bool shown) => new ClubData { clubID = id, clubName = id + " FC", isClubShow = shown };
            Globals.selectedLeague = new LeagueData { allClubs = new List<ClubData> { Club("c1", true), Club("c2", true), Club("c3", false) } };
            Globals.LeagueTrophyImagesOnClub = new Texture2D(16, 16);
            var prefab = new GameObject("ClubMenuItem");
            prefab.AddComponent<Image>();
            prefab.AddComponent<Button>();
            prefab.AddComponent<ClubMenuItem>().clubName = Part<TextMeshProUGUI>(prefab, "Name");
            TestScene.Child(prefab.transform, "Shine");
            var parent = new GameObject("Clubs");
            var select = new GameObject("Select");
            var clubName = new GameObject("ClubName").AddComponent<TextMeshProUGUI>();
            var trophy = new GameObject("Trophy").AddComponent<Image>();
            var handler = TestScene.Make<ClubHandler>("ClubScreen", h =>
            {
                h.clubNameTxt = clubName; h.clubPrefab = prefab; h.clubParent = parent;
                h.selectedLeagueTrophy = trophy; h.btn = select; h.ScaleSize = new Vector3(1.2f, 1.2f, 1f);
            });
            // The club items exist right after Make, with no engine step.
            var items = Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i)).ToArray();
            // Checks that only item n has its Shine child on and is scaled to ScaleSize.x (1.2)
            // while the others stay at 1. Globals.clubID and the name text must follow item n, and
            // Select's visibility must match selectable.
            void Highlighted(int n, bool selectable)
            {
                Assert.Equal(Enumerable.Range(0, 3).Select(i => i == n), items.Select(t => t.Find("Shine").gameObject.activeSelf));
                Assert.Equal(Enumerable.Range(0, 3).Select(i => i == n ? 1.2f : 1f), items.Select(t => t.localScale.x));
                Assert.Equal(("c" + (n + 1), "c" + (n + 1) + " FC"), (Globals.clubID, clubName.text));
                Assert.Equal(selectable, select.activeSelf);
            }

            Assert.Equal("c2 FC", items[1].GetComponent<ClubMenuItem>().clubName.text);
            Assert.Same(Globals.LeagueTrophyImagesOnClub, trophy.sprite.texture);
            Highlighted(0, true);
            handler.RightKeyPressed();
            Highlighted(1, true);
            // A click selects the third item like a key press would. Since c3 is not shown, Select
            // hides although the club is highlighted.
            items[2].GetComponent<Button>().OnPointerClick(new PointerEventData());
            Highlighted(2, false);
            // Right from 2 wraps to 0, then left from 0 wraps back to 2.
            handler.RightKeyPressed();
            Highlighted(0, true);
            handler.LeftKeyPressed();
            Highlighted(2, false);

            // The handler is re-enabled with an empty club list and pressed once more, and Select
            // must stay hidden.
            handler.gameObject.SetActive(false);
            Globals.selectedLeague = new LeagueData { allClubs = new List<ClubData>() };
            handler.gameObject.SetActive(true); // a league without clubs: nothing to select
            handler.LeftKeyPressed();
            Assert.False(select.activeSelf);
        }
    }
}
