/*
 * Copies the two revival cost integers into a new RevivalCostParams and back again.
 */
using UnityEngine;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor{
	public class RevivalCostConverter : ScriptableObject {

		public static void ConvertToParams (ref int revivalA, ref int revivalB, ref RevivalCostParams listParams) {

			// A fresh object replaces whatever listParams referred to, so the caller's previous
			// instance is not modified.
			listParams = new RevivalCostParams();
			listParams.revivalA = revivalA;
			listParams.revivalB = revivalB;
		}

		public static void ConvertBack (ref RevivalCostParams listParams, ref int revivalA, ref int revivalB) {

			revivalA = listParams.revivalA;
			revivalB = listParams.revivalB;
		}
	}
}
