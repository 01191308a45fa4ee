/*
 * Copies special parameter entries between ParamStruct values and SpecialParams rows, storing the
 * parameter type by its enum name and keeping list order.
 */
using Assets.Services.Parameter;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts._SharedData;

namespace Assets.Services.Convertor{

	public static class SpecialParamConverter {
		public static void ToParam (List<SpecialParamData.ParamStruct> inputInfo, ref List<SpecialParams> outputList) {
			// Appends; existing entries in outputList stay.
			outputList.AddRange(inputInfo.Select(info => new SpecialParams() {
				ParamType = info.InnerType.ToString(),
				Param1 = info.Param1,
				Param2 = info.Param2,
				Param3 = info.Param3
			}));
		}

		public static void ToComponent (List<SpecialParams> inputInfo, ref List<SpecialParamData.ParamStruct> outputList) {
			// Clearing first makes the target mirror inputInfo; Enum.Parse throws
			// ArgumentException on a ParamType that names no value.
			outputList.Clear();
			outputList.AddRange(inputInfo.Select(paramse => new SpecialParamData.ParamStruct() { 
				InnerType = (SpecialParamData.ParamType)System.Enum.Parse(typeof(SpecialParamData.ParamType), paramse.ParamType), 
				Param1 = paramse.Param1,
				Param2 = paramse.Param2,
				Param3 = paramse.Param3
			}));
		}
	}
}
