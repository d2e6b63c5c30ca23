/*
 * Builds one club menu item per club in Globals.selectedLeague.allClubs each time the object is
 * enabled. The player steps through them with the left and right keys, with wrap-around, or by
 * clicking an item. ShowClubHighLight enlarges the current item, shows its Shine child and shows
 * its name in clubNameTxt. It also publishes the club to Globals.clubID and
 * Globals.clubLogoImages, and shows btn only when that club's isClubShow is true. OnDisable
 * destroys the items and nulls the list, so the next enable rebuilds from whichever league is
 * selected then.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

namespace Mivarel
{
    public class ClubHandler : MonoBehaviour
    {
        /// <summary>
        /// Spawned items in the same order as Globals.selectedLeague.allClubs, so one index serves
        /// both lists; it is null while disabled, which OnEnable treats as the signal to rebuild.
        /// </summary>
        List<GameObject> ClubObject;
        int currentClubNo;
        public TextMeshProUGUI clubNameTxt;
        public GameObject clubPrefab,clubParent;
        public Image selectedLeagueTrophy;
        public GameObject btn;
        public Vector3 ScaleSize;

        int testno = 0;

        void OnEnable()
        {
            if (ClubObject == null)
            {
                ClubObject = new List<GameObject>();
                CreateClubData();
            }
        }

        void OnDisable()
        {
            if(ClubObject != null)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed while
                // this loop runs and every child is visited.
                for(int i=0;i < clubParent.transform.childCount; i++)
                {
                    Destroy(clubParent.transform.GetChild(i).gameObject);
                }
                ClubObject.Clear();
                ClubObject = null;
                Resources.UnloadUnusedAssets();
            }
            
        }

        void ShowByDefaultClubSelection()
        {
            currentClubNo = 0;
            ShowClubHighLight();
        }

        /// <summary>
        /// Moving left from 0 gives -1, which ShowClubHighLight wraps to the last club; with 5
        /// clubs, index 0 becomes 4.
        /// </summary>
        public void LeftKeyPressed()
        {
            if (currentClubNo >= 0 && currentClubNo < ClubObject.Count)
            {
                currentClubNo--;
            }
            ShowClubHighLight();
        }

        /// <summary>
        /// Moving right from the last club gives Count, which falls into the default branch and
        /// selects club 0.
        /// </summary>
        public void RightKeyPressed()
        {
            if (currentClubNo >= 0 && currentClubNo < ClubObject.Count)
            {
                currentClubNo++;
            }
            ShowClubHighLight();
        }
        public void ShowClubHighLight()
        {
            if (ClubObject.Count == 0)
            {
                btn.SetActive(false);
                return;
            }
            if(currentClubNo >= 0 && currentClubNo < ClubObject.Count)
            {
                if (Globals.selectedLeague.allClubs[currentClubNo].isClubShow == false)
                {
                    btn.SetActive(false);
                }
                else
                {
                    btn.SetActive(true);
                }
            }
            if (currentClubNo >=0 && currentClubNo < ClubObject.Count)
            {
                for(int i=0; i < ClubObject.Count;i++)
                {
                    ClubObject[i].transform.localScale = Vector3.one;
                    ClubObject[i].transform.Find("Shine").gameObject.SetActive(false);
                }
                ClubObject[currentClubNo].transform.localScale = ScaleSize;
                clubNameTxt.text = ClubObject[currentClubNo].name;
                ClubObject[currentClubNo].transform.Find("Shine").gameObject.SetActive(true);
                Globals.clubLogoImages = ClubObject[currentClubNo].GetComponent<Image>();

            }
            else if(currentClubNo == -1)
            {
                currentClubNo = ClubObject.Count - 1;
                btn.SetActive(Globals.selectedLeague.allClubs[currentClubNo].isClubShow);
                for (int i = 0; i < ClubObject.Count; i++)
                {
                    ClubObject[i].transform.localScale = Vector3.one;
                    ClubObject[i].transform.Find("Shine").gameObject.SetActive(false);
                }
                ClubObject[currentClubNo].transform.localScale = ScaleSize;
                ClubObject[currentClubNo].transform.Find("Shine").gameObject.SetActive(true);
                clubNameTxt.text = ClubObject[currentClubNo].name;
                Globals.clubLogoImages = ClubObject[currentClubNo].GetComponent<Image>();

            }
            else
            {
                // Resets to 0 and re-enters this method, which redraws the highlight; the club ID
                // assignment below then runs again for club 0.
                ShowByDefaultClubSelection();
            }

            // Each branch above leaves currentClubNo inside the list, so this index is valid
            // whenever at least one club exists.
            Globals.clubID = Globals.selectedLeague.allClubs[currentClubNo].clubID;
        }

        public void CreateClubData()
        {
            for (int i = 0; i < Globals.selectedLeague.allClubs.Count; i++)
            {
                GameObject obj;
                try
                {
                    // Instantiate throws when clubPrefab is unassigned, and in that case an item
                    // prefab is loaded from Resources instead.
                    obj = Instantiate(clubPrefab);
                }
                catch (Exception)
                {
                    obj = Instantiate(Resources.Load("Prefabs/ClubMenuItem")) as GameObject;
                }
                // The index passed here is read back as No in ClubSelected.
                obj.GetComponent<ClubMenuItem>().SetClubData(Globals.selectedLeague.allClubs[i], i);
                obj.name = Globals.selectedLeague.allClubs[i].clubName;
                obj.transform.parent = clubParent.transform;
                obj.transform.localScale = Vector3.one;
                ClubObject.Add(obj);
                

                // obj is declared inside the loop body, so each listener captures its own item.
                obj.transform.GetComponent<Button>().onClick.AddListener(() => ClubSelected(obj));
            }
            // Wraps the trophy texture chosen by LeagueChanger in a sprite that covers the whole
            // texture and has a centred pivot.
            selectedLeagueTrophy.sprite = Sprite.Create(Globals.LeagueTrophyImagesOnClub, new Rect(0, 0, Globals.LeagueTrophyImagesOnClub.width, Globals.LeagueTrophyImagesOnClub.height), new Vector2(0.5f, 0.5f));
            currentClubNo = 0;
            ShowByDefaultClubSelection();
        }

        public void ClubSelected(GameObject _obj)
        {
            currentClubNo = _obj.GetComponent<ClubMenuItem>().No;
            ShowClubHighLight();
        }
    }
}
