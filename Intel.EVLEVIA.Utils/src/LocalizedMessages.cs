/*
 * Looks up message strings in this assembly's embedded resources through one ResourceManager that
 * is created on first use. Localized lookups use the Culture property. Culture stays null until it
 * is set, so until then the current thread's UI culture applies. Non-localized and unlocalized
 * lookups always ask for en-US. Every public overload that takes an enum first checks
 * Enum.IsDefined and returns an empty string for an undefined value. A defined id with no resource
 * entry yields null from GetString.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Intel.EVLEVIA.Utils
{
	using System;

	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	public class LocalizedMessages
	{										

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

        /// <summary>
        /// Built with useUserOverride false, so the user's regional overrides do not change the
        /// en-US lookups.
        /// </summary>
        private static CultureInfo enUS = new CultureInfo("en-US", false);

	    /// <summary>
	    /// Check if a translation for the specific resource id exist
	    /// </summary>
	    /// <param name="msg"></param>
	    /// <returns>
	    /// true - translation exist
	    /// false - no translation exist
	    /// </returns>
	    public static bool IsMessageExist(string msg)
        {
            // Takes the key as given rather than an enum name, so any resource name can be tested.
            return ResourceManager.GetString(msg, resourceCulture) != null;
        }

		/// <summary>
		///   Looks up the localized string for the given message id.
		/// </summary>
		public static string GetMessage(MessagesId msg)
		{
		    if (!Enum.IsDefined(typeof(MessagesId), msg))
		    {
		        return string.Empty;
		    }
			return GetMessage(msg.ToString(), resourceCulture);
		}

        /// <summary>
        /// On CloverTrail, the key with "_tablet" appended wins when it exists: for key "X" it
        /// tries "X_tablet" first, then "X". On other platforms only the plain key is read.
        /// </summary>
        private static string GetMessage(string msg, CultureInfo culture)
        {
            string message;
            if (PlatformFeatureManager.Instance.MyPlatform == Platform.CloverTrail)
            {
                message = ResourceManager.GetString(msg + "_tablet", culture) ?? ResourceManager.GetString(msg, culture);
            }
            else
            {
                message = ResourceManager.GetString(msg, culture);
            }

            return message;
        }

		/// <summary>
		///   Looks up the string for the given message id in the given culture.
		/// </summary>
		public static string GetMessage(MessagesId msg, CultureInfo culture)
		{
		    if (!Enum.IsDefined(typeof(MessagesId), msg))
		    {
		        return string.Empty;
		    }
			return GetMessage(msg.ToString(), culture);
		}

        /// <summary>
        /// Same lookup as GetMessage(MessagesId), but pinned to en-US and ignoring Culture.
        /// </summary>
        public static string GetUnlocalizedMessage(MessagesId msg)
        {
            if (!Enum.IsDefined(typeof(MessagesId), msg))
            {
                return string.Empty;
            }
            return ResourceManager.GetString(msg.ToString(),enUS);
        }

        public static string GetMessage(MessagesId title, MessagesId description)
        {
            if (!Enum.IsDefined(typeof(MessagesId), title) || !Enum.IsDefined(typeof(MessagesId), description))
            {
                return string.Empty;
            }
            // A description of MessagesId.None gives the title alone. Any other description
            // gives "title: description", with each part looked up in Culture.
            if (description == MessagesId.None)
            {
                return GetMessage(title);
            }
            return GetMessage(title) + ": " + GetMessage(description);
        }

        /// <summary>
        ///   Looks up the en-US string for the given non-localized message id.
        /// </summary>
        public static string GetMessage(NonLocalizedMessagesId msg)
		{
		    if (!Enum.IsDefined(typeof(NonLocalizedMessagesId), msg))
		    {
		        return string.Empty;
		    }
		    return ResourceManager.GetString(msg.ToString(), enUS);
		}

	    /// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		private static ResourceManager ResourceManager
		{
			get
			{
			    // Created on first access, then reused for every later lookup.
			    if (ReferenceEquals(resourceMan, null))
			    {
			        ResourceManager temp = new global::System.Resources.ResourceManager("Intel.EVLEVIA.Utils.LocalizedMessages", typeof (LocalizedMessages).Assembly);
			        resourceMan = temp;
			    }
			    return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
	}
}
