/*
 * Drives one draggable player token on the squad-setup pitch. Start fills the token from a
 * player-list row whose id is not yet in Globals.playerIDGround. The token follows the pointer
 * while dragged. On release its local position becomes a grid cell and a position code through
 * SquadPlayerRole, and an icon is raised when that code's role group differs from the player's
 * actual role. Shared state lives in static Globals lists: playerIDGround holds ids on the pitch,
 * groundPlayerDataLst holds GroundPlayerData snapshots matched by player id, and per-line index
 * lists grow and shrink on slot trigger enter and exit so that their counts form the formation
 * text. Contact with layer 9 objects, read through Scrolling.refDraggedObject, can swap a list
 * row's player into this token.
 */
using Mivarel;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Mivarel
{
    /// <summary>
    /// Pointer down and up toggle the slot highlights, the drag callbacks move the token and
    /// recompute its role, and the 2D trigger callbacks track which pitch slot or layer 9 object it
    /// overlaps.
    /// </summary>
    public class PlayerPositionDragged : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
    {

        /// <summary>
        /// Set to this token's id whenever its trigger touches a layer 9 object; being static, it
        /// holds the last token to do so across all tokens.
        /// </summary>
        public static string DraggedObjectId;

        /// <summary>
        /// A field named name hides UnityEngine.Object.name, so inside this class name is the
        /// TextMeshPro label and not the GameObject's name.
        /// </summary>
        public TextMeshProUGUI name;
        /// <summary>
        /// The label text doubles as the player id: Start treats empty text as an unfilled token,
        /// and every Globals lookup here matches against it.
        /// </summary>
        public TextMeshProUGUI  id;


        /// <summary>
        /// Health, rest and morale stay strings and are parsed with float.Parse whenever a snapshot
        /// is built, so empty or non-numeric text throws at that point.
        /// </summary>
        [HideInInspector] public string heath;
        [HideInInspector] public string rest;
        [HideInInspector] public string morale;
        [HideInInspector] public string position;
        /// <summary>
        /// Holds whatever was written last: the row's role text from GetALLValuesFromScrollData, a
        /// group from SearchCurrentRoleScrollViews, or a position code from
        /// SetCurrentRoleInPosition.
        /// </summary>
        [HideInInspector] public string actualRole;
        [HideInInspector] public string CurrentRole;

        [HideInInspector] public string jurseyNumber;
        [HideInInspector] public string ratings;

        [HideInInspector] public string isPlaying;

        /// <summary>
        /// Replaced wholesale by GetListofHighterImages; the pointer handlers start at index 1, so
        /// element 0 is never toggled by this class.
        /// </summary>
        [HideInInspector] public List<GameObject> hightlighImage = new List<GameObject>();
        [HideInInspector] public int index;


        /// <summary>
        /// Last formation string built by SetFormationPositionPlayer, shared by all tokens.
        /// </summary>
        public static string excludeZeroFormationValue;

        Globals globals;
        /// <summary>
        /// Only the counts of the Globals index lists are read; these values are what slot enter
        /// adds and slot exit removes, so each Remove pairs with an earlier Add.
        /// </summary>
        int stPos;
        int amlPos;
        int mlPos;
        int dmlPos;
        int dlPos;
        private string currentRole;
        private string originalPosition;
        /// <summary>
        /// Makes the reset of every list row's role text in ExchangeGroundPlayersValue happen once
        /// per component instance.
        /// </summary>
        private bool draggingGroundObject;

        public GameObject informationIconBar;

        /// <summary>
        /// Static and shared by all tokens; cleared by ExchangeVlauesDraggedObjectScrollview.
        /// </summary>
        public static bool endrag = true;
        private bool onetimeEndur;

        public UnityEngine.UI.Image endurance;
        GameManager gameManager;
        SquadPlayerManage squadPlayerManager;
        GameObject colObject;
        /// <summary>
        /// Scratch snapshot reused for every update; each entry pushed into
        /// Globals.groundPlayerDataLst is a new GroundPlayerData built from its fields, so later
        /// edits to gpdata do not reach stored entries.
        /// </summary>
        GroundPlayerData gpdata = new GroundPlayerData();
        /// <summary>
        /// Cleared by OnBeginDrag so that the first slot the token leaves during a drag gets its
        /// Position_txt label shown again, once.
        /// </summary>
        private bool oneTimeTrigger=true;
        private float tShirtSize = 1.7f;
        public GameObject tShirt;
        bool indicationBar;

        void Start()
        {
            // GameObject.Find returns null when no active object has that name and GetComponent on
            // it then throws, so the squad screen must be active when this token starts.
            squadPlayerManager = GameObject.Find("SquadSetUpScreen").GetComponent<SquadPlayerManage>();
            for(int i = 0; i < Globals.allplayerListObject.Count; i++)
            {
                Scrolling scrollingScript = Globals.allplayerListObject[i].GetComponent<Scrolling>();
                // Once the first match fills the label, id.text is no longer empty and later rows
                // are skipped, unless that row's id was itself empty; a row's id is read from its
                // fifth child's label.
                if (id.text == String.Empty && !Globals.playerIDGround.Contains(Globals.allplayerListObject[i].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text))
                {
                    SetPlayerInformationOnGround(i, squadPlayerManager.count, "true");

                    // The counter lives on the squad manager and advances once for each row loaded
                    // into a token.
                    squadPlayerManager.count++;
                }
            }
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();


           
            // Cleared here and set again by pointer up and drag end.
            Globals.setTriggerFalseInGround = false;
            indicationBar = false;
            gpdata.index = index; 
            gpdata.GroundPlayerID = id.text;
            gpdata.GroundPlayerName = name.text;
            gpdata.positionOnGround = position;
            gpdata.GroundPlayerEndurence = endurance.fillAmount;
            gpdata.actualRole = actualRole;
            // When the loop above filled the token, these are the row's strings; a FormatException
            // is thrown if any is empty or not a number.
            gpdata.GroundPlayerHealth  =float.Parse(heath);
            gpdata.GroundPlayerRest =float.Parse(rest);
            gpdata.GroundPlayerMoral =float.Parse(morale);
            gpdata.GroundCurrentRole = CurrentRole;
            gpdata.GroundJurseyNumber = jurseyNumber;
            gpdata.GroundRatings = ratings;

            // A fresh copy of gpdata, matched later by GroundPlayerID when it has to be removed.
            GroundPlayerData groundPlayerDataLst = new GroundPlayerData(gpdata.index, gpdata.GroundPlayerID, gpdata.GroundPlayerName, gpdata.positionOnGround,
                gpdata.GroundPlayerEndurence, gpdata.actualRole, gpdata.GroundPlayerHealth, gpdata.GroundPlayerRest , gpdata.GroundPlayerMoral, gpdata.GroundCurrentRole, gpdata.GroundJurseyNumber, gpdata.GroundRatings);
            Globals.groundPlayerDataLst.Add(groundPlayerDataLst);
            // Resolves the position code from the token's current local position before the squad
            // manager rebuilds its formation text.
            SetCurrentRoleInPosition();

            squadPlayerManager.SetFormationText();
        }

        private void OnEnable()
        {
            onetimeEndur = false;
        }


        public void SetPlayerInformationOnGround(int i, int j, string playingField)
        {
            Scrolling scrollingScript = Globals.allplayerListObject[i].GetComponent<Scrolling>();
            // Endurance text is a percentage divided by 100, so "75" gives a fill of 0.75; by
            // argument order the row's injury goes to heath, its morale to rest and its condition
            // to morale.
            GetALLValuesFromScrollData(scrollingScript._playerName, scrollingScript._playerID, float.Parse(scrollingScript._playerEndurance) / 100f,
                scrollingScript.PlayerRoleText.text, "true", transform, scrollingScript._playerActualRole, scrollingScript._playerInjury,
                scrollingScript._playerMorale, scrollingScript._playerCondition, scrollingScript._jurseyNumber, scrollingScript._playerRating);
            // Marks the row as playing with the given string, which Start passes as "true".
            scrollingScript.PlayerIsPlaying.text = playingField;
        }

        /// <summary>
        /// Overwrites every displayed and stored field of the token from the arguments, registers
        /// the id in Globals.playerIDGround, then picks the bar colour from the new fill.
        /// </summary>
        public void GetALLValuesFromScrollData(string _name, string _id, float _fillAmount, string _currentRole, string _isPlaying, Transform _position, 
            string _actualRole, string _health, string _rest, string _moral, string _jurseyNumber, string _ratings)
        {
            endurance.fillAmount = _fillAmount;
            id.text = _id;
            name.text = _name;
            CurrentRole = _currentRole;
            isPlaying = _isPlaying;
            actualRole = _actualRole;
            heath = _health;
            rest = _rest;
            morale = _moral;
            jurseyNumber = _jurseyNumber;
            ratings=_ratings;
            Globals.playerIDGround.Add(_id);
            FillEnduranceBar();
        }

        /// <summary>
        /// Thresholds: 0.6 and above is green, above 0.2 and below 0.6 is yellow, 0.2 and below is
        /// red; 0.6 exactly is green and 0.2 exactly is red. The ranges do not overlap, so one
        /// sprite is loaded per call.
        /// </summary>
        private void FillEnduranceBar()
        {
            if (endurance.fillAmount >= 0.6f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_green");
            }
            if (endurance.fillAmount > 0.20f && endurance.fillAmount < 0.60f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_yellow");
            }
            if (endurance.fillAmount <= 0.2f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_red");
            }
        }


        /// <summary>
        /// Takes whole-number percentages: treatment goes to heath, condition to rest, and
        /// addEndurance 45 gives fill 0.45 with the yellow sprite. Unlike FillEnduranceBar, a value
        /// of 0 or below keeps the previous sprite.
        /// </summary>
        public void SetAddmoreButtonData( int addEndurance, int addTreatment, int addMoral, int addCondition)
        {
            heath = addTreatment.ToString();
            morale = addMoral.ToString();
            rest = addCondition.ToString();
            endurance.fillAmount = float.Parse(addEndurance.ToString()) / 100f;
            if (addEndurance >= 60)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_green");
            }
            else if (addEndurance > 20 && addEndurance < 60)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_yellow");
            }
            else if (addEndurance > 0 && addEndurance <= 20)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_red");
            }
        }

        /// <summary>
        /// Stores the caller's list itself rather than a copy.
        /// </summary>
        public void GetListofHighterImages(List<GameObject> highLightImages)
        {
            hightlighImage = highLightImages;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Starts at 1, leaving the first highlight as it is.
            for (int i = 1; i < hightlighImage.Count; i++){
                 hightlighImage[i].SetActive(true);
            }
            // Paired with ShowRoleArea(false) on pointer up.
            squadPlayerManager.ShowRoleArea(true);
          
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Set on release and cleared in Start and OnBeginDrag; other pitch code reads it
            // through Globals.
            Globals.setTriggerFalseInGround = true;
            for (int i = 1; i < hightlighImage.Count; i++)
            {
                hightlighImage[i].SetActive(false);
                
            }
            squadPlayerManager.ShowRoleArea(false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Both flags are restored by OnEndDrag.
            Globals.setTriggerFalseInGround = false;
            Globals.setScrollingObject = true;

            oneTimeTrigger = false;
        }

        /// <summary>
        /// Called from Update when more than one finger touches; RemoveAllListeners clears
        /// listeners added from script, not those set in the Inspector.
        /// </summary>
        void RemoveButtonListenerInSCroller()
        {
            for (int i = 0; i < Globals.allplayerListObject.Count; i++)
            {
                Globals.allplayerListObject[i].GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            // Assigns the pointer's screen coordinates straight to the world position, so the
            // token follows the finger where screen and world space coincide, as on an overlay
            // canvas.
            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Globals.setTriggerFalseInGround = true;
            Globals.setScrollingObject = false;
            // The loop body tags this token, not the listed objects, so the tag becomes
            // UIDraggable whenever the list has any entries.
            for (int i = 0; i < Globals.addPlayerListObjectGround.Count; i++)
            {
                PlayerPositionDragged script = Globals.addPlayerListObjectGround[i].GetComponent<PlayerPositionDragged>();
                gameObject.tag = "UIDraggable";
            }
            // After the drop, the new local position decides the player's cell and position code;
            // the formation text and placement sound follow.
            SetCurrentRoleInPosition();
            squadPlayerManager.SetFormationText();
            SoundManager.Instance.PlaySquadPlacmentSound();
        }

        void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.gameObject.layer == 9)
            {
                DraggedObjectId = id.text;
            }
            // Layer 5 is Unity's built-in UI layer; here the colliding object is matched by name
            // against the GameManager position grids.
            if (coll.gameObject.layer == 5) 
            {

                // One second later SetObj turns the collider's trigger flag off and on.
                Invoke(nameof(SetObj), 1f);
                
                // Each matching slot adds one entry to that line's index list, and
                // SetFormationPositionPlayer rebuilds the text from the counts.
                for (int i = 0; i < gameManager.STPositionGrid.Count; i++)
                {
                    if (coll.gameObject.name == gameManager.STPositionGrid[i].gameObject.name)
                    {
                        Globals.stPositionIndex.Add(stPos);
                        SetFormationPositionPlayer();
                    }

                }

                // The single index i also walks the ML, DML and DL grids, so each must have at
                // least as many elements as AMLPositionGrid or the lookup throws
                // ArgumentOutOfRangeException. The DL grid feeds DCPositionIndex.
                for (int i = 0; i < gameManager.AMLPositionGrid.Count; i++)
                {
                    if (coll.gameObject.name == gameManager.AMLPositionGrid[i].gameObject.name)
                    {
                        Globals.AMLPositionIndex.Add(amlPos);
                        SetFormationPositionPlayer();
                    }
                    if (coll.gameObject.name == gameManager.MLPositionGrid[i].gameObject.name)
                    {
                        Globals.MLPositionIndex.Add(mlPos);
                        SetFormationPositionPlayer();
                    }
                    if (coll.gameObject.name == gameManager.DMLPositionGrid[i].gameObject.name)
                    {
                        Globals.DMLPositionIndex.Add(dmlPos);
                        SetFormationPositionPlayer();
                    }
                    if (coll.gameObject.name == gameManager.DLPositionGrid[i].gameObject.name)
                    {
                        Globals.DCPositionIndex.Add(dlPos);
                        SetFormationPositionPlayer();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces this player's snapshot with one positioned at the slot's Position_txt label,
        /// hides that label by scaling it to zero, and writes the label into the player's list row.
        /// GroundCurrentRole is carried over from the earlier gpdata value.
        /// </summary>
        void ExchangeGroundPlayersValue(GameObject coll)
        {
            for (int i = 0; i < Globals.groundPlayerDataLst.Count; i++)
            {
                if (Globals.groundPlayerDataLst[i].GroundPlayerID == id.text)
                {
                    Globals.groundPlayerDataLst.RemoveAt(i);
                }
            }
            coll.gameObject.transform.Find("Position_txt").transform.localScale = Vector3.zero;
            position = coll.gameObject.transform.Find("Position_txt").GetComponent<TextMeshProUGUI>().text;
            gpdata.index = index;
            gpdata.GroundPlayerName = name.text;
            gpdata.GroundPlayerID = id.text;
            gpdata.positionOnGround = position;
            gpdata.GroundPlayerEndurence = endurance.fillAmount;
            gpdata.actualRole = actualRole;
            gpdata.GroundPlayerHealth = float.Parse(heath);
            gpdata.GroundPlayerRest = float.Parse(rest);
            gpdata.GroundPlayerMoral = float.Parse(morale);
            gpdata.GroundJurseyNumber = jurseyNumber;
            gpdata.GroundRatings = ratings;
            Globals.groundPlayerDataLst.Add(new GroundPlayerData(gpdata.index, gpdata.GroundPlayerID, gpdata.GroundPlayerName, gpdata.positionOnGround,
                gpdata.GroundPlayerEndurence, gpdata.actualRole, gpdata.GroundPlayerHealth, gpdata.GroundPlayerRest, gpdata.GroundPlayerMoral,
                gpdata.GroundCurrentRole, gpdata.GroundJurseyNumber, gpdata.GroundRatings));


            // A match at j edits allplayerListObject[j], so the two Globals lists must share
            // indices; the overwritten label is the first child of the row's tenth child.
            for (int j = 0; j < Globals.allPlayerIDScrollView.Count; j++)
            {
                if (Globals.allPlayerIDScrollView[j].Contains(id.text))
                {
                    Scrolling scrollingScript = Globals.allplayerListObject[j].GetComponent<Scrolling>();                
                    scrollingScript.PlayerCurrentRole.text = coll.gameObject.transform.Find("Position_txt").GetComponent<TextMeshProUGUI>().text;
                    Globals.allplayerListObject[j].transform.GetChild(9).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =coll.gameObject.transform.Find("Position_txt").GetComponent<TextMeshProUGUI>().text;
                }
               
            }
            // On the first call per instance every row's role text is reset to its actual role;
            // this runs after the loop above, so on that call it also overwrites the text just
            // written for this player.
            if (!draggingGroundObject)
            {
                for (int i = 0; i < Globals.allplayerListObject.Count; i++)
                {
                    if (Globals.allplayerListObject[i].gameObject != null)
                    {
                        Scrolling scrollScript = Globals.allplayerListObject[i].GetComponent<Scrolling>();
                        scrollScript.PlayerCurrentRole.text = scrollScript._playerActualRole;
                        Globals.allplayerListObject[i].transform.GetChild(9).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = scrollScript._playerActualRole;
                    }
                }
                draggingGroundObject = true;
            }
            print("exchange");

        }
        /// <summary>
        /// Maps a position code to a group: GK stays GK; MC, ML and MR become MF; DC, DL, DR and
        /// the DM codes become DF; the AM codes, STR and STL become FW. An unknown code keeps the
        /// earlier currentRole. DMC and AMC are grouped differently from GetRoleFromPosition.
        /// </summary>
        private void SearchCurrentRoleScrollViews(string position)
        {
            if (position == "GK")
            {
                currentRole = "GK";
            }
            else if (position == "MC" || position == "ML" || position == "MR")
            {
                currentRole = "MF";
            }
            else if (position == "DC" || position == "DL" || position == "DR"
                || position == "DMC" || position == "DML" || position == "DMR")
            {
                currentRole = "DF";
            }
            else if (position == "AML" || position == "AMC" || position == "AMR" || position == "STR" || position == "STL")

            {
                currentRole = "FW";
            }
            // Writes the group to both the snapshot and the public CurrentRole field.
            gpdata.GroundCurrentRole = CurrentRole = currentRole;
            // Only the first row whose id entry contains this id is updated: it gets the group as
            // its role text and the raw code as its shown current role.
            for (int j = 0; j < Globals.allPlayerIDScrollView.Count; j++)
            {
                if (Globals.allPlayerIDScrollView[j].Contains(id.text))
                {
                    Scrolling scrollingScript = Globals.allplayerListObject[j].GetComponent<Scrolling>();
                    scrollingScript._playerRoleText = currentRole;
                    scrollingScript.PlayerCurrentRole.text = position;
                    break;
                }
            }
        }

        /// <summary>
        /// While a layer 9 object overlaps, the token's own box collider is set back to trigger
        /// mode on each physics step.
        /// </summary>
        void OnTriggerStay2D(Collider2D coll)
        {
            if (coll.gameObject.layer == 9)
            {
                gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
            }
        }
        void OnTriggerExit2D(Collider2D other)
        {
            
            // Leaving a slot undoes OnTriggerEnter2D: one entry is removed per matching grid, so
            // the counts fall back.
            if (other.gameObject.layer == 5) 
            {
                // Once per drag, the slot being left shows its label again.
                if (!oneTimeTrigger)
                {
                    other.gameObject.transform.Find("Position_txt").transform.localScale = Vector3.one;
                    oneTimeTrigger = true;
                }

                // An empty formation string is replaced by "1", so this branch runs only while the
                // formation is still empty.
                if (Globals.squadPlayerDetails.formation==string.Empty)
                {
                    other.gameObject.transform.Find("Position_txt").transform.localScale = Vector3.one;
                    Globals.squadPlayerDetails.formation = "1";
                }
                for (int i = 0; i < gameManager.STPositionGrid.Count; i++)
                {
                    if (other.gameObject.name == gameManager.STPositionGrid[i].gameObject.name)
                    {
                        Globals.stPositionIndex.Remove(stPos);
                        SetFormationPositionPlayer();
                    }

                }
                // The same shared-index requirement on the ML, DML and DL grids applies as in
                // OnTriggerEnter2D.
                for (int i = 0; i < gameManager.AMLPositionGrid.Count; i++)
                {
                    if (other.gameObject.name == gameManager.AMLPositionGrid[i].gameObject.name)
                    {
                        Globals.AMLPositionIndex.Remove(amlPos);
                        SetFormationPositionPlayer();
                    }
                    if (other.gameObject.name == gameManager.MLPositionGrid[i].gameObject.name)
                    {
                        Globals.MLPositionIndex.Remove(mlPos);
                        SetFormationPositionPlayer();
                    }
                    if (other.gameObject.name == gameManager.DMLPositionGrid[i].gameObject.name)
                    {
                        Globals.DMLPositionIndex.Remove(dmlPos);
                        SetFormationPositionPlayer();
                    }
                    if (other.gameObject.name == gameManager.DLPositionGrid[i].gameObject.name)
                    {
                        Globals.DCPositionIndex.Remove(dlPos);
                        SetFormationPositionPlayer();
                    }

                }
                
            }
            if (other.gameObject.layer == 9)
            {
                // Scrolling.refDraggedObject must be set here, or GetComponent throws.
                Scrolling scroll = Scrolling.refDraggedObject.GetComponent<Scrolling>();

                for (int i = 0; i < Globals.groundPlayerDataLst.Count; i++)
                {
                    if (Globals.groundPlayerDataLst[i].GroundPlayerID == id.text)
                    {
                        Globals.groundPlayerDataLst.RemoveAt(i);
                    }
                }
                // The swap happens only when the dragged row's player is not already on the pitch;
                // either way the token's snapshot is re-added from gpdata below.
                if (!Globals.playerIDGround.Contains(scroll._playerID))
                {
                    ExchangeVlauesDraggedObjectScrollview();
                }
                Globals.groundPlayerDataLst.Add(new GroundPlayerData(gpdata.index,gpdata.GroundPlayerID,gpdata.GroundPlayerName,gpdata.positionOnGround,
                    gpdata.GroundPlayerEndurence,gpdata.actualRole,gpdata.GroundPlayerHealth,gpdata.GroundPlayerRest,gpdata.GroundPlayerMoral,
                    gpdata.GroundCurrentRole, gpdata.GroundJurseyNumber, gpdata.GroundRatings));
            }
        }


        /// <summary>
        /// Runs only while Globals.movePlayerListDraggedObject is false. The dragged row's player
        /// moves into this token: the old id leaves playerIDGround and the new one joins it, and
        /// the row is marked playing and tinted with gameManager.blackColorImage. The token keeps
        /// its position, so the new player takes its cell. Here injury goes to heath, condition to
        /// rest and morale to morale.
        /// </summary>
        private void ExchangeVlauesDraggedObjectScrollview()
        {
            if (!Globals.movePlayerListDraggedObject)
            {
                Scrolling scroll = Scrolling.refDraggedObject.GetComponent<Scrolling>();
                endrag = false;
                Globals.playerIDGround.Remove(id.text);
                scroll.PlayerCurrentRole.text = position;
                scroll.PlayerIsPlaying.text = "true";
                name.text = gpdata.GroundPlayerName = scroll._playerName;
                id.text = gpdata.GroundPlayerID = scroll._playerID;
               actualRole = gpdata.actualRole = scroll.PlayerPosition.text;
               isPlaying = "true";
               heath = scroll._playerInjury;
               rest = scroll._playerCondition;
               morale = scroll._playerMorale;
               gpdata.GroundJurseyNumber = jurseyNumber = scroll._jurseyNumber;
               gpdata.GroundPlayerHealth = float.Parse(heath);
               gpdata.GroundPlayerRest = float.Parse(rest);
               gpdata.GroundPlayerMoral = float.Parse(morale);
               gpdata.GroundRatings = scroll._playerRating;
                // EnduranceFill reads the same row percentage as the line below, so the bar and
                // gpdata.GroundPlayerEndurence agree.
                EnduranceFill();
                gpdata.positionOnGround = position;
                gpdata.GroundPlayerEndurence = float.Parse(scroll._playerEndurance) / 100f;
                
                Scrolling.refDraggedObject.GetComponent<Button>().image.color = gameManager.blackColorImage;
                Globals.playerIDGround.Add(scroll._playerID);
                // Re-reads the cell so that the icon reflects the new player's actual role.
                SetCurrentRoleInPosition();
                SoundManager.Instance.PlaySquadPlacmentSound();
            }
        }
        /// <summary>
        /// Uses the same thresholds as FillEnduranceBar, but the fill comes from the dragged row's
        /// endurance text: "15" gives 0.15 and the red sprite.
        /// </summary>
        private void EnduranceFill()
        {
            Scrolling scroll = Scrolling.refDraggedObject.GetComponent<Scrolling>();
            endurance.fillAmount = float.Parse(scroll._playerEndurance) / 100f;
            if (endurance.fillAmount >= 0.6f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_green");
            }
            if (endurance.fillAmount > 0.20f && endurance.fillAmount < 0.60f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_yellow");
            }
            if (endurance.fillAmount <= 0.2f)
            {
                endurance.sprite = Resources.Load<Sprite>("endurance_bar_red");
            }
        }


        private void SetFormationPositionPlayer()
        {
            // Joins the DC, DML, ML, AML and ST counts with "  -  ": four DC, no DML, four ML, no
            // AML and two ST give "4  -  0  -  4  -  0  -  2".
            excludeZeroFormationValue = Globals.DCPositionIndex.Count.ToString() + "  -  " + Globals.DMLPositionIndex.Count.ToString() + "  -  " + Globals.MLPositionIndex.Count.ToString() + "  -  " + Globals.AMLPositionIndex.Count.ToString() + "  -  " + Globals.stPositionIndex.Count.ToString();
 
            // The label is written only on the squad-setup screen; GameObject.Find searches the
            // scene on every call.
            if (FkHomeUI._instance.currentScreen == FkHomeUI.EFkHomeScreens.squadsetup && GameObject.Find("SquadSetUpScreen").GetComponent<SquadPlayerManage>().teamFormationText.text != null)
            {
                GameObject.Find("SquadSetUpScreen").GetComponent<SquadPlayerManage>().teamFormationText.text = excludeZeroFormationValue;
            }
            
        }
        /// <summary>
        /// The switch reads the CurrentRole parameter, which hides the field that
        /// SearchCurrentRoleScrollViews has just set. The icon shows when ActualRole is another
        /// group, as with DF and MF; a GK or unknown CurrentRole matches no case and leaves the
        /// icon unchanged.
        /// </summary>
        private void ShowWrongPositionIndicationBar(string CurrentRole, string Positions, string ActualRole)
        {
            SearchCurrentRoleScrollViews(Positions);
            SearchObjectFromScrollViewIndicationBarTrue();
            switch (CurrentRole)
            {
                case "DF": if (ActualRole == "FW" || ActualRole == "MF" || ActualRole == "GK")
                    {
                        informationIconBar.SetActive(true);
                    }
                    else
                    {
                        informationIconBar.SetActive(false);
                    }
                    break;
                case "MF": if (ActualRole == "FW" || ActualRole == "DF" || ActualRole == "GK")
                    {
                        informationIconBar.SetActive(true);
                    }
                    else
                    {
                        informationIconBar.SetActive(false);
                    }
                    break;
                case "FW": if (ActualRole == "MF" || ActualRole == "DF" || ActualRole == "GK")
                    {
                        informationIconBar.SetActive(true);
                    }
                    else
                    {
                        informationIconBar.SetActive(false);
                    }
                    break;
            }
        }
        /// <summary>
        /// The first row matching this id gets its information icon switched on, with the caution
        /// sprite when its actual role differs from its role text and the correct sprite otherwise.
        /// </summary>
        private void SearchObjectFromScrollViewIndicationBarTrue()
        {
            for (int j = 0; j < Globals.allPlayerIDScrollView.Count; j++)
            {
                if (Globals.allPlayerIDScrollView[j].Contains(id.text))
                {
                    Scrolling scrollingScript = Globals.allplayerListObject[j].GetComponent<Scrolling>();
                    if (scrollingScript._playerActualRole != scrollingScript._playerRoleText)
                    {
                        scrollingScript.PlayerInformationIcon.gameObject.SetActive(true);
                        scrollingScript.PlayerInformationIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("caution");
                    }
                    else
                    {
                        scrollingScript.PlayerInformationIcon.SetActive(true);
                        scrollingScript.PlayerInformationIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("correct");
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on every focus gain and loss for each token: the component is disabled while the
        /// app is unfocused, and the home screen is opened either way.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {

            enabled = focus;
            FkHomeUI._instance.OpenHomeScreen();
        }
        /// <summary>
        /// Called through Invoke one second after entering a slot; the collider ends the call as a
        /// trigger.
        /// </summary>
        void SetObj()
        {
            gameObject.GetComponent<BoxCollider2D>().isTrigger = false;
            gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
        }

        /// <summary>
        /// With two or more touches, every list row loses its scripted click listeners and this
        /// token loses its tag; a single touch restores UIDraggable; with no touch the tag stays as
        /// it is.
        /// </summary>
        private void Update()
        {
            if (Input.touchCount > 1)
            {
                RemoveButtonListenerInSCroller();
                gameObject.tag = "Untagged";
            }else if (Input.touchCount==1)
            {
                gameObject.tag = "UIDraggable";
            }
        }

        public void SetCurrentRoleInPosition()
        {
            // Every squad entry with this id is updated, since the loop does not stop at the first
            // match.
            foreach (SquadPlayer squadPlayer in Globals.squadPlayerDetails.allSquadPlayer)
                if (squadPlayer.id == id.text)
                {
                    int xValue, yValue;
                    // The local position becomes a grid cell in tens: (-153, 248) gives (-15, 25).
                    // Mathf.RoundToInt sends halves to the even number, so 25 gives 2.5 and then
                    // 2.
                    xValue = Mathf.RoundToInt(transform.localPosition.x / 10f);
                    yValue = Mathf.RoundToInt(transform.localPosition.y / 10f);

                    string position = SquadPlayerRole.GetRoleInPosition(xValue, yValue);
                    // A position with no role snaps the token to its parent's origin and looks up
                    // cell (0, 0); that second result is stored even if it is empty too.
                    if (string.IsNullOrEmpty(position))
                    {
                        transform.localPosition = Vector3.zero;
                        xValue = Mathf.RoundToInt(transform.localPosition.x / 10f);
                        yValue = Mathf.RoundToInt(transform.localPosition.y / 10f);
                        position = SquadPlayerRole.GetRoleInPosition(xValue, yValue);
                    }

                    squadPlayer.x = xValue;
                    squadPlayer.y = yValue;
                    squadPlayer.positionPlayer = position;
                    // Stores the position code, not a group, in CurrentRole.
                    CurrentRole = position;
                    // The warning icon appears when the player's actual role differs from the
                    // group of this cell.
                    informationIconBar.SetActive(squadPlayer.actualRole != GetRoleFromPosition(position));
                }
        }

        /// <summary>
        /// Maps a position code to a group. Codes not listed, such as DML, DMR, STR or STL, return
        /// an empty string, which then differs from any non-empty actual role in
        /// SetCurrentRoleInPosition.
        /// </summary>
        public string GetRoleFromPosition(string position)
        {
            switch (position)
            {
                case "GK":
                    return "GK";
                case "DC":
                case "DL":
                case "DR":
                    return "DF"; 
                case "DMC":
                case "MC":
                case "ML":
                case "MR":
                case "AMC":
                    return "MF";
                case "ST":
                case "AML":
                case "AMR":
                    return "FW"; 
            }
            return string.Empty;
        }
    }
}
