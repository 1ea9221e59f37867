/*
 * Keeps the health center task entries in one list, created empty by the constructor and never
 * replaced, so callers change it only through TasksData.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	/// <summary>
	/// The health center tasks of ISV applications.
	/// </summary>
	[XmlInclude(typeof(List<IsvTaskData>))]
	[Serializable]
	public class IsvHealthCenterData
	{
		private readonly List<IsvTaskData> _tasksData;
		/// <summary>
		/// Has no setter, so XML deserialization adds items to this existing list rather than
		/// assigning a new one.
		/// </summary>
		public List<IsvTaskData> TasksData
		{
			get { return _tasksData; }
		}

		public IsvHealthCenterData()
		{
			_tasksData = new List<IsvTaskData>();
		}
	}
}
