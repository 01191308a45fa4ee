/*
 * Writes level gift records (level id, item id and item count) to the XML file. It uses the same
 * order as the other operators: ensure the file exists, Init, Load, Clear the section path, add a
 * root and one node per record, then Save.
 */
using System.Collections.Generic;

using System.Xml;


using Assets.Services.Interface;

using Assets.Services.Parameter;


namespace Assets.Services.Implement
{
	/// <summary>
	/// 服务器关卡礼包Xml操作器。
	/// </summary>
	public sealed class ServerLevelGiftXmlOperator : XmlWrapper, IDataDriverOperator<ServerLevelGiftParams>
	{
		#region 构造函数

		public ServerLevelGiftXmlOperator ()
		{

		}

		#endregion


		#region 实现接口

		public ReturnResult Add (List<ServerLevelGiftParams> inValue)
		{
			if (!Existed ()) {
				Create ();
			}

			Init ();
			Load ();

			// Each record node is inserted at this path, so it ends up inside the root element
			// that was added under ApplicationName.
			string qualifier = ApplicationName + "/" + ServerLevelGiftParams.XMLField.RootName;
			Clear (qualifier);

			// 创建标签。
			XmlElement root = null;
			root = CreateElement (ServerLevelGiftParams.XMLField.RootName);

			Insert (root, ApplicationName);

			// 创建字段。
			foreach (ServerLevelGiftParams param in inValue) {
				XmlElement node = CreateElement (ServerLevelGiftParams.XMLField.NodeName);

				// Values are formatted with the invariant culture, so the written text does not
				// depend on the current culture.
				node.SetAttribute (ServerLevelGiftParams.XMLField.Attr1_level_id, param.level_id.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerLevelGiftParams.XMLField.Attr2_item_id, param.item_id.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerLevelGiftParams.XMLField.Attr3_item_number, param.item_number.ToString (System.Globalization.CultureInfo.InvariantCulture));

				Insert (node, qualifier);
			}

			Save ();

			return ReturnResult.SUCCESS;
		}

		#endregion
	}
}
