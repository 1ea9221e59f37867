namespace Intel.EVLEVIA.IsvSdk.Common
{
	/// <summary>
	/// The name and severity of one application, as IsvSdkApplicationsStatus writes them.
	/// </summary>
	public class IsvApplicationNameStatusPair
	{
		public IsvApplicationNameStatusPair(string name, MessageSeverityLevel severityLevel)
		{
			Name = name;
			SeverityLevel = severityLevel;
		}

		public string Name { get; private set; }

		public MessageSeverityLevel SeverityLevel { get; private set; }
	}
}
