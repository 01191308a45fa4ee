/*
 * Sets screen orientation: SetFinalOrientation allows autorotation between the two landscape sides
 * only and clears the static needChange flag, while SetTemporaryOrientation locks to the landscape
 * side the device reports, else to LandscapeLeft.
 */
using UnityEngine;

public class ForceOrientation : MonoBehaviour {
    static bool needChange = true;
    ScreenOrientation defaultOrientation = ScreenOrientation.LandscapeLeft;
    void SetFinalOrientation() {
        needChange = false;

				Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;

        // AutoRotation comes after the autorotateTo flags, so rotation stays limited to the two
        // landscape sides.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
    void SetTemporaryOrientation() {
        if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        else if(Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            Screen.orientation = ScreenOrientation.LandscapeRight; 
        else Screen.orientation = defaultOrientation;
    }
}
