using System;
using Intel.Management.Wsman;
using Intel.Manageability.Exceptions;
using System.ComponentModel;
using Intel.Manageability.Impl;

namespace Intel.Manageability.UserConsent
{
	/// <summary>
	/// Implements IUserConsentInternal for the WS-Man stack.
	/// </summary>
	internal class UserConsentWSMan : Intel.Manageability.CimFrameworkSPIImpl.CimFrameworkBase, IUserConsentInternal
	{
		/// <summary>
		/// The query that gives the entrance to the probed instance of the service.
		/// </summary>
		private const string OPT_IN_SERVICE_SQL = "SELECT * FROM IPS_OptInService WHERE Name='Intel(r) AMT OptIn Service'";

        /// <summary>
        /// The query that gives the entrance to the SecIO Service instance.
        /// </summary>
        private const string SEC_IO_SERVICE_SQL = "SELECT * FROM IPS_SecIOService WHERE Name='SecIO'";

        /// <summary>
        /// CONST string for AMT version 8.0
        /// </summary>
        private const string VERSION_8_0 = "8.0";

        /// <summary>
        /// A string that has the AMT instance address for exceptions
        /// </summary>
        private string machineOrigin;

        /// <summary>
        /// A string that holds the AMT insatce version
        /// </summary>
        private string AMTVersion;

		/// <summary>
		/// Constructor.
		/// </summary>
		public UserConsentWSMan(AMTInstanceManager context)
		{
			// Client and connection are taken from the shared instance manager, so this class owns
			// neither of them and never closes them.
			this.Client = context.WsManClient;
			this.Connection = context.WsManConnection;
            // Built from the major and minor numbers, for example major 11 and minor 0 give
            // "11.0". CompareToVersion8 parses this string.
            this.AMTVersion = context.MajorVersion.ToString() + "." + context.MinorVersion;
            this.machineOrigin = context.WsManConnection.Address;
		}

        /// <summary>
        /// Gets the current user consent settings.
        /// </summary>
        /// <returns>UserConsentSettings that include current value of FeaturesRequiringConsent, DisplayTimeout and SessionTimeout</returns>
		public UserConsentSettings GetSettings()
		{
			// This read goes through GetUserConsentServiceInstance, so a transport failure
			// surfaces as a UserConsentManageabilityException. A missing property is not wrapped
			// that way.
			IManagedInstance instance = this.GetUserConsentServiceInstance();
			return new UserConsentSettings()
			{ 
				FeaturesRequiringConsent = (FeaturesRequiringConsent)Convert.ToUInt32(instance.GetProperty("OptInRequired").ToString()),
				DisplayTimeout = Convert.ToUInt32(instance.GetProperty("OptInDisplayTimeout").ToString()),
				SessionTimeout = Convert.ToUInt32(instance.GetProperty("OptInCodeTimeout").ToString()),
				CanDisableUserConsent = instance.GetProperty("CanModifyOptInPolicy").ToString().Equals("true") //"false" if user consent cannot be disabled.
			};
		}

        /// <summary>
        /// Sets the user consent settings.
        /// </summary>
        /// <param name="userConsentSettings">User consent settings.</param>
        /// <remarks>When setting Features Require Consent = none, it does not matter what's the properties values, as long as 
        /// they are in range</remarks>
        /// <exception cref="UserConsentManageabilityException">DisplayTimeout cannot be set when state is Requested or Displayed.</exception>
        /// <exception cref="UserConsentManageabilityException">SessionTimeout cannot be set when state is ReadyForSessionStart or InSession.</exception>
        /// <exception cref="UserConsentManageabilityException">Failed to set user consent settings.</exception>
		public void SetSettings(UserConsentSettings userConsentSettings)
		{	
            // A failure to read, convert or put is wrapped as GeneralError. The InvalidState
            // exceptions thrown inside the try pass through unchanged.
            try
            {
                IManagedReference reference = this.Connection.NewReference(OPT_IN_SERVICE_SQL);
                IManagedInstance instance = reference.Get();

                // If CanModifyOptInPolicy is false, do not continue.
                if (instance.GetProperty("CanModifyOptInPolicy").ToString() == "false")
                {
                    // A null FeaturesRequiringConsent means the setting is left alone, so it is
                    // allowed even when the policy cannot be modified.
                    if (userConsentSettings.FeaturesRequiringConsent.HasValue)
                    {
                        throw new UserConsentManageabilityException(
                            "There are no permissions to change the features requiring consent value.",
                            "SetUserConsentSettings",
                            this.machineOrigin,
                            UserConsentFailure.InvalidState, string.Empty);
                    }
                }
                ConsentProcessState currentState = (ConsentProcessState)Convert.ToUInt32(instance.GetProperty("OptInState").ToString());

                // Need to make sure the set of DisplayTimeout will not actually start the consent
                if ((currentState == ConsentProcessState.Requested) || (currentState == ConsentProcessState.Displayed))
                {
                    // Zero means the DisplayTimeout is not being changed, so it is allowed in any
                    // state. Any non-zero value is refused while a code is requested or on screen.
                    if (userConsentSettings.DisplayTimeout != 0)
                    {
                        throw new UserConsentManageabilityException(
                            "Cannot set DisplayTimeout property when the consent state is in Requested or in Displayed states.",
                            "SetUserConsentSettings",
                            this.machineOrigin,
                            UserConsentFailure.InvalidState, string.Empty);

                    }
                }

                // Need to make sure the set of SessionTimeout will not actually start a session on AMT
                if ((currentState == ConsentProcessState.ReadyForSessionStart) || (currentState == ConsentProcessState.InSession))
                {
                    // Zero means the SessionTimeout is not being changed. Any non-zero value is
                    // refused once the consent is ready for a session or in one.
                    if (userConsentSettings.SessionTimeout != 0)
                    {
                        throw new UserConsentManageabilityException(
                            "Cannot set SessionTimeout property when the consent state is in ReadyForSessionStart or in InSession states.",
                            "SetUserConsentSettings",
                            this.machineOrigin,
                            UserConsentFailure.InvalidState, string.Empty);

                    }
                }

                // for each settings that is not null, set userConsentServiceInstance property
                if (userConsentSettings.FeaturesRequiringConsent.HasValue)
                {
                    instance.SetProperty("OptInRequired", ((uint)userConsentSettings.FeaturesRequiringConsent.Value).ToString());
                }

                // Zero is treated as "not set", so it keeps the value already on the device.
                // Because of this, a timeout of zero can never be written through this method.
                if (userConsentSettings.DisplayTimeout != 0)
                {
                    instance.SetProperty("OptInDisplayTimeout", userConsentSettings.DisplayTimeout.ToString());
                }

                if (userConsentSettings.SessionTimeout != 0)
                {
                    instance.SetProperty("OptInCodeTimeout", userConsentSettings.SessionTimeout.ToString());
                }

                // All the changes are sent in one Put, after every state check has passed. A
                // refused request therefore changes nothing on the device.
                reference.Put(instance);
            }
            catch (UserConsentManageabilityException)
            {
                // Rethrown as is, so the InvalidState details are not folded into the general
                // error below.
                throw;
            }
            catch (Exception e)
            {
                throw new UserConsentManageabilityException(
                    "Failed to set user consent settings.",
                    "SetUserConsentSettings",
                    this.machineOrigin,
                    UserConsentFailure.GeneralError, "", e);
            }
		}

		/// <summary>
		/// Gets the current state.
		/// </summary>
		/// <returns>An enumeration of ConsentProcessState that says the current state.</returns>
		public ConsentProcessState GetState()
		{
			IManagedInstance instance = GetUserConsentServiceInstance();
			return (ConsentProcessState)(Convert.ToUInt32(instance.GetProperty("OptInState").ToString()));
		}

		/// <summary>
		/// Starts the consent flow.
		/// </summary>
		public void StartConsentFlow()
		{	
			// This is assigned only inside the try. The catch always throws, so the status check
			// below never sees it unassigned.
			IManagedInstance returnObject;

			IManagedReference reference = this.Connection.NewReference(OPT_IN_SERVICE_SQL);
			IManagedInstance inputInstance = reference.CreateMethodInput("StartOptIn");
			try
			{
				returnObject = reference.InvokeMethod(inputInstance);
			}
			catch (Exception e)
			{
				throw new UserConsentManageabilityException(
					"Failed to start user consent flow.",
                    "StartConsenFlow",
                    this.machineOrigin,
					UserConsentFailure.GeneralError, "", e);
			}
			UInt32 PT_STATUS;
			// A ReturnValue of "0" means success. A value that does not parse as an unsigned
			// number is ignored without any error.
			if ((!returnObject.GetProperty("ReturnValue").ToString().Equals("0")) && UInt32.TryParse(returnObject.GetProperty("ReturnValue").ToString(), out PT_STATUS))
			{
				// The name passed here must match the literal that ParseException compares
				// against. It selects the INVALID_STATE message.
				ParseException(PT_STATUS, "StartConsentFlow");
			}
		}

		/// <summary>
		/// Sends the consent code.
		/// </summary>
		/// <param name="consentCode">The consent code.</param>
		public void SendCode(string consentCode)
		{
			IManagedReference reference = this.Connection.NewReference(OPT_IN_SERVICE_SQL);
			IManagedInstance inputInstance = reference.CreateMethodInput("SendOptInCode");
			// The code is sent as the caller passed it. Its format is checked only by the device,
			// which reports INVALID_CODE or WRONG_CODE.
			inputInstance.SetProperty("OptInCode", consentCode);
			IManagedInstance returnObject;
			try
			{
				returnObject = reference.InvokeMethod(inputInstance);
			}
			catch (Exception e)
			{
				throw new UserConsentManageabilityException(
					"Failed to send user consent code.",
                    "SendConsentCode",
                    this.machineOrigin,
					UserConsentFailure.GeneralError, "", e);
			}
			UInt32 PT_STATUS;
			// The same status rule as in StartConsentFlow applies: a non-zero value that parses is
			// mapped to an exception by ParseException.
			if ((!returnObject.GetProperty("ReturnValue").ToString().Equals("0")) && UInt32.TryParse(returnObject.GetProperty("ReturnValue").ToString(), out PT_STATUS))
			{
				ParseException(PT_STATUS, "SendCode");
			}
		}

		/// <summary>
		/// Stops the consent flow.
		/// </summary>
		public void StopConsentFlow()
		{
			IManagedReference reference = this.Connection.NewReference(OPT_IN_SERVICE_SQL);
			IManagedInstance inputInstance = reference.CreateMethodInput("CancelOptIn");

			IManagedInstance returnObject;
			try
			{
				returnObject = reference.InvokeMethod(inputInstance);
			}
			catch (Exception e)
			{
				throw new UserConsentManageabilityException(
					"Failed to stop consent flow.",
                    "StopConsentFlow",
                    this.machineOrigin,
					UserConsentFailure.GeneralError, string.Empty, e);
			}
			UInt32 PT_STATUS;
			// Any code that does not fall to an INVALID_STATE branch, and has no matching case, is
			// ignored without an error.
			if ((!returnObject.GetProperty("ReturnValue").ToString().Equals("0")) && UInt32.TryParse(returnObject.GetProperty("ReturnValue").ToString(), out PT_STATUS))
			{
				ParseException(PT_STATUS, "StopConsentFlow");
			}
		}

        /// <summary>
        /// Changes the Screen
        /// </summary>
        public void ChangeScreen()
        {
            IManagedReference reference = this.Connection.NewReference(SEC_IO_SERVICE_SQL);
            
            try
            {
                IManagedInstance instance = reference.Get();

                // The value read is used as the index of the screen now on show.
                int defaultScreen = Convert.ToInt32(instance.GetProperty("DefaultScreen").ToString());

                // In AMT versions < 8.0 there are 2 screen support
                if (CompareToVersion8() < 0)
                {
                    // A stored value outside the range is folded back in. For example, 5 becomes
                    // (5+1)%2 = 0.
                    instance.SetProperty("DefaultScreen", ((defaultScreen + 1) % 2).ToString());
                }
                else
                {
                    // In AMT 8.0 there are 3 screen support: Intel screen, customer screen, intel and customer together
                    instance.SetProperty("DefaultScreen", ((defaultScreen + 1) % 3).ToString());
                }

                // The read, the change and the Put are not atomic. Two clients calling at the same
                // time can both step from the same screen.
                reference.Put(instance);
            }
            catch (Exception e)
            {
                throw new UserConsentManageabilityException(
                    "Failed to change screen.",
                    "ChangeScreen",
                    this.machineOrigin,
                    UserConsentFailure.GeneralError, string.Empty, e);
            }
        }

        /// <summary>
        /// Sets the sprite language.
        /// </summary>
        /// <param name="spriteLanguage">The sprite language.</param>
        public void SetSpriteLanguage(int spriteLanguage)
        {
            IManagedReference reference = this.Connection.NewReference(SEC_IO_SERVICE_SQL);

            try
            {
                IManagedInstance instance = reference.Get();

                // In AMT versions < 8.0, this action requires language changes in SecIOService (probing).
                if (CompareToVersion8() >= 0)
                {
                    instance.SetProperty("RequestedLanguage", spriteLanguage.ToString());
                }
                else
                {
                    instance.SetProperty("language", spriteLanguage.ToString());
                }

                reference.Put(instance);
            }
            catch (Exception e)
            {
                throw new UserConsentManageabilityException(
                    "Failed to set sprite language.",
                    "SetSpriteLanguage",
                    this.machineOrigin,
                    UserConsentFailure.GeneralError, string.Empty, e);
            }
        }

        /// <summary>
        /// Gets the sprite language.
        /// </summary>
        /// <returns>SpriteLanguageSettings.</returns>
        public SpriteLanguageSettings GetSpriteLanguage()
        {
            SpriteLanguageSettings settings = new SpriteLanguageSettings();
            IManagedReference reference = this.Connection.NewReference(SEC_IO_SERVICE_SQL);

            try
            {
                IManagedInstance instance = reference.Get();

                // In AMT versions < 8.0, this action requires language changes in SecIOService (probing).
                if (CompareToVersion8() >= 0)
                {
                    // For 8.0 and later, the language after reboot and the current language come
                    // from separate properties, so they can differ.
                    settings.LanguageAfterReboot = (SpriteLanguage)Convert.ToInt32(instance.GetProperty("RequestedLanguage").ToString());
                }
                else
                {
                    // Before 8.0 there is no separate requested value, so the language after
                    // reboot is the same as the current language.
                    settings.LanguageAfterReboot = (SpriteLanguage)Convert.ToInt32(instance.GetProperty("language").ToString());
                }

                // The current language is always read from "language", whatever the version.
                settings.CurrentLanguage = (SpriteLanguage)Convert.ToInt32(instance.GetProperty("language").ToString());

                return settings;
            }
            catch (Exception e)
            {
                throw new UserConsentManageabilityException(
                    "Failed to get sprite language.",
                    "GetSpriteLanguage",
                    this.machineOrigin,
                    UserConsentFailure.GeneralError, string.Empty, e);
            }
        }

        /// <summary>
        /// Compares the AMT version numerically with version 8.0
        /// </summary>
        /// <returns>Less than zero if the AMT version is lower than 8.0, otherwise zero or more</returns>
        private int CompareToVersion8()
        {
            Version current;
            // Comparing as numbers matters: "10.0" counts as later than "8.0". An ordinal string
            // comparison would put "1" before "8".
            if (Version.TryParse(this.AMTVersion, out current))
            {
                return current.CompareTo(new Version(VERSION_8_0));
            }
            // This ordinal comparison is used only when the version string does not parse. In that
            // case the result is character by character, not numeric.
            return string.CompareOrdinal(this.AMTVersion, VERSION_8_0);
        }

		/// <summary>
		/// Gets the user consent service.
		/// </summary>
		/// <returns>An entry to the Service instance on AMT.</returns>
        /// <exception cref="UserConsentManageabilityException">Failed to get user consent service instance.</exception>
		private IManagedInstance GetUserConsentServiceInstance()
		{
			IManagedReference reference = this.Connection.NewReference(OPT_IN_SERVICE_SQL);
			try
			{
				return reference.Get();
			}
			catch (Exception e)
			{
				throw new UserConsentManageabilityException(
					"Failed to get user consent service instance.",
                    "GetUserConsentServiceInstance",
                    this.machineOrigin,
					UserConsentFailure.GeneralError, string.Empty, e);
			}
		}

        /// <summary>
        /// Gets an Enum desccription
        /// </summary>
        /// <param name="eValue">The enum value</param>
        /// <returns>The enum description</returns>
        internal static string GetEnumDescription(Enum eValue)
        {
            // If the value has no named field, as with a combined flags value, GetField returns
            // null.
            System.Reflection.FieldInfo fi = eValue.GetType().GetField(eValue.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }

            // With no Description attribute, the enum's own name is used as the text.
            return eValue.ToString();
        }

		/// <summary>
		/// Parses the exception.
		/// </summary>
		/// <param name="PT_STATUS">Error code.</param>
		private void ParseException(UInt32 PT_STATUS, string sourceFunction)
		{
            switch (PT_STATUS)
            {
                // What the INVALID_STATE code means depends on which call failed, so
                // sourceFunction picks the message.
                case (uint)ConsentError.INVALID_STATE:  //invalid state
                    {
                        //StartConsentFlow() can only fail if OptInRequired equals 0 or if OptIn state is Displayed.
                        if (sourceFunction.Equals("StartConsentFlow"))
                        {
                            // The service is read a second time, after the failure, to find the
                            // reason. The state may have changed in between.
                            IManagedInstance instance = GetUserConsentServiceInstance();
                            if (Convert.ToUInt32(instance.GetProperty("OptInRequired").ToString()) == (uint)FeaturesRequiringConsent.None) // 0
                                throw new UserConsentManageabilityException(
                                    string.Format("Cannot display consent code when user consent is not required for any feature."),
                                    sourceFunction,
                                    this.machineOrigin,
                                    UserConsentFailure.InvalidState, string.Empty, PT_STATUS);
                            if (Convert.ToUInt32(instance.GetProperty("OptInState").ToString()) == (uint)ConsentProcessState.Displayed) // 2
                                throw new UserConsentManageabilityException(
                                    string.Format("Cannot display consent code while User Consent State is Displayed."),
                                    sourceFunction,
                                    this.machineOrigin,
                                    UserConsentFailure.InvalidState, string.Empty, PT_STATUS);
                            // If neither known cause is present, the device's failure is still
                            // reported as an invalid state.
                            throw new UserConsentManageabilityException(
                                "Failed to start user consent flow.",
                                sourceFunction,
                                this.machineOrigin,
                                UserConsentFailure.InvalidState, string.Empty, PT_STATUS);
                        }

                        //SendCode can only fail if the state != displayed && state != blocked.
                        if (sourceFunction.Equals("SendCode"))
                        {
                            // GetState makes one more request to the device, so the state named in
                            // the message is the state at that moment.
                            string state = GetEnumDescription(GetState());
                            throw new UserConsentManageabilityException(
                                string.Format("Cannot send consent code while User Consent State is {0}.", state),
                                sourceFunction,
                                this.machineOrigin,
                                UserConsentFailure.InvalidState, string.Empty, PT_STATUS);
                        }

                        //StopConsentFlow can only fail if the state is inSession.
                        {
                            string state = GetEnumDescription(GetState());
                            throw new UserConsentManageabilityException(
                                string.Format("Cannot stop consent flow while User Consent State is {0}.", state),
                                sourceFunction,
                                this.machineOrigin,
                                UserConsentFailure.InvalidState, string.Empty, PT_STATUS);
                        }
                    }

                case (uint)ConsentError.BLOCKED:  //user consent blocked
                    {
                        throw new UserConsentManageabilityException(
                            "The User Consent is blocked.",
                            sourceFunction,
                            this.machineOrigin,
                            UserConsentFailure.Blocked,
                            "Wait a few minutes before trying again.", PT_STATUS);
                    }

                case (uint)ConsentError.INVALID_CODE:  //invalid code
                    {
                        throw new UserConsentManageabilityException(
                            "Invalid Consent Code",
                            sourceFunction,
                            this.machineOrigin,
                            UserConsentFailure.InvalidInput,
                            "You have three trials before the user consent will be blocked for a few minute. Try again", PT_STATUS);
                    }

                case (uint)ConsentError.WRONG_CODE:  //wrong code
                    {
                        throw new UserConsentManageabilityException(
                            "The Consent Code is wrong.",
                            sourceFunction,
                            this.machineOrigin,
                            UserConsentFailure.WrongCode,
                            "You have three trials before the user consent will be blocked for a few minutes. Try again", PT_STATUS);
                    }
            }
		}
	}
}
