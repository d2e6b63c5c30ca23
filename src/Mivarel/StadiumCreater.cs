/*
 * Rings the origin with copies of one stadium slice at start, and later brings the play area,
 * grass and player camera into use.
 */
using UnityEngine;

namespace Mivarel
{
	public class StadiumCreater : MonoBehaviour
	{

		public GameObject stadiumSlice;
		public GameObject playerCam;
		public GameObject grassField;
		public GameObject playArea;
		public GameObject cloudEffect;

		public int angle = 18; //20 * 18 = 360, circle completed
		public float radius = 95f;

		void Start()
		{
			
			playArea.layer = 0;
			grassField.layer = 0;
            playerCam.SetActive(false);
            
			// Integer division: angle 18 gives 20 copies. Slice i sits at angle*i degrees, so i =
			// 5 lands at (0, 0, -95) with a 90 degree yaw, and the negated z keeps each slice's
			// local X axis pointing out from the centre.
			int copiesCount = 360 / angle;
			for (int i = 0; i < copiesCount; i++)
			{

				//circle calculation
				float ang = angle * i * Mathf.Deg2Rad;
				float posX = radius * Mathf.Cos(ang);
				float posZ = radius * Mathf.Sin(ang);

                Instantiate(stadiumSlice, // Original game object
				                                    new Vector3(posX, 0f, -posZ), // Position
				                                    Quaternion.Euler(0f, ang * Mathf.Rad2Deg, 0f)); // Rotation

			}
		}


		public void ActivatePlayerCamera()
		{
			
			// Layer 9 replaces the default layer 0 set in Start; the cloud effect is removed one
			// second later.
			playArea.layer = 9;
			grassField.layer = 9;
			playerCam.SetActive(true);

           
            Destroy(cloudEffect, 1f);
		}

	}

}
