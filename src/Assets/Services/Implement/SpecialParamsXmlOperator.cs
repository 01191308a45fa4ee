/*
 * Saves and loads special parameter records, each made of a type and three string parameters, in
 * an XML section under ApplicationName. Add rebuilds the section in the same order as the other
 * operators. Read collects every record element and appends the records to the caller's list only
 * if all of them parse.
 */
using System;
using System.Collections.Generic;

using System.Xml;


using Assets.Services.Interface;

using Assets.Services.Parameter;


namespace Assets.Services.Implement
{
	/// <summary>
	/// 服务器特殊参数Xml操作器。
	/// </summary>
	public sealed class SpecialParamsXmlOperator : XmlWrapper, IDataDriverOperator<SpecialParams>
	{
		#region 构造函数

		public SpecialParamsXmlOperator ()
		{

		}

		#endregion


		#region 实现接口

		public ReturnResult Add (List<SpecialParams> inValue)
		{
			if (!Existed ()) {
				Create ();
			}

			Init ();
			Load ();

			string qualifier = ApplicationName + "/" + SpecialParams.ElementAttribute.RootElement;
			Clear (qualifier);

			// 创建标签。
			XmlElement root = null;
			root = CreateElement (SpecialParams.ElementAttribute.RootElement);

			Insert (root, ApplicationName);

			// 创建字段。
			foreach (SpecialParams param in inValue) {
				XmlElement node = CreateElement (SpecialParams.ElementAttribute.ElementName);

				// The values are already strings, so they are written unchanged with no culture
				// formatting.
				node.SetAttribute (SpecialParams.ElementAttribute.ElementAttr1_ParamType, param.ParamType);
				node.SetAttribute (SpecialParams.ElementAttribute.ElementAttr2_Param1, param.Param1);
				node.SetAttribute (SpecialParams.ElementAttribute.ElementAttr3_Param2, param.Param2);
				node.SetAttribute (SpecialParams.ElementAttribute.ElementAttr4_Param3, param.Param3);

				Insert (node, qualifier);
			}

			Save ();

			return ReturnResult.SUCCESS;
		}


		public ReturnResult Read (List<SpecialParams> outValue)
		{
			// A missing file returns ERR_NOT_EXIST_FILE before Init or Load runs, and outValue is
			// left untouched.
			if (!Existed ()) {
				return ReturnResult.ERR_NOT_EXIST_FILE;
			}

			Init ();
			Load ();

			// This path points at the record elements themselves, one level below the section root
			// that Add uses as its path.
			string qualifier = ApplicationName + "/" + SpecialParams.ElementAttribute.RootElement + "/" + SpecialParams.ElementAttribute.ElementName;

			// 获取标签。
			XmlNodeList result = GetElements (qualifier);
			List<SpecialParams> params_list = new List<SpecialParams> ();

			if (result != null) {
				for (int i = 0; i < result.Count; i++) {
					XmlAttributeCollection attributes = result[i].Attributes;
					SpecialParams params_ = null;
					// A missing attribute gives a null indexer result, and reading its Value
					// throws; a node with no attributes fails the same way. The catch turns either
					// case into a failure.
					try {
						params_ = new SpecialParams {
							ParamType = attributes[SpecialParams.ElementAttribute.ElementAttr1_ParamType].@Value,
							Param1 = attributes[SpecialParams.ElementAttribute.ElementAttr2_Param1].@Value,
							Param2 = attributes[SpecialParams.ElementAttribute.ElementAttr3_Param2].@Value,
							Param3 = attributes[SpecialParams.ElementAttribute.ElementAttr4_Param3].@Value
						};
					} catch (Exception) {
						// A single bad record fails the whole read, and outValue gets none of the
						// records parsed before it.
						params_list.Clear ();
						return ReturnResult.ERR_OPERATION_FAIL;
					}

					params_list.Add (params_);
				}

			} else {
				// A null result from GetElements counts as a failure. A section that has no
				// records still succeeds and adds nothing.
				return ReturnResult.ERR_OPERATION_FAIL;
			}

			// AddRange appends to outValue and does not clear it first, so any items the caller
			// already had are kept.
			outValue.AddRange (params_list);
			params_list.Clear ();

			return ReturnResult.SUCCESS;
		}

		#endregion
	}
}
