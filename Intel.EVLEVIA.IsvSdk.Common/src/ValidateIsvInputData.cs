/*
 * Validates ISV registration requests and AddMessage arguments, throwing ArgumentException with a
 * resource-formatted message at the first failing check. ValidateRegistrationInformation forwards
 * to ValidateAllFieldsFilled. That method rejects a request whose task list, monitored-software
 * list and UI app are all empty, fills the shared static length table and then validates the
 * health-center tasks, the monitored software and the carousel app, in that order. Limits come
 * from the static FieldTypeToMaxLength dictionary, which is shared across calls and is populated
 * with defaults only while it is empty. Any field with no entry falls back to 300. Path fields
 * must name existing files after environment variables are expanded, and image fields must also
 * load as bitmaps within a byte-size limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// represents helper class for validation of ISV properties
    /// </summary>
    public class ValidateIsvInputData
    {
        /// <summary>
        /// Keys for FieldTypeToMaxLength. SoftwareToMonitorExecutableName gets no default entry, so
        /// it is limited to 300 unless another caller adds one.
        /// </summary>
        public enum FieldType
        {
            AppName,
            AppDescription,
            AppUrl,
            AppTextUrl,
            AppLaunchCommand,
            AppLaunchCommandArgs,
            AppLargeImage,
            AppDescriptionImage,

            SoftwareToMonitorName,
            SoftwareToMonitorExecutableName,
            HealthCenterTaskName,
            HealthCenterExecutionCommand,
            HealthCenterExecutionCommandArgs
        }

        /// <summary>
        /// Set in Wrapper value can changed IsvInputValidation class
        /// </summary>
        public static Dictionary<FieldType, int> FieldTypeToMaxLength = new Dictionary<FieldType, int>();

        #region Public
        /// <summary>
        /// check registration request parameters
        /// </summary>
        /// <param name="request">the request</param>
        /// <param name="validateNameAndIcon">if the name and large image should be validated</param>
        public static void ValidateRegistrationInformation(ApplicationRegistrationRequest request, bool validateNameAndIcon)
        {
            // Returns normally when the request is valid and otherwise throws ArgumentException
            // from one of the section validators.
            ValidateAllFieldsFilled(request, validateNameAndIcon);
        }

        /// <summary>
        /// check if given strings are in the correct format for the given action
        /// </summary>
        /// <param name="applicationId">the application id</param>
        /// <param name="eventSeverityLevel">event severity (Mostly used for logger)</param>
        /// <param name="eventTitle">the title of the event</param>
        /// <param name="message">the event message</param>
        public static void IsAddMessageParametersValid(string applicationId, MessageSeverityLevel eventSeverityLevel, string eventTitle, string message)
        {
            // Valid means a non-empty id, at least one of title or message non-empty, and a
            // declared severity. For example, title "" with message "x" passes, while both null
            // fails.
            bool isValid = !string.IsNullOrEmpty(applicationId)                
                        && (!string.IsNullOrEmpty(eventTitle) || !string.IsNullOrEmpty(message))
                        && IsSeverityLevelValid(eventSeverityLevel);

            if (!isValid)
            {
                // The resource format string receives "AddMessage" as its argument, formatted with
                // the invariant culture.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "AddMessage"));
            }
        }

        /// <summary>
        /// Same rule as the overload above, without the severity check.
        /// </summary>
        public static void IsAddMessageParametersValid(string applicationId, string eventTitle, string message)
        {
            bool isValid = !string.IsNullOrEmpty(applicationId)
                        && (!string.IsNullOrEmpty(eventTitle) || !string.IsNullOrEmpty(message));

            if (!isValid)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "AddMessage"));
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Checks if the severity passed as parameter is supported.
        /// </summary>
        /// <param name="severity">the severity to check.</param>
        /// <returns>true if the serverity correct.</returns>
        private static bool IsSeverityLevelValid(MessageSeverityLevel severity)
        {
            // Only the declared values 0 to 3 pass, so a cast value such as
            // (MessageSeverityLevel)4 fails while None (0) passes.
            return Enum.IsDefined(typeof(MessageSeverityLevel), severity);
        }

        /// <summary>
        /// return true if file exists, false otherwise.
        /// </summary>
        /// <param name="fileName">the file name to check.</param>
        /// <returns>true if the file exists.</returns>
        private static bool IsValidFileName(string fileName)
        {
            // Null or empty input is rejected without touching the file system.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Expands %VAR% tokens before the check. File.Exists returns false for directories,
            // and relative paths resolve against the current directory.
            return File.Exists(Environment.ExpandEnvironmentVariables(fileName));
        }

        /// <summary>
        /// This checks to see if the contents of the string are valid as a URL
        /// </summary>
        /// <param name="strIn">The string to be parsed for URL-ness</param>
        /// <returns>true for valid, false otherwise</returns>
        private static bool IsValidwebsite(string strIn)
        {
            try
            {
                // The Uri constructor throws for strings that are not absolute URIs, and the catch
                // below turns that into false.
                if (!string.IsNullOrEmpty(strIn))
                    new Uri(strIn);

                // A null input throws here and is also caught, so null yields false. An empty
                // string fails the scheme regex.
                string lowerInput = strIn.ToLowerInvariant();
                return Uri.IsWellFormedUriString(lowerInput, UriKind.RelativeOrAbsolute) && Regex.IsMatch(lowerInput, "^(http|https)://");
            }
            catch (Exception)
            {
                // Every exception from the checks above is mapped to false.
                return false;
            }
        }

        private static bool IsValidBitmapImage(string imagePath, int maximunLenght)
        {
            Uri uriResult;
            // A null or empty path is treated as invalid, so a required image cannot be omitted.
            if (string.IsNullOrEmpty(imagePath))
                return false;

            try
            {
                // The file must exist (after variable expansion) and the path must form a Uri
                // before any image loading is attempted.
                if (IsValidFileName(imagePath) && 
                    IsValidUri(imagePath, out uriResult))
                {
                    // Loads the file as a bitmap. A file that is not a decodable image throws, and
                    // that exception is swallowed below, giving false.
                    new BitmapImage(uriResult);                    
                    FileInfo fi = new FileInfo(imagePath);

                    // Compares the size in bytes, not characters. With the default 5 * 1024 * 1024
                    // limit, a file of exactly 5,242,880 bytes passes and one byte more fails.
                    return fi.Length <= maximunLenght;
                }                
            }
            catch (Exception)
            {
            }
            // Reached for a missing file, an unusable URI or any exception raised while loading.
            return false;
        }

        private static bool IsValidUri(string uriPath, out Uri result)
        {
            if (string.IsNullOrEmpty(uriPath))
            {
                result = null;
                return false;
            }

            // RelativeOrAbsolute accepts most non-empty strings, including plain file paths such
            // as C:\img.png.
            if (Uri.TryCreate(uriPath, UriKind.RelativeOrAbsolute, out result))
                return true;

            if (Uri.TryCreate(uriPath, UriKind.Absolute, out result))
                return true;

            return false;
        }

        /// <summary>
        /// This function Checks if all the ISVs Registration fields, in the request parameter, are filled(not empty string or null)
        /// </summary>
        /// <param name="request">the request</param>
        /// <param name="validateNameAndIcon">if the name and large image should be validated</param>
        public static void ValidateAllFieldsFilled(ApplicationRegistrationRequest request, bool validateNameAndIcon)
        {
            //check if all parameters are empty in which case the name and large icon are not required
            if (request.IsvHealthCenterData.TasksData.Count == 0 && request.IsvSwMonitorData.IsvSoftwareData.Count == 0 && request.UIApp.Empty)
            {
                // A request must supply at least one section. The three collections are
                // dereferenced directly, so they must not be null.
                throw new ArgumentException(IsvResources.All_parameters_empty_exeption);          
            }

            // Must run before the section validators so that GetMaxLengthOfField sees the defaults
            // rather than the 300 fallback.
            LoadFieldToMaxLengthDictionary();            
            // Sections are checked in a fixed order, and the first failure throws, so later
            // sections are not examined.
            ValidateHealthCenterData(request.IsvHealthCenterData);
            ValidateSwMonitorData(request.IsvSwMonitorData);
            ValidateCarouselData(request.UIApp, validateNameAndIcon);
        }

        private static void LoadFieldToMaxLengthDictionary()
        {
            // Defaults are added only when the table is empty, so a single entry added beforehand
            // suppresses every default and the remaining fields fall back to 300.
            if (FieldTypeToMaxLength != null && FieldTypeToMaxLength.Count == 0)
            {
                FieldTypeToMaxLength.Add(FieldType.HealthCenterTaskName, 150);
                FieldTypeToMaxLength.Add(FieldType.SoftwareToMonitorName, 255);
                FieldTypeToMaxLength.Add(FieldType.AppName, 100);
                FieldTypeToMaxLength.Add(FieldType.AppDescription, 1500);
                FieldTypeToMaxLength.Add(FieldType.AppUrl, 200);
                FieldTypeToMaxLength.Add(FieldType.AppTextUrl, 200);
                FieldTypeToMaxLength.Add(FieldType.AppLaunchCommand, 200);
                FieldTypeToMaxLength.Add(FieldType.AppLaunchCommandArgs, 200);
                FieldTypeToMaxLength.Add(FieldType.HealthCenterExecutionCommand, 200);
                FieldTypeToMaxLength.Add(FieldType.HealthCenterExecutionCommandArgs, 200);
                // The two image limits are file sizes in bytes (5,242,880), not string lengths.
                FieldTypeToMaxLength.Add(FieldType.AppLargeImage, 5 * 1024 * 1024);
                FieldTypeToMaxLength.Add(FieldType.AppDescriptionImage, 5 * 1024 * 1024); 
            }
        }

        public static int GetMaxLengthOfField(FieldType fieldToFindMaxLengthFor)
        {
            // Any field without an entry returns 300, for example SoftwareToMonitorExecutableName
            // in the default table.
            if (FieldTypeToMaxLength.ContainsKey(fieldToFindMaxLengthFor))
            {
                return FieldTypeToMaxLength[fieldToFindMaxLengthFor];
            }

            return 300;
        }

        private static void ValidateHealthCenterData(IsvHealthCenterData healthCenterData)
        {
            // The flag is shared across iterations, but the throw inside the loop means the first
            // invalid task ends validation.
            bool retVal = true;

            foreach (IsvTaskData task in healthCenterData.TasksData)
            {
                // The short-circuit && keeps the later Length reads from running on a null name or
                // path once an earlier check has failed.
                retVal = retVal && !string.IsNullOrEmpty(task.Name);
                // The execution command must name an existing file after environment variable
                // expansion.
                retVal = retVal && IsValidFileName(task.ExecutionCommandPath);

                retVal = retVal && task.Name.Length <= GetMaxLengthOfField(FieldType.HealthCenterTaskName);
                retVal = retVal && task.ExecutionCommandPath.Length <= GetMaxLengthOfField(FieldType.HealthCenterExecutionCommand);

                // Arguments are optional. When present, they are measured against the
                // HealthCenterExecutionCommandArgs limit.
                if (!string.IsNullOrEmpty(task.ExecutionCommandArguments))
                    retVal = retVal && task.ExecutionCommandArguments.Length <= GetMaxLengthOfField(FieldType.HealthCenterExecutionCommandArgs);
                
                // The failing section is reported as "IsvHealthCenterData". The message does not
                // identify which task failed.
                if (!retVal)
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "IsvHealthCenterData"));
            }
        }

        private static void ValidateSwMonitorData(IsvSwMonitorData softwareData)
        {
            bool retVal = true;

            foreach (IsvSoftwareData software in softwareData.IsvSoftwareData)
            {
                // Both names must be non-empty before their lengths are read, and the && chain
                // guarantees that order.
                retVal = retVal && !string.IsNullOrEmpty(software.ApplicationName);
                retVal = retVal && !string.IsNullOrEmpty(software.ExecutableName);

                retVal = retVal && (software.ApplicationName.Length <= GetMaxLengthOfField(FieldType.SoftwareToMonitorName));
                // This limit is 300 by default because the table has no entry for executable
                // names.
                retVal = retVal && (software.ExecutableName.Length <= GetMaxLengthOfField(FieldType.SoftwareToMonitorExecutableName));

                if (!retVal)
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "IsvSwMonitorData"));
            }
        }

        private static void ValidateCarouselData(IsvUIApplication carouselApp, bool validateNameAndIcon)
        {
            //allow lauch command on carousel to be empty
            if (carouselApp.Empty)
                return;

            bool retVal = true;

            // These Length reads happen unconditionally, so description, link text and link URI
            // must be non-null once the app is not Empty.
            retVal = carouselApp.Description.Length <= GetMaxLengthOfField(FieldType.AppDescription);
            retVal = retVal && carouselApp.DescriptionLinkText.Length <= GetMaxLengthOfField(FieldType.AppTextUrl);
            retVal = retVal && carouselApp.DescriptionLinkUri.Length <= GetMaxLengthOfField(FieldType.AppUrl);

            retVal = retVal && carouselApp.LaunchCommand.Length <= GetMaxLengthOfField(FieldType.AppLaunchCommand);
            // Launch arguments are optional and are measured only when present.
            if(!string.IsNullOrEmpty(carouselApp.LaunchCommandArguments))
                retVal = retVal && carouselApp.LaunchCommandArguments.Length <= GetMaxLengthOfField(FieldType.AppLaunchCommandArgs);
            // The description link must be an absolute http or https URL, so an empty link fails.
            retVal = retVal && IsValidwebsite(carouselApp.DescriptionLinkUri);

            // Length and link errors are reported here, before any file-system or image checks
            // run.
            if (!retVal)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "IsvUiApplication"));
            // When false, the name and large image are not checked, and retVal stays true from the
            // step above.
            if (validateNameAndIcon)
            {
                // Assigning rather than combining is sound here because retVal is known to be true
                // after the throw above.
                retVal = !string.IsNullOrEmpty(carouselApp.ApplicationName);
                retVal = retVal && IsValidBitmapImage(carouselApp.LargeImage, GetMaxLengthOfField(FieldType.AppLargeImage));
                retVal = retVal && carouselApp.ApplicationName.Length <= GetMaxLengthOfField(FieldType.AppName);
            }

            // The description image is required whenever the UI app is not Empty, and it must be
            // an existing decodable image within its byte limit.
            retVal = retVal && IsValidBitmapImage(carouselApp.DescriptionImage, GetMaxLengthOfField(FieldType.AppDescriptionImage));
            // The launch command must be an existing file path. Its arguments are not part of this
            // check.
            retVal = retVal && IsValidFileName(carouselApp.LaunchCommand);            

            // Reports file, image and name failures with the same "IsvUiApplication" message as
            // the earlier length failures.
            if (!retVal)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, IsvResources.Input_validation_exception, "IsvUiApplication"));
        }
        #endregion
    }
}
