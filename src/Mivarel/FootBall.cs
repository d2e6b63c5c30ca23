using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// The match ball: while a player owns it, it is carried at his feet; free, its Rigidbody moves it.
    /// </summary>
    public class FootBall : MonoBehaviour
    {
        public GameObject owner;
        public float distanceToOwner = 1.2f;

        float groundHeight;

        void Start()
        {
            groundHeight = transform.position.y;
        }

        void LateUpdate()
        {
            if (owner == null)
                return;
            Vector3 feet = owner.transform.position + owner.transform.forward * distanceToOwner;
            transform.position = new Vector3(feet.x, groundHeight, feet.z);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
