/*
 * Plays a one-shot swipe kick. A press that raycasts onto the object named Sphere arms the kick,
 * and the release sets the rigidbody velocity along the swipe, at swipe distance over swipe time
 * capped at 59. The first qualifying collision then decides the outcome: Back pays the centre
 * reward, Left or Right the corner reward, and other objects except Cube and the posts count as a
 * miss. If the ball comes to rest first, its z position decides instead. The result popup appears
 * after two seconds, and closing it posts rewardAmount to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.Networking;

namespace Mivarel
{
    public class Reward_Ball : MonoBehaviour
    {
        float startTimeOnTouchInitial;
        Vector3 startPosTouch;

        Vector3 directionToSwipe;
        Vector3 firstPosition;
        Vector3 lastPosition;
        float powerSwipeBall;
        bool moveBall = true;
        Vector3 velocityBall;
        public Vector3[] randomBallPosition;
        Vector3 dirToSwipe;
        Touch firstTouch;
        Touch lastTouch;
        public GameObject popUpScreen;
        public TextMeshProUGUI textPopUpScreen;

        bool oneTimeRewads = false,kickBall = true;
        bool oneTimeBallKicked;
        public GameObject bottomGoalPostLine;

        string rewardCoinCenter;
        string rewardCoinCorner;
        string rewardAmount;

        // Use this for initialization
        void Start()
        {
            // The ball starts at a randomly chosen spot from randomBallPosition.
            this.gameObject.transform.position = randomBallPosition[UnityEngine.Random.Range(0, randomBallPosition.Length)];

            rewardCoinCenter = UnityEngine.Random.Range(Globals.dailyRewardDetail.minCenterGoal, Globals.dailyRewardDetail.maxCenterGoal).ToString();
            rewardCoinCorner = UnityEngine.Random.Range(Globals.dailyRewardDetail.minCornerGoal, Globals.dailyRewardDetail.maxCornerGoal).ToString();

            // A miss leaves this at 0, which is the value SetDailyReward posts.
            rewardAmount = "0";
        }
        void Update()
        {
            if (!oneTimeBallKicked)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Start point and time are recorded on every press, but only a hit on Sphere
                    // clears kickBall so the release is handled.
                    startPosTouch = Input.mousePosition;
                    startTimeOnTouchInitial = Time.time;

                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.name == "Sphere")
                        {
                            kickBall = false;
                        }
                    }
                }

                if (Input.GetMouseButtonUp(0) && !kickBall)
                {
                    Vector3 endPostTouchMouse = Input.mousePosition;
                    float endTimeOnTouch = Time.time;
                    // Both screen points get the same depth of 0.1 so they map onto one world
                    // plane just in front of the camera.
                    startPosTouch.z = 0.1f;
                    endPostTouchMouse.z = 0.1f;

                    startPosTouch = Camera.main.ScreenToWorldPoint(startPosTouch);
                    endPostTouchMouse = Camera.main.ScreenToWorldPoint(endPostTouchMouse);

                    float timeForSwipe = endTimeOnTouch - startTimeOnTouchInitial;
                    dirToSwipe = (endPostTouchMouse - startPosTouch);

                    float swipeDistance = dirToSwipe.magnitude;

                    powerSwipeBall = swipeDistance / timeForSwipe;

                    // A swipe of 3 world units in 0.05 s gives 60, which is not above 60, and a
                    // swipe of 4 units in 0.05 s gives 80, which becomes 59.
                    if (powerSwipeBall > 60)
                    {
                        powerSwipeBall = 59;
                    }
                    if (powerSwipeBall < 60)
                    {
                        moveBall = false;
                        velocityBall = dirToSwipe.normalized * powerSwipeBall;

                        this.gameObject.GetComponent<Rigidbody>().velocity = velocityBall;
                    }

                }

                if (moveBall == false)
                {
                    // This reduces to 1 / (deltaTime * power); at power 20 and deltaTime 0.02 it
                    // gives 2.5, so angularDrag becomes 6.5. A zero-length swipe gives NaN, which
                    // fails the test and uses 0.5.
                    powerSwipeBall = powerSwipeBall / (Time.deltaTime * powerSwipeBall * powerSwipeBall);

                    if (powerSwipeBall > 0)
                    {
                        this.gameObject.GetComponent<Rigidbody>().angularDrag = powerSwipeBall + 4;
                    }
                    else
                        this.gameObject.GetComponent<Rigidbody>().angularDrag = 0.5f;

                    // The kick is now spent; setting kickBall true lets later frames run the
                    // resting check until a collision or that check clears it.
                    moveBall = true;
                    oneTimeBallKicked = true;
                    kickBall = true;
                }
            }
            if(oneTimeBallKicked && kickBall)
            {
                CheckIfBallIsStuck();
            }
        }
       
        void CheckIfBallIsStuck()
        {
            if (this.gameObject.GetComponent<Rigidbody>().IsSleeping())
            {
                kickBall = false;
                // A ball that comes to rest at z of -12.5 or beyond counts as a centre goal;
                // clearing kickBall above stops further checks, so only one popup opens.
                if (this.gameObject.transform.position.z >= -12.5f)
                {
                    rewardAmount = rewardCoinCenter;
                    StartCoroutine(OpenRewardScreen("You Won " + rewardCoinCenter + " coins"));
                }
                else
                {
                    StartCoroutine(OpenRewardScreen("Better luck next time."));
                }
            }
        }

        
        public void ResetBall()
        {
            this.gameObject.transform.position = randomBallPosition[UnityEngine.Random.Range(0, randomBallPosition.Length)];
            oneTimeRewads = false;
            oneTimeBallKicked = false;
        }
        void OnCollisionEnter(Collision coll)
        {
            // Once a goal collision sets oneTimeRewads, later collisions are ignored; a miss
            // leaves it false, so a later hit on Back, Left or Right can still award coins and
            // open another popup.
            if (!oneTimeRewads)
            {
                if (coll.gameObject.name == "Back")
                {
                    oneTimeRewads = true;
                    kickBall = false;
                    rewardAmount = rewardCoinCenter;
                    StartCoroutine(OpenRewardScreen("You Won " + rewardCoinCenter + " coins"));                    
                }
                else if(coll.gameObject.name == "Right")
                {
                    oneTimeRewads = true;
                    kickBall = false;
                    rewardAmount = rewardCoinCorner;
                    StartCoroutine(OpenRewardScreen("You Won " + rewardCoinCorner + " coins"));
                }
                else if (coll.gameObject.name == "Left")
                {
                    oneTimeRewads = true;
                    kickBall = false;
                    rewardAmount = rewardCoinCorner;
                    StartCoroutine(OpenRewardScreen("You Won " + rewardCoinCorner + " coins"));
                }
                else if (coll.gameObject.name != "Cube" && coll.gameObject.name != "LPost" && coll.gameObject.name != "RPost")
                {
                    oneTimeRewads = false;
                    kickBall = false;
                    StartCoroutine(OpenRewardScreen("Better luck next time."));
                }
            }
        }
        IEnumerator OpenRewardScreen(string showText)
        {
            // The two-second wait lets the ball settle visibly before the result appears.
            yield return new WaitForSeconds(2.0f);
            textPopUpScreen.text = showText;
            popUpScreen.SetActive(true);
        }

        public void PopUpCloseButton()
        {
            // The reward is posted only when CheckInternet returns false; a true result shows the
            // connection error popup instead.
            if (!FKManager.Instance.CheckInternet())
            {
                StartCoroutine(SetDailyReward());
            }
            else
            {
                FKManager.Instance.ShowErrorPopup("Pleaase check your internet connection.");
            }
        }
        IEnumerator SetDailyReward()
        {
            FKManager.Instance.ShowLoadingScreen();
            DailyRewardSet dr = new DailyRewardSet();
            dr.reward_coins = int.Parse(rewardAmount);
            string url = Constants.URL_SETREWARDVALUE;
            // The empty form body is replaced with a raw UTF-8 JSON body holding reward_coins.
            UnityWebRequest _request = UnityWebRequest.Post(url, string.Empty);
            _request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(dr)));
            _request.SetRequestHeader("AUTHTOKEN", Globals.userIDToken);
            _request.SetRequestHeader("Accept", "application/mivarel.com; version=1");
            _request.SetRequestHeader("Content-type", "application/json");
            yield return _request.SendWebRequest();

            // Transport or HTTP failures show a generic error; a response containing
            // RESPONSE_ERROR signs the user out; anything else flags the return and loads the home
            // scene.
            if (_request.isNetworkError || _request.isHttpError)
            {
                Debug.Log(_request.error);
                FKManager.Instance.ShowErrorPopup(Constants.ERROR_SOMETINGWRONG);
            }
            else if (_request.downloadHandler.text.Contains(Constants.RESPONSE_ERROR))
                FKManager.Instance.BacktoNativeSignOut();
            else
            {
                Globals.isBackFromRewadScene = true;
                FKManager.Instance.ChangeScene(GameScenes.FKHome);
            }
            _request.Dispose();
        }
    }

}
