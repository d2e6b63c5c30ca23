/*
 * Starts a goalkeeper dive when a fast, free-moving ball enters this zone. The zone's own tag
 * picks the direction. On a dive, the keeper's timer is zeroed and its state is set to JUMP_LEFT
 * or JUMP_RIGHT, which the keeper's Update then plays out.
 */
using UnityEngine;
using TMPro;

namespace Mivarel
{
    public class GoalKeeperJump : MonoBehaviour
    {
        public GoalKeeper goalKeeper;

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Ball"))
            {
                Vector3 forward  = goalKeeper.transform.right;
                Vector3 ball     = other.gameObject.GetComponent<Rigidbody>().velocity;

                ball.Normalize ();

                float dot = Vector3.Dot (forward, ball);

                // Acos of the dot of two unit vectors is the angle in radians, and 57 scales it to
                // roughly degrees. The result runs from 0 to about 179.
                float angle = Mathf.Acos (dot) * 57.0f;

                // A dive needs the ball moving more than 90° away from the keeper's right axis,
                // faster than 5 units per second, and under physics rather than held. A still ball
                // normalizes to zero, giving about 89.5°, so it never qualifies.
                if (angle > 90.0f && angle < 270.0f)
                {
                    if (other.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 5.0f)
                    {
                        if (other.gameObject.GetComponent<Rigidbody>().isKinematic == false)
                        {
                            if (this.tag == "GoalKeeper_Jump_Left")
                            {
                                goalKeeper.transitionTimer = 0.0f;
                                goalKeeper.state = GoalKeeper.GoalKeeper_State.JUMP_LEFT;
                            }
                            if (this.tag == "GoalKeeper_Jump_Right")
                            {
                                goalKeeper.transitionTimer = 0.0f;
                                goalKeeper.state = GoalKeeper.GoalKeeper_State.JUMP_RIGHT;
                            }
                        }
                    }

                }
                    
            }
            
        }
    }
}
