/*
 * Decides which power transitions may be requested from a given power state; the S3 answer depends
 * on the version text passed in.
 */
namespace HLAPI.Implementation
{
    using System;
    using Intel.Manageability;
    using Intel.Manageability.Power;
    
    internal class PowerCommonImpl
    {
        /// <summary>
        /// For Unknown, Unexpected and any state not listed, transitions stays null, which
        /// IsCommandAllowed reads as nothing allowed.
        /// </summary>
        public static void AllowedTransitions(PowerState currentState, out PowerTransition[] transitions, string version)
        {
            transitions = null;

            switch (currentState)
            {
                case PowerState.On:
                    transitions = new PowerTransition[] { PowerTransition.PowerDown,
                        PowerTransition.PowerCycle,PowerTransition.Reset };
                    break;
                case PowerState.S3:
                    // The version is compared numerically when it parses, so 5.1 or 10.0 count as
                    // at least 5.0 while 4.2 does not; otherwise a string comparison with 5.0
                    // decides. From 5.0 on, S3 also allows PowerDown.
                    Version parsedVersion;
                    bool atLeastFive = Version.TryParse(version, out parsedVersion)
                        ? parsedVersion >= new Version(5, 0)
                        : version.CompareTo("5.0") >= 0;
                    if (atLeastFive)
                    {
                        transitions = new PowerTransition[] { PowerTransition.PowerUp,
                            PowerTransition.PowerDown,PowerTransition.PowerCycle };
                    }
                    else
                    {
                        transitions = new PowerTransition[] { PowerTransition.PowerUp, PowerTransition.PowerCycle };
                    }
                    break;
                case PowerState.Hibernate:
                    transitions = new PowerTransition[] { PowerTransition.PowerUp };
                    break;
                case PowerState.Off:
                    transitions = new PowerTransition[] { PowerTransition.PowerUp };
                    break;
                case PowerState.Unknown:
                    // On error or a value we do not understand.
                    transitions = null;
                    break;
                case PowerState.Unexpected:
                    // On error or a value we do not understand.
                transitions = null;
                    break;
            }
        }

    }
}
