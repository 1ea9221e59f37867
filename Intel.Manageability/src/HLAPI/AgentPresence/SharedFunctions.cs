using System.Text;
using Intel.Manageability.Exceptions;

namespace HLAPI.AgentPresence
{
    /// <summary>
    /// Conversions shared by the agent presence implementations.
    /// </summary>
    internal class SharedFunctions
    {
        private const int MaxApplicationNameBytes = 16;

        /// <summary>
        /// The UTF-8 bytes of the name, which identify the agent to the firmware.
        /// </summary>
        protected static byte[] ConvertApplicationNameToByteArray(string applicationName)
        {
            byte[] name = Encoding.UTF8.GetBytes(applicationName ?? string.Empty);
            if (name.Length == 0 || name.Length > MaxApplicationNameBytes)
                throw new ManageabilityIllegalInputException("The application name must take 1 to " + MaxApplicationNameBytes + " bytes.");
            return name;
        }
    }
}
