/*
 * Computes a smaller full-screen resolution for low-quality devices whose landscape screen is
 * taller than 719 pixels. It picks the candidate height whose scaled width lands nearest a whole
 * number, and applies the result only when it is marked valid.
 */
using UnityEngine;
using System.Collections.Generic;
public class Build_ScreenResolution : MonoBehaviour {
	public static bool ChangeResolution() {
		int width = 0, height = 0;
		bool isResultValid = CalculateResolutionForLowQuality(Screen.width, Screen.height, out width, out height);
		isResultValid = false;  // 有条件的高了也不合适
		if (isResultValid) {
			Screen.SetResolution(width, height, true);
			Debug.Log("SetResolution " + width+"*"+height);
		}

		return isResultValid;		
	}

	private static bool CalculateResolutionForLowQuality(int iWidth, int iHeight, out int oWidth, out int oHeight) {
		bool isResultValid = false;
		oWidth = iWidth;
		oHeight = iHeight;
		int minHeightTarget = 719; 
		List<int> candidateHeights = new List<int>() { 480 };

		// Example: a low-quality 1280x720 screen passes, and candidate 480 gives 480*1280/720 =
		// 853.33 with fraction 0.33, which beats the 999999 start. The result is therefore 853x480
		// rather than the 640x360 default.
		if (BaseBuildDifferenceService.IsLowResQuality && iHeight > minHeightTarget && iWidth >= iHeight) {
			oWidth = 640;
			oHeight = 360;
			float minFraction = 999999f;
			for (int i = 0; i < candidateHeights.Count; i++) {
				int candidateHeight = candidateHeights[i];
				float candidateWidth = (float)(candidateHeight * iWidth) / iHeight;
				float fraction = Mathf.Abs(candidateWidth - Mathf.Round(candidateWidth));
				if (fraction - minFraction < -0.001f) {
					minFraction = fraction;
					oHeight = candidateHeight;
					oWidth = Mathf.RoundToInt(candidateWidth);
				}
			}
			isResultValid = true;
			Debug.Log("CalculateResolutionForLowQuality input: " + iWidth + "*" + iHeight);
			Debug.Log("CalculateResolutionForLowQuality result: " + oWidth + "*" + oHeight);
		}

		return isResultValid;		
	}
}
