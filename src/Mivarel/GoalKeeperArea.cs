/*
 * When either team's keeper leaves this trigger volume, its state is set to GO_ORIGIN so it walks
 * back home.
 */
using UnityEngine;
using TMPro;

namespace Mivarel
{
    public class GoalKeeperArea : MonoBehaviour
    {

        void OnTriggerExit(Collider coll)
        {
            if (coll.CompareTag("GoalKeeper_Oponent") || coll.CompareTag("GoalKeeper"))
            {
                coll.gameObject.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.GO_ORIGIN;
            }
        }

    }
}
