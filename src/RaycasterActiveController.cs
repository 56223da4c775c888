/*
 * Turns the assigned GraphicRaycaster on one second after Start, through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycasterActiveController : MonoBehaviour {

	public GraphicRaycaster mRay;
	
	void Start () {
        Invoke("active", 1f);
	}

    private void active()
    {
        mRay.enabled = true;
    }

    void OnDestroy()
    {
        mRay = null;
    }
}
