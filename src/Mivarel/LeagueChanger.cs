/*
 * On Start, spawns one menu item per league in Globals.tournamentDetails.allLeagues. All the items
 * sit at the same local position and only the current one is active, so the left and right keys
 * page through leagues with wrap-around. selectLeague follows the order of allLeagues, so
 * currentLeagueNo indexes both lists. ShowLeagueData publishes the shown league to Globals,
 * including selectedLeague and the trophy texture that ClubHandler reads. It also hides
 * Countinue_Btn when that league is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Mivarel
{
    public class LeagueChanger : MonoBehaviour
    {
        List<GameObject> selectLeague;
        int currentLeagueNo;

        /// <summary>
        /// Assigned in Start, so it stays null until this component's Start has run.
        /// </summary>
        public static LeagueChanger instance;
        public GameObject leaguePrefab,leagueParent;
        public GameObject Countinue_Btn;
        public LocakedLeagueHandler lockedLeagueScreen;
        public Sprite[] league_logos;
        /// <summary>
        /// Indexed by league number; leagues beyond its length take their trophy from
        /// Globals.leagueTrophyImages.
        /// </summary>
        public Sprite[] league_trophies;
        void Start()
        {
            instance = this;
            selectLeague = new List<GameObject>();
            CreateLeaguedata();
        }
        void ShowByDefaultLeagueSelection()
        {
            currentLeagueNo = 0;
            ShowLeagueData();
        }
        /// <summary>
        /// From league 0 this gives -1, which ShowLeagueData wraps to the last league.
        /// </summary>
        public void LeftKeyPressed()
        {
            if (currentLeagueNo >= 0 && currentLeagueNo < selectLeague.Count)
            {
                currentLeagueNo--;
            }
            ShowLeagueData();
        }

        /// <summary>
        /// From the last league this gives Count, which ShowLeagueData resets to league 0.
        /// </summary>
        public void RightKeyPressed()
        {
            if (currentLeagueNo >= 0 && currentLeagueNo < selectLeague.Count)
            {
                currentLeagueNo++;
            }
            ShowLeagueData();
        }
        public void ShowLeagueData()
        {
            if (selectLeague.Count == 0)
            {
                Countinue_Btn.SetActive(false);
                return;
            }
            if (currentLeagueNo >=0 && currentLeagueNo < selectLeague.Count)
            {
                for (int i = 0; i < selectLeague.Count; i++)
                {
                    selectLeague[i].SetActive(false);
                }
                selectLeague[currentLeagueNo].SetActive(true);
            }
            else if(currentLeagueNo == -1)
            {
                currentLeagueNo = selectLeague.Count - 1;
                for (int i = 0; i < selectLeague.Count; i++)
                {
                    selectLeague[i].SetActive(false);
                }
                selectLeague[currentLeagueNo].SetActive(true);
            }
            else
            {
                // Re-enters this method for league 0, then the Globals updates below run a second
                // time with the same index.
                ShowByDefaultLeagueSelection();
            }
            // With 3 trophies in the array, league 4 uses Globals.leagueTrophyImages[4].
            if (currentLeagueNo < league_trophies.Length)
            {
                Globals.LeagueTrophyImagesOnClub = league_trophies[currentLeagueNo].texture;
            }
            else
            {
                Globals.LeagueTrophyImagesOnClub = Globals.leagueTrophyImages[currentLeagueNo];
            }

             if(Globals.tournamentDetails.allLeagues[currentLeagueNo].lockStatus == true)
                Countinue_Btn.SetActive(false);
            else
                 Countinue_Btn.SetActive(true);
            Globals.leagueID = Globals.tournamentDetails.allLeagues[currentLeagueNo].leagueID;
            Globals.lockStatusLeague = Globals.tournamentDetails.allLeagues[currentLeagueNo].lockStatus;
            Globals.leagueNo = currentLeagueNo;
            // ClubHandler builds its club list from this league when it is next enabled.
            Globals.selectedLeague = Globals.tournamentDetails.allLeagues[currentLeagueNo];
        }

        public void CreateLeaguedata()
        {
            for(int i = 0; i < Globals.tournamentDetails.allLeagues.Count; i++)
            {
                GameObject obj;
                try
                {
                    obj = Instantiate(leaguePrefab);
                }
                catch (System.Exception)
                {
                    obj = Instantiate(Resources.Load("Prefabs/LEAGUEMenuItem")) as GameObject;
                }
                obj.GetComponent<LeagueMenuItem>().SetLeagueData(Globals.tournamentDetails.allLeagues[i], i);
                obj.name = Globals.tournamentDetails.allLeagues[i].leagueID;
                obj.transform.parent = leagueParent.transform;
                obj.transform.localScale = Vector3.one;
                // Every item is stacked at the origin of leagueParent, so active state alone
                // decides which league is visible.
                obj.transform.localPosition = Vector3.zero;
                selectLeague.Add(obj);
            }
            ShowByDefaultLeagueSelection();
        }
    }
}
