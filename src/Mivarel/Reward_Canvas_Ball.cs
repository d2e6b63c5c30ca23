/*
 * Shows the instruction screen with the ball hidden, then swaps them on any mouse press or tap, or
 * when BallbtnClick is called.
 */
using UnityEngine;

namespace Mivarel
{
    public class Reward_Canvas_Ball : MonoBehaviour
    {
        public GameObject instructionScreen, soccerBall;
        void Start()
        {
            instructionScreen.SetActive(true);
            soccerBall.SetActive(false);
        }
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                instructionScreen.SetActive(false);
                soccerBall.SetActive(true);
            }
        }
        public void BallbtnClick()
		{
            instructionScreen.SetActive(false);
            soccerBall.SetActive(true);
        }
    }
}
