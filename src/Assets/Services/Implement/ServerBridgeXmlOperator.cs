/*
 * Writes a list of bridge entries to XML in the same sequence as the other operators: create the
 * file if needed, load it, clear the root path, insert a new root, append one element per item
 * holding bridge_id and unlock_smile, then save.
 */
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using UnityEngine;

using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement {
	public sealed class ServerBridgeXmlOperator : XmlWrapper, 
										IDataDriverOperator <ServerBridgeParams> {
		// Constructor
		public  ServerBridgeXmlOperator() 
			{ }

		// For add operation.
		public  ReturnResult Add(List<ServerBridgeParams> inValue) {
			if (Existed() == false)
				Create();
			
			Init();
			Load();
			
			string selectPath = XmlWrapper.ApplicationName + "/" + 
									ServerBridgeParams.XMLField.RootName;
			Clear (selectPath);
			XmlElement elementName = CreateElement(ServerBridgeParams.XMLField.RootName);
			Insert(elementName, XmlWrapper.ApplicationName);
			
			foreach (ServerBridgeParams pair in inValue) {
				XmlElement element; 
				element = CreateElement(ServerBridgeParams.XMLField.NodeName);
				
				// Both values are written with the invariant culture, so the stored text does not
				// depend on the machine's locale.
				element.SetAttribute(ServerBridgeParams.XMLField.Attr1_bridge_id,
				     pair.bridge_id.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ServerBridgeParams.XMLField.Attr2_unlock_smile,
				     pair.unlock_smile.ToString(CultureInfo.InvariantCulture));

				Insert(element, selectPath);
			}
			
			Save();
			
			return ReturnResult.Success;
		}
	}
}
