/*
 * Fills a player profile panel either from the transfer-centre profile or from the selected squad
 * player, both read from Globals, depending on which home screen opened it. On enable, the
 * transfer path writes texts, fill bars, rating stars and an already-loaded image. The squad path
 * writes the same fields, recolours the bars and downloads the player image. For squad players,
 * the add-more buttons post an endurance change to the server. A successful reply updates this
 * panel, the global counters and the cached squad profile, then pushes the new values into the
 * squad list rows, the pitch objects and the squad player data matched by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mivarel
{
    /// <summary>
    /// One component drives both profile sources, so every field below is overwritten on each
    /// enable by whichever path runs.
    /// </summary>
    public class PlayerProfileData : MonoBehaviour
    {

        #region Public variables

        public TextMeshProUGUI name;
        public TextMeshProUGUI age;
        public TextMeshProUGUI nationality;
        public TextMeshProUGUI speciality;
        public TextMeshProUGUI height;
        public TextMeshProUGUI weight;
        public TextMeshProUGUI foot;
        /// <summary>
        /// The three percentage labels pair with the three fill bars below; each bar's fillAmount
        /// is the same value divided by 100.
        /// </summary>
        public TextMeshProUGUI treatmentValue;
        public TextMeshProUGUI moraleValue;
        public TextMeshProUGUI conditionValue;

        public TextMeshProUGUI moraleText;
        public TextMeshProUGUI healthText;
        public TextMeshProUGUI restText;

        public Image image;
        public Image treatmentFillBar;
        public Image conditionFillBar;
        public Image moraleFillBar;

        /// <summary>
        /// Parent of the rating stars; DisplayRating reads its first five children as Images, so it
        /// needs at least five.
        /// </summary>
        public GameObject rating;
        /// <summary>
        /// Add-more buttons, shown only when the panel is not opened from the transfer screen.
        /// </summary>
        public GameObject[] AddMoreButton;

        #endregion

        #region private variables

        /// <summary>
        /// Squad player id kept for the server request and for matching list rows; only
        /// SquadPlayerProfileData sets it.
        /// </summary>
        private string id;
        #endregion
        #region Unity callback functions

        void Start()
        {

        }

        /// <summary>
        /// The branch follows the screen that was showing before. Any screen other than Transfer or
        /// squadsetup shows the buttons but refreshes no data, so the fields keep what was last
        /// written.
        /// </summary>
        void OnEnable()
        {

            if (FkHomeUI._instance.prevScreen == FkHomeUI.EFkHomeScreens.Transfer)
            {
                HideAllAddmoreButton(false); // if opened from TransferCenter then add more buttons are hidden
                TransferPlayerProfileData();
            }
            else
            {
                HideAllAddmoreButton(true); // otherwise add more buttons are shown
                if (FkHomeUI._instance.prevScreen == FkHomeUI.EFkHomeScreens.squadsetup) //if open from squad section then only it will listen squad profile data
                {
                    SquadPlayerProfileData();
                }
            }

        }

        /// <summary>
        /// Lets Unity free sprites and textures no longer referenced, such as those made by
        /// Sprite.Create for an earlier profile image.
        /// </summary>
        void OnDisable()
        {
            Resources.UnloadUnusedAssets();
        }
        #endregion
        #region Transfer Profile Data

        /// <summary>
        /// Reads only Globals.playerProfileTransferDetails and Globals.playerProfileImage. Both
        /// must be filled before the panel is enabled from the transfer screen.
        /// </summary>
        private void TransferPlayerProfileData()
        {
            name.text = Globals.playerProfileTransferDetails.playerProfile.name;
            age.text = Globals.playerProfileTransferDetails.playerProfile.age.ToString();
            nationality.text = Globals.playerProfileTransferDetails.playerProfile.nationality;
            speciality.text = Globals.playerProfileTransferDetails.playerProfile.speciality;
            Debug.Log("Globals.playerProfileTransferDetails.playerProfile.height " + Globals.playerProfileTransferDetails.playerProfile.height);
            // Height and weight show only when they parse to more than 10, so "5" gives an empty
            // label and "182" is shown as is. A non-numeric, non-empty string makes float.Parse
            // throw.
            if (Globals.playerProfileTransferDetails.playerProfile.height != string.Empty)
            {
                if (float.Parse(Globals.playerProfileTransferDetails.playerProfile.height.ToString()) > 10)
                {
                    height.text = Globals.playerProfileTransferDetails.playerProfile.height.ToString();
                }
                else
                    height.text = string.Empty;
            }
            else
                height.text = string.Empty;

            if (Globals.playerProfileTransferDetails.playerProfile.weight != string.Empty)
            {
                if (float.Parse(Globals.playerProfileTransferDetails.playerProfile.weight.ToString()) > 10)
                {
                    weight.text = Globals.playerProfileTransferDetails.playerProfile.weight.ToString();
                }
                else
                    weight.text = string.Empty;
            }
            else
                weight.text = string.Empty;
            foot.text = Globals.playerProfileTransferDetails.playerProfile.foot;
            // Treatment, morale and condition are shown as percentages, e.g. a morale of 70 shows
            // "70%" and, below, a fill of 0.7.
            treatmentValue.text = Globals.playerProfileTransferDetails.playerProfile.treatment + "%";
            moraleValue.text = Globals.playerProfileTransferDetails.playerProfile.morale + "%";
            conditionValue.text = Globals.playerProfileTransferDetails.playerProfile.condition + "%";

            // The pivot (0.5, 0.5) centres the sprite on the full texture. Unlike the squad path,
            // the transfer image is already in memory, so no download is needed.
            image.sprite = Sprite.Create(Globals.playerProfileImage, new Rect(0, 0, Globals.playerProfileImage.width, Globals.playerProfileImage.height), new Vector2(.5f, 0.5f));
            DisplayRating(Globals.playerProfileTransferDetails.playerProfile.rating.ToString());

            // The transfer path sets fill amounts but does not call the Change*Bar methods, so bar
            // sprites keep whatever they last had.
            treatmentFillBar.fillAmount = float.Parse(Globals.playerProfileTransferDetails.playerProfile.treatment.ToString()) / 100;
            moraleFillBar.fillAmount = float.Parse(Globals.playerProfileTransferDetails.playerProfile.morale.ToString()) / 100;
            conditionFillBar.fillAmount = float.Parse(Globals.playerProfileTransferDetails.playerProfile.condition.ToString()) / 100;

            moraleText.text = Globals.playerProfileTransferDetails.playerProfile.moraleMessage;
            healthText.text = Globals.playerProfileTransferDetails.playerProfile.healthMessage;
            restText.text = Globals.playerProfileTransferDetails.playerProfile.restMessage;

        }

        /// <summary>
        /// First resets all five stars to the disabled sprite, then enables the first N, where N
        /// parses from ratingVal. Example: "3" enables children 0 to 2 and leaves 3 and 4 disabled.
        /// A value above the child count makes GetChild throw.
        /// </summary>
        private void DisplayRating(string ratingVal)
        {
            for (int i = 0; i < 5; i++)
            {
                rating.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("rating_disable");
            }
            for (int i = 0; i < int.Parse(ratingVal); i++)
            {
                rating.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("rating_enable");
            }
        }

        #endregion
        #region Squad Profile Data 

        /// <summary>
        /// Showing SquadPalyer_Profile_Data
        /// </summary>
        private void SquadPlayerProfileData()
        {
            // The id is stored first because the endurance request and the list matching both rely
            // on it.
            id = Globals.squadPlayerProfile.PlayerID;
            name.text = Globals.squadPlayerProfile.PlayerName;
            age.text = Globals.squadPlayerProfile.PlayerAge;
            nationality.text = Globals.squadPlayerProfile.PlayerNationality;
            speciality.text = Globals.squadPlayerProfile.PlayerSpeciality;

            if (Globals.squadPlayerProfile.PlayerHeight != string.Empty)
            {
                if (float.Parse(Globals.squadPlayerProfile.PlayerHeight) > 10)
                {
                    height.text = Globals.squadPlayerProfile.PlayerHeight;
                }
                else
                    height.text = string.Empty;
            }
            else
                height.text = string.Empty;

            if (Globals.squadPlayerProfile.PlayerWeight != string.Empty)
            {
                if (float.Parse(Globals.squadPlayerProfile.PlayerWeight) > 10)
                {
                    weight.text = Globals.squadPlayerProfile.PlayerWeight;
                }
                else
                    weight.text = string.Empty;
            }
            else
                weight.text = string.Empty;
            foot.text = Globals.squadPlayerProfile.PlayerFoot;
            // Treatment is shown from PlayerInjuries. The same field is checked against 100 in
            // ConMorTreatButtonClick.
            treatmentValue.text = Globals.squadPlayerProfile.PlayerInjuries + "%";
            moraleValue.text = Globals.squadPlayerProfile.PlayerMorale + "%";
            conditionValue.text = Globals.squadPlayerProfile.PlayerCondition + "%";

            DisplayRating(Globals.squadPlayerProfile.PlayerRating);

            treatmentFillBar.fillAmount = float.Parse(Globals.squadPlayerProfile.PlayerInjuries) / 100;
            moraleFillBar.fillAmount = float.Parse(Globals.squadPlayerProfile.PlayerMorale) / 100;
            conditionFillBar.fillAmount = float.Parse(Globals.squadPlayerProfile.PlayerCondition) / 100;

            moraleText.text = Globals.squadPlayerProfile.playerMoraleMessage;
            healthText.text = Globals.squadPlayerProfile.playerInjuryMessage;
            restText.text = Globals.squadPlayerProfile.playerConditionMessage;

            // Bar sprites are chosen from fillAmount, so these calls must come after the fill
            // amounts are set above.
            ChangeTreatmentBar();
            ChangeMoralBar();
            ChangeConditionBar();
            // The image arrives asynchronously, so the sprite updates after the other fields and
            // may show the previous player's image until the download ends.
            StartCoroutine(GetPlayerImages(Globals.squadPlayerProfile.PlayerImage));
        }

        /// <summary>
        /// Loading squad player image from the given path
        /// </summary>
        /// <returns></returns>
        IEnumerator GetPlayerImages(string path)
        {
            // The path is fetched by WWW, so it may be a remote URL or a file URL.
            WWW www = new WWW(path);
            yield return www;
            // On any request error the sprite is cleared rather than left at the previous player's
            // image.
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, 0.5f));
            }
            else
                image.sprite = null;
            www.Dispose();
        }


        /// <summary>
        /// Show or hide all add more buttons
        /// </summary>
        /// <param name="_status"></param>
        private void HideAllAddmoreButton(bool _status)
        {
            // A true status shows every button and false hides them all; an empty array does
            // nothing.
            for (int i = 0; i < AddMoreButton.Length; i++)
            {
                if (_status)
                    AddMoreButton[i].SetActive(true);
                else
                    AddMoreButton[i].SetActive(false);
            }
        }
        /// <summary>
        /// Treatment, Morale And Condition Value Changing
        /// </summary>
        /// <param name="buttonType"></param>
        public void ConMorTreatButtonClick(string buttonType)
        {
            SoundManager.Instance.PlayButtonSound();
            // The three type strings are checked independently. An unmatched type only plays the
            // click sound. Each valid type sends its own string as the request type.
            if (buttonType == "treatment")
            {
                // A request is sent only while the current value is below 100, e.g. 100 shows the
                // popup instead. The value must be an integer string here, since int.Parse is used
                // even though display uses float.Parse.
                if (int.Parse(Globals.squadPlayerProfile.PlayerInjuries) < 100)
                {
                    StartCoroutine(GetPlayerConMorTreatValue(buttonType));
                }
                else
                {
                    FKManager.Instance.ShowErrorPopup("You Have full value.");
                }
            }
            if (buttonType == "morale")
            {
                if (int.Parse(Globals.squadPlayerProfile.PlayerMorale) < 100)
                {
                    StartCoroutine(GetPlayerConMorTreatValue(buttonType));
                }
                else
                {
                    FKManager.Instance.ShowErrorPopup("You Have full value.");
                }
            }
            // "rest" is gated by PlayerCondition, and the reply's condition value later updates
            // the rest message label.
            if (buttonType == "rest")
            {
                if (int.Parse(Globals.squadPlayerProfile.PlayerCondition) < 100)
                {
                    StartCoroutine(GetPlayerConMorTreatValue(buttonType));
                }
                else
                {
                    FKManager.Instance.ShowErrorPopup("You Have full value.");
                }
            }
        }

        /// <summary>
        /// Getting onClick Event data from server after clicking morale or treatment button
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerator GetPlayerConMorTreatValue(string type)
        {
            // Posts the player id and the action type as form fields, with the user token in the
            // AUTHTOKEN header.
            WWWForm form = new WWWForm();
            form.AddField("id", id);
            form.AddField("type", type);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("AUTHTOKEN", Globals.userIDToken);
            headers.Add("Accept", "application/mivarel.com; version=1");

            byte[] rawData = form.data;
            string url = Constants.URL_GETPLAYERENDURANCE;
            WWW www = new WWW(url, rawData, headers);
            yield return www;

            if ((string.IsNullOrEmpty(www.error)))
            {
                // Response code 501 is detected by a raw text search before XML parsing and leads
                // to a native sign-out instead of an update.
                if (www.text.Contains("\"responseCode\":501"))
                {
                    FKManager.Instance.BacktoNativeSignOut();
                }
                else
                {
                    // The reply is deserialised into Globals.playerEnduraceDetails, replacing the
                    // previous value. IncreaseConMorTreat and ChangeEnduranceValueSquadPlayer read
                    // it from there.
                    Globals.playerEnduraceDetails = (PlayerEnduraceDetails)XMLUtility.ObjectFromXML(www.text, typeof(PlayerEnduraceDetails));
                    if (Globals.playerEnduraceDetails != null)
                    {
                        // Only code 200 applies the new values; any other code shows the server's
                        // message.
                        if (Globals.playerEnduraceDetails.responseCode == 200)
                        {
                            IncreaseConMorTreat(); // After receiving Update endurance details change all data
                        }

                        else
                            FKManager.Instance.ShowErrorPopup(Globals.playerEnduraceDetails.responseMsg);
                    }
                    else
                        FKManager.Instance.ShowErrorPopup("Something went wrong.");
                }

            }
            else
                FKManager.Instance.ShowErrorPopup("Something went wrong.");
            www.Dispose();

        }

        /// <summary>
        /// Change endurance on every list
        /// </summary>
        private void IncreaseConMorTreat()
        {
            // Treatment, morale and condition in the reply are taken as 0 to 100, e.g. 85 gives a
            // fill of 0.85.
            treatmentFillBar.fillAmount = float.Parse(Globals.playerEnduraceDetails.playerEnduraceData.treatment.ToString()) / 100;
            moraleFillBar.fillAmount = float.Parse(Globals.playerEnduraceDetails.playerEnduraceData.morale.ToString()) / 100;
            conditionFillBar.fillAmount = float.Parse(Globals.playerEnduraceDetails.playerEnduraceData.condition.ToString()) / 100;

            moraleText.text = Globals.playerEnduraceDetails.playerEnduraceData.moraleMessage;
            healthText.text = Globals.playerEnduraceDetails.playerEnduraceData.treatmentMessage;
            restText.text = Globals.playerEnduraceDetails.playerEnduraceData.conditionMessage;
            treatmentValue.text = Globals.playerEnduraceDetails.playerEnduraceData.treatment.ToString() + "%";
            moraleValue.text = Globals.playerEnduraceDetails.playerEnduraceData.morale.ToString() + "%";
            conditionValue.text = Globals.playerEnduraceDetails.playerEnduraceData.condition.ToString() + "%";
            // The user's coin, money and item counts are replaced with the server totals before
            // the top bar is refreshed below.
            Globals.coin_Count = Globals.playerEnduraceDetails.userDetailData.coin;
            Globals.money_Count = Globals.playerEnduraceDetails.userDetailData.money;
            Globals.health_Count = Globals.playerEnduraceDetails.userDetailData.treatment;
            Globals.rests_Count = Globals.playerEnduraceDetails.userDetailData.rest;
            Globals.morale_Count = Globals.playerEnduraceDetails.userDetailData.morale;

            // Writing back to the cached squad profile keeps the below-100 check in
            // ConMorTreatButtonClick in step with the server after each click.
            Globals.squadPlayerProfile.PlayerMorale = (Globals.playerEnduraceDetails.playerEnduraceData.morale).ToString();
            Globals.squadPlayerProfile.PlayerInjuries = (Globals.playerEnduraceDetails.playerEnduraceData.treatment).ToString();
            Globals.squadPlayerProfile.PlayerCondition = (Globals.playerEnduraceDetails.playerEnduraceData.condition).ToString();

            // Called after the global counts are set so the top bar shows the new totals.
            FkHomeUI._instance.UpdateTopValueText();

            // Pushes the reply's values to the other views of this player. It runs before the bar
            // recolouring, which reads only this panel's fill amounts.
            ChangeEnduranceValueSquadPlayer();
            ChangeTreatmentBar();
            ChangeMoralBar();
            ChangeConditionBar();
        }
        // Treatment Fill bar change with value
        private void ChangeTreatmentBar()
        {
            // Fill is split into five bands, each up to and including its upper bound: up to 0.2
            // is bar_1, then 0.4, 0.6, 0.8 and above. Example: 0.45 gives bar_3, and exactly 0.2
            // gives bar_1.
            if (treatmentFillBar.fillAmount <= .2f)
            {
                treatmentFillBar.sprite = Resources.Load<Sprite>("bar_1");
            }
            else if (treatmentFillBar.fillAmount > .2f && treatmentFillBar.fillAmount <= .4f)
            {
                treatmentFillBar.sprite = Resources.Load<Sprite>("bar_2");
            }
            else if (treatmentFillBar.fillAmount > .4f && treatmentFillBar.fillAmount <= .6f)
            {
                treatmentFillBar.sprite = Resources.Load<Sprite>("bar_3");
            }
            else if (treatmentFillBar.fillAmount > .6f && treatmentFillBar.fillAmount <= .8f)
            {
                treatmentFillBar.sprite = Resources.Load<Sprite>("bar_4");
            }
            else if (treatmentFillBar.fillAmount > .8f)
            {
                treatmentFillBar.sprite = Resources.Load<Sprite>("bar_5");
            }
        }

        // Morale Fill bar change with value
        private void ChangeMoralBar()
        {
            // Same five bands as the treatment bar, applied to morale, e.g. 0.81 gives bar_5.
            if (moraleFillBar.fillAmount <= .2f)
            {
                moraleFillBar.sprite = Resources.Load<Sprite>("bar_1");
            }
            else if (moraleFillBar.fillAmount > .2f && moraleFillBar.fillAmount <= .4f)
            {
                moraleFillBar.sprite = Resources.Load<Sprite>("bar_2");
            }
            else if (moraleFillBar.fillAmount > .4f && moraleFillBar.fillAmount <= .6f)
            {
                moraleFillBar.sprite = Resources.Load<Sprite>("bar_3");
            }
            else if (moraleFillBar.fillAmount > .6f && moraleFillBar.fillAmount <= .8f)
            {
                moraleFillBar.sprite = Resources.Load<Sprite>("bar_4");
            }
            else if (moraleFillBar.fillAmount > .8f)
            {
                moraleFillBar.sprite = Resources.Load<Sprite>("bar_5");
            }
        }

        // Condition Fill bar change with value
        private void ChangeConditionBar()
        {
            // Same five bands applied to condition, e.g. 0.6 gives bar_3.
            if (conditionFillBar.fillAmount <= .2f)
            {
                conditionFillBar.sprite = Resources.Load<Sprite>("bar_1");
            }
            else if (conditionFillBar.fillAmount > .2f && conditionFillBar.fillAmount <= .4f)
            {
                conditionFillBar.sprite = Resources.Load<Sprite>("bar_2");
            }
            else if (conditionFillBar.fillAmount > .4f && conditionFillBar.fillAmount <= .6f)
            {
                conditionFillBar.sprite = Resources.Load<Sprite>("bar_3");
            }
            else if (conditionFillBar.fillAmount > .6f && conditionFillBar.fillAmount <= .8f)
            {
                conditionFillBar.sprite = Resources.Load<Sprite>("bar_4");
            }
            else if (conditionFillBar.fillAmount > .8f)
            {
                conditionFillBar.sprite = Resources.Load<Sprite>("bar_5");
            }
        }
        /// <summary>
        /// Updates every object matched by the stored id, not just the first, across the squad list
        /// rows, the pitch objects and the SquadPlayer data.
        /// </summary>
        private void ChangeEnduranceValueSquadPlayer()
        {
            int _endurance = Globals.playerEnduraceDetails.playerEnduraceData.endurance;
            int _treatment = Globals.playerEnduraceDetails.playerEnduraceData.treatment;
            int _morale = Globals.playerEnduraceDetails.playerEnduraceData.morale;
            int _cond = Globals.playerEnduraceDetails.playerEnduraceData.condition;
            string moraleMsg = Globals.playerEnduraceDetails.playerEnduraceData.moraleMessage;
            string treatMsg = Globals.playerEnduraceDetails.playerEnduraceData.treatmentMessage;
            string condMsg = Globals.playerEnduraceDetails.playerEnduraceData.conditionMessage;
            // Squad list rows hold the player id as the text of child 4; each matching row gets
            // the values and all three messages.
            for (int i = 0; i < Globals.allplayerListObject.Count; i++)
            {
                if (Globals.allplayerListObject[i].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text == id)
                {
                    Globals.allplayerListObject[i].GetComponent<Scrolling>().SetAddmoreButtonData(_endurance, _treatment, _morale, _cond,moraleMsg,treatMsg,condMsg);
                }
            }
            for (int i = 0; i < Globals.addPlayerListObjectGround.Count; i++)
            {
                // Pitch objects hold the id as the text of child 2 and receive only the four
                // numeric values.
                if (Globals.addPlayerListObjectGround[i].transform.GetChild(2).GetComponent<TextMeshProUGUI>().text == id)
                {
                    Globals.addPlayerListObjectGround[i].GetComponent<PlayerPositionDragged>().SetAddmoreButtonData(_endurance, _treatment, _morale, _cond);
                }
            }

            // The squad data stores these values as strings, so the ints are converted with
            // ToString.
            for (int i = 0; i < Globals.squadPlayerDetails.allSquadPlayer.Count; i++)
            {
                SquadPlayer _s = Globals.squadPlayerDetails.allSquadPlayer[i];
                if (_s.id == id)
                {
                    _s.endurance = _endurance.ToString();
                    _s.treatment = _treatment.ToString();
                    _s.morale = _morale.ToString();
                    _s.condition = _cond.ToString();
                }
            }
        }
        #endregion
    }
}
