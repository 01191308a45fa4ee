/*
 * Decides once per run whether the device gets low or high resource quality, based on system plus
 * graphics memory. The choice is cached in a static field the first time IsLowResQuality is read.
 * It is then compared with the value stored in PlayerPrefs, and asset bundle handling is notified
 * when the two differ.
 */
using Assets.Scripts.Utility;
using UnityEngine;

public class BaseBuildDifferenceService
{
	//true goes Enemy within Resource bundles, else in Main bundles
	public static readonly bool DisableEnemyBundles = true;
	public enum eResQualityType
        {
            UnKnown,
            Low,
            High,
        }

		/// <summary>
		/// Starts as UnKnown, which IsLowResQuality treats as not yet detected; after the first
		/// detection it stays Low or High for the rest of the process.
		/// </summary>
		private static eResQualityType resQualityType;
		public static bool IsLowResQuality
        {
            get
            {
                if (resQualityType == eResQualityType.UnKnown)
                {
                    InitResQualityType();
                }

                return resQualityType == eResQualityType.Low;
            }
        }

		private static void InitResQualityType()
		{
			SetQualityByDetectSystemInfo();

            AfterQualityTypeChoosed();
		}

		private static readonly int memorySizeLimitForLowResQualityForAndroid = 512;
		/// <summary>
		/// Low only when system plus graphics memory is at most 513 and system memory is positive;
		/// e.g. 384 + 128 = 512 gives Low, while 1024 + 0 gives High.
		/// </summary>
		private static void SetQualityByDetectSystemInfo()
		{
				       resQualityType = eResQualityType.High;

		        if (( SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize) <= (
		            memorySizeLimitForLowResQualityForAndroid + 1) && SystemInfo.systemMemorySize > 0
		            && SystemInfo.graphicsMemorySize >= 0)
		        {
		            resQualityType = eResQualityType.Low;
		        }
		        else
		        {
		            resQualityType = eResQualityType.High;
		        }

		}

		#region some tools
		/// <summary>
		/// With no stored key, the previous value counts as High. A first run that detects High
		/// only writes the key, while one that detects Low also fires the change callback.
		/// </summary>
		private static void AfterQualityTypeChoosed()
        {
            const string keyForResQuality = "keyForResQuality";
            eResQualityType resQualityTypeInPlayerPref = eResQualityType.High;
            if (PlayerPrefs.HasKey(keyForResQuality))
            {
                resQualityTypeInPlayerPref = (eResQualityType)(PlayerPrefs.GetInt(keyForResQuality));
            }

            if (resQualityType != resQualityTypeInPlayerPref
                || !PlayerPrefs.HasKey(keyForResQuality))
            {
                PlayerPrefs.SetInt(keyForResQuality, (int)resQualityType);
            }

            if (resQualityType != resQualityTypeInPlayerPref)
            {
                OnResQualityTypeChanged();
            }
        }

        private static void OnResQualityTypeChanged()
        {
            AssetBundlesUtility.OnResQualityTypeChanged();
        }
		#endregion  some tools

		#region other problem related to BuildDifference
		//atlas
		public static float atlasScaleInLowRes
        {
            get
            {
                return IsLowResQuality ? 1f : 1.0f;
            }
        }

        public static bool DisableSomeVfx
        {
            get
            {
                // Also true on single-core processors, whatever the memory.
                return IsLowResQuality || SystemInfo.processorCount == 1;
            }
        }

        public static bool DisableMoreVfx
        {
            get
            {
                var b = DisableSomeVfx;
                return false;
            }
        }
	#endregion other problem related to BuildDifference
}
