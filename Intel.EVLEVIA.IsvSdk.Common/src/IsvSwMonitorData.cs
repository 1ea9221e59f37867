/*
 * Wraps a list of software data records for XML serialization; the list is created in the
 * constructor and callers fill it through the getter.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	[XmlInclude(typeof(List<IsvSoftwareData>))]
	[Serializable]
	public class IsvSwMonitorData
	{
		private readonly List<IsvSoftwareData> _isvSoftwareData;
		public List<IsvSoftwareData> IsvSoftwareData
		{
			get { return _isvSoftwareData; }
		}

		public IsvSwMonitorData()
		{
			_isvSoftwareData = new List<IsvSoftwareData>();
		}
	}
}
