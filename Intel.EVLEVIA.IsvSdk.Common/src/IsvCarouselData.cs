using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	/// <summary>
	/// The launcher entries of all registered ISV applications, stored by the service.
	/// </summary>
	[XmlInclude(typeof(List<IsvUIApplication>))]
	[Serializable]
	public class IsvCarouselData
	{
		private readonly List<IsvUIApplication> _carouselApplications;
		public List<IsvUIApplication> CarouselApplications
		{
			get { return _carouselApplications; }
		}

		public IsvCarouselData()
		{
			_carouselApplications = new List<IsvUIApplication>();
		}
	}
}
