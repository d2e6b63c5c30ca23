/*
 * Switches the home screen between three panels: each public method activates one assigned
 * GameObject and deactivates the other two.
 */
using UnityEngine;

public class HomeScreenButtonAnimationControler : MonoBehaviour
{
	/// <summary>
	/// All three references must be assigned in the Inspector, or these methods throw.
	/// </summary>
	public GameObject Challange;
	public GameObject Transfer;
	public GameObject Shop;
    public void PlayTransferAnimation()
    {
        Transfer.SetActive(true);
        Challange.SetActive(false);
        Shop.SetActive(false);
    }

    public void PlayShopAnimation()
    {
        Transfer.SetActive(false);
        Challange.SetActive(false);
        Shop.SetActive(true);
    }

    public void PlayChallangeAnimation()
    {
        Transfer.SetActive(false);
        Challange.SetActive(true);
        Shop.SetActive(false);
    }
}
