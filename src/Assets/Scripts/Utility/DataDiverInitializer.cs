/*
 * Reinitializes the XML operator, and only when XmlWrapper.Extract(false) returns true reads enemy
 * property records into RuntimeData and then has SharedDataBase load from XML.
 */
using System.Collections.Generic;
using Assets.Services;
using Assets.Services.Implement;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Scripts.Utility
{
	public	static class DataDiverInitializer
	{
		public static void InitShareDataBase()
        {
	        ServiceFactory.Query<XmlWrapper, IXmlOperator>().ReInit();
	        if(XmlWrapper.Extract(false))
	        {
				List<EnemyPropertyParams> data = new List<EnemyPropertyParams>();
				ReturnResult tempReturn = ServiceFactory.Query<EnemyPropertyXmlOperator, IDataDriverOperator<EnemyPropertyParams>>().Read(data);
				// A failed read stores null rather than a partial list, so readers of
				// EnemyParamList must handle null.
				RuntimeData.Instance.EnemyParamList = (tempReturn == ReturnResult.Success) ? data : null;
	
	            SharedDataBase.Instance.InitFromXml();	        	
	        }
        }
	}
}
