using System.Collections.Generic;

namespace Assets.Scripts._SharedData.MissionSystem
{
	/// <summary>The mission table, in table order (MissionSystemConverter fills it); TaskMng plays it.</summary>
	public class MissionSystemData : IData
	{
		public List<TaskInfo> Objectives = new List<TaskInfo>();
	}
}
