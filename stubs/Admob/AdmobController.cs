// Stand-in for the project's AdMob wrapper (AdmobController, not in the first commit): no ad network.
// The boot scene's adController object holds it; an interstitial shows nothing but is counted and logged.
using UnityEngine;

public class AdmobController : MonoBehaviour
{
	public static AdmobController instance;
	/// <summary>Test hook: how many interstitials this controller was asked to show.</summary>
	public int interstitialShown;

	void Awake() { instance = this; }

	public void ShowInterstitialAd()
	{
		interstitialShown++;
		Debug.Log("[admob] interstitial ad shown (" + interstitialShown + ")");
	}
}
