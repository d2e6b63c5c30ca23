/*
 * Once a goal animation ends with fading armed, the Animator's Fade trigger fires two seconds
 * later, and the flag clears two seconds after that.
 */
using UnityEngine;

namespace Mivarel
{
    public class LogoAnimation : MonoBehaviour
    {
        public bool doNeedToFade = false;

        public void GoalAnimDone()
        {
            if (doNeedToFade == true)
            {
                Invoke("Fade", 2.0f);
            }
        }

        void Fade()
        {
            this.GetComponent<Animator>().SetTrigger("Fade");
            Invoke("Reset", 2.0f);
        }

        void Reset()
        {
            doNeedToFade = false;
        }
    }
}
