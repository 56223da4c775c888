using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// This component adjusts the drag threshold of the EventSystem in order to 
/// correctly detect drags on touchscreens with very high DPIs.
/// 
/// https://developer.android.com/training/multiscreen/screendensities.html#dips-device-independent-pixels
/// - On a medium-density screen (mdpi), a DIP is equivalent to one pixel.
/// - On a high-density screen (hdpi), a DIP is 1.5 pixels.
/// - On an extra-high-density screen (xhdpi), a DIP is 2 pixels
/// - On an extra-extra-high-density screen (xxhdpi), a DIP is equal to 3 pixels. 
/// - On an extra-extra-extra-high-density screen (xxxhdpi), a DIP is 4 pixels."
/// 
/// That means that for a high-DPI screen, the value should approximately be
/// 
///      pixelDragThreshold = DPI / 160.0f;
/// 
/// Example: A 12.85" Microsoft Surface 3 (DPI 267) should get 267 / 160 = 1.68.
/// 
/// If you overwrite pixelDragThreshold in the inspector, the value will be 
/// overwitten in Awake() on startup. For best results attach this component
/// at the EventSystem GameObject.
/// </summary>
public class ThresholdController : MonoBehaviour
{
 	/// <summary>
		/// Conversion factor from inch to cm.
		/// </summary>
    const float inchToCm = 2.54f;
    
    /// <summary>
		/// Scaled UI - reference to the EventSystem.
		/// </summary>
    [SerializeField]
    private EventSystem eventSystem;
    
    /// <summary>
		/// Finger movement in cm on the screen before the movement is considered a drag.
		/// The default value of 0.5cm should be appropriate for touchscreens. This value
		/// is however not something that can be obtained automatically. It makes sense
		/// to optionally fine-tune this value based on tests.
		/// </summary>
    [SerializeField]
    private float dragThresholdCM = 0.5f; // fine-tune this value if appropriate
      
    /// <summary>
		/// Calculates the drag threshold, sets the proper EventSystem.pixelDragThreshold
		/// and hands it to the EventSystem itself if it has been assigned.  
		/// </summary>
    private void SetDragThreshold() 
    {
        if (eventSystem != null)  {
            // Example: 0.5 cm at 267 DPI gives 0.5 * 267 / 2.54 ≈ 52.6, truncated to 52 pixels.
            // Screen.dpi is 0 when unknown, which makes the threshold 0.
            eventSystem.pixelDragThreshold = (int) (dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

    /// <summary>
		/// MonoBehavior function.
		/// </summary>
    private void Awake() {
        SetDragThreshold();
    }
}
