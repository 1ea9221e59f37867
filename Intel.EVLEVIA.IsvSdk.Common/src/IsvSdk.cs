using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;

namespace Intel.EVLEVIA.IsvSdk.Common
{
	public class IsvSdk : IIsv
	{
		private readonly string currentVersion;

		public IsvSdk()
		{
			currentVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
		}

		/// <summary>
		/// Register ISV application in the IsvRegistry
		/// </summary>
		/// <param name="request"> Application registration details</param>
		/// <exception cref="InputValidationException">All parameters are nulls or empty or one or more parameters not found</exception>
		/// <exception cref="OperationFailedException">Public exception could be thrown because executing Isv method as constraint checking, dll reflection or while accessing resource file(s)</exception>

		public ApplicationRegistrationInfo RegisterApplication(ApplicationRegistrationRequest request, string applicationName)
		{
			var requestHolder = new XmlHolder();
			requestHolder.Version = currentVersion;
			requestHolder.InnerXml = Serializer.SerializeObject(request);

			var serializedHolder = IsvFactory.InvokeIsvSdkMethod("RegisterApplication",
				new object[] { Serializer.SerializeObject(requestHolder), applicationName });

			var holder = Serializer.DeserializeObject((string)serializedHolder, typeof(XmlHolder)) as XmlHolder;

			var applicationInfo = Serializer.DeserializeObject(holder.InnerXml, typeof(ApplicationRegistrationInfo)) as ApplicationRegistrationInfo;

			return applicationInfo;
		}


		/// <summary>
		/// Unregister an ISV application in the IsvRegistry
		/// </summary>
		/// <param name="isvToken">ISV token password</param>
		/// <param name="guid">Guid identifier of the application to be removed from the Isv Registry, returned from the RegistryApplication method</param>
		/// <exception cref="InputValidationException">isvToken parameter is null or empty</exception>
		/// <exception cref="OperationFailedException">Isv password is not valid or EVLEVIA has not been configured</exception>
		public void UnregisterApplication(SecureString isvToken, string guid)
		{
			IsvFactory.InvokeIsvSdkMethod("UnregisterApplication", new object[] { currentVersion, isvToken, guid });

		}

		public void UpdateIsvRegistration(SecureString isvToken, string guid, ApplicationRegistrationRequest request)
		{
			var requestHolder = new XmlHolder();
			requestHolder.Version = currentVersion;
			requestHolder.InnerXml = Serializer.SerializeObject(request);

			IsvFactory.InvokeIsvSdkMethod("UpdateIsvRegistration", new object[] { Serializer.SerializeObject(requestHolder), isvToken, guid });
		}

		public void AddMessage(SecureString isvToken, string guid, int eventId, MessageSeverityLevel eventSeverityLevel, string eventTitle, string message)
		{
			IsvFactory.InvokeIsvSdkMethod("AddMessage", new object[] { currentVersion, isvToken, guid, eventId, (int)eventSeverityLevel, eventTitle, message });
		}

		public string GetApplicationsStatus()
		{
			var serializedHolder = IsvFactory.InvokeIsvSdkMethod("GetApplicationsStatus", new object[] { currentVersion });

			var holder = Serializer.DeserializeObject((string)serializedHolder, typeof(XmlHolder)) as XmlHolder;

			var result = Serializer.DeserializeObject(holder.InnerXml, typeof(string)) as string;

			return result;
		}

		public string GetAlerts(string guid)
		{
			var parameters = guid == null ? new object[] { currentVersion } : new object[] { currentVersion, guid };

			var serializedHolder = IsvFactory.InvokeIsvSdkMethod("GetAlerts", parameters);

			var holder = Serializer.DeserializeObject((string)serializedHolder, typeof(XmlHolder)) as XmlHolder;

			var result = Serializer.DeserializeObject(holder.InnerXml, typeof(string)) as string;

			return result;
		}

		public byte[] ExportProfile(SecureString servicePassword)
		{
			var serializedHolder = IsvFactory.InvokeIsvSdkMethod("ExportProfile", new object[] { currentVersion, servicePassword });

			var holder = Serializer.DeserializeObject((string)serializedHolder, typeof(XmlHolder)) as XmlHolder;

			var b64String = (string)Serializer.DeserializeObject(holder.InnerXml, typeof(string));
            var bytes = Convert.FromBase64String(b64String);

			return bytes;
		}

		public void ImportProfile(SecureString encryptionPassword, SecureString servicePassword,
			bool overridePasswordSettings, byte[] profileData)
		{
			IsvFactory.InvokeIsvSdkMethod("ImportProfile", new object[] { currentVersion, encryptionPassword, servicePassword,
				overridePasswordSettings, profileData });
		}

		public int CheckProfile(SecureString encryptionPassword, byte[] profileData)
		{
			var serializedHolder = IsvFactory.InvokeIsvSdkMethod("CheckProfile", new object[] { currentVersion, encryptionPassword, profileData });

			var holder = Serializer.DeserializeObject((string)serializedHolder, typeof(XmlHolder)) as XmlHolder;

			var result = (int)Serializer.DeserializeObject(holder.InnerXml, typeof(int));

			return result;
		}
	}
}
