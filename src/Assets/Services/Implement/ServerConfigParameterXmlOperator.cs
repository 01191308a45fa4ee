/*
 * Writes a list of server configuration parameter records into an XML file through the XmlWrapper
 * base. It runs a fixed call order: make sure the file exists, Init, Load, Clear on the section
 * path, insert a new root under ApplicationName, add one node per record, then Save.
 */
using System.Collections.Generic;

using System.Xml;


using Assets.Services.Interface;

using Assets.Services.Parameter;


namespace Assets.Services.Implement
{
	/// <summary>
	/// 服务器配置参数Xml操作器。
	/// </summary>
	public sealed class ServerConfigParameterXmlOperator : XmlWrapper, IDataDriverOperator<ServerConfigParameterParams>
	{
		#region 构造函数

		public ServerConfigParameterXmlOperator ()
		{

		}

		#endregion


		#region 实现接口

		public ReturnResult Add (List<ServerConfigParameterParams> inValue)
		{
			// Create runs only when Existed reports no file; Init and Load below run in both
			// cases.
			if (!Existed ()) {
				Create ();
			}

			Init ();
			Load ();

			// With ApplicationName "Game" and RootName "Config" the path is "Game/Config". The
			// same path is given to Clear and then to Insert for every record node.
			string qualifier = ApplicationName + "/" + ServerConfigParameterParams.XMLField.RootName;
			Clear (qualifier);

			// 创建标签。
			XmlElement root = null;
			root = CreateElement (ServerConfigParameterParams.XMLField.RootName);

			// With an empty inValue the root is still inserted and saved, with no child nodes.
			Insert (root, ApplicationName);

			// 创建字段。
			foreach (ServerConfigParameterParams param in inValue) {
				XmlElement node = CreateElement (ServerConfigParameterParams.XMLField.NodeName);

				// The invariant culture keeps the attribute text independent of the thread's
				// regional number format.
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr1_max_life, param.max_life.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr2_revive_base_green_gem, param.revive_base_green_gem.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr3_revive_increase_green_gem, param.revive_increase_green_gem.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr4_campaign_kill_number, param.campaign_kill_number.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr5_last_card_duration, param.last_card_duration.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr6_extra_green_gems_start_time, param.extra_green_gems_start_time.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr7_extra_green_gems_end_time, param.extra_green_gems_end_time.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr8_base_duration, param.base_duration.ToString (System.Globalization.CultureInfo.InvariantCulture));
				node.SetAttribute (ServerConfigParameterParams.XMLField.Attr9_max_duration, param.max_duration.ToString (System.Globalization.CultureInfo.InvariantCulture));

				Insert (node, qualifier);
			}

			// Save runs once, after all nodes are inserted, and SUCCESS is returned without
			// checking any result from the base calls.
			Save ();

			return ReturnResult.SUCCESS;
		}

		#endregion
	}
}
