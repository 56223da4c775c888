/*
 * Shows the VIP description only while the pointer is held down on this object.
 */
using UnityEngine;

public class VipTouchController : MonoBehaviour
{
	public GameObject vipDescribe;

	private void OnMouseDown()
	{
		vipDescribe.SetActive(true);
	}

	private void OnMouseUp()
	{
		vipDescribe.SetActive(false);
	}
}
