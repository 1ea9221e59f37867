using System;

namespace Intel.Manageability.PowerPackages
{
    public class PowerPackagesAttribute : Attribute
    {
        public string PowerPackageString;
        public string PowerPackageGuid2;
        public string PowerPackageGuid3;
        public string PowerPackageGuid4;
        public string PowerPackageGuid5;

        public PowerPackagesAttribute(string guid)
        {
            PowerPackageString = guid;
        }
    }

    /// <summary>
    /// Represents the Power Packages values
    /// </summary>
    public enum SupportedGetPowerPackages
    {
        /// <summary>
        /// S0 settings only. Supports using the ME to enter sleep, ACPI soft off S5, and hibernate S4
        /// </summary>
        [PowerPackages("lE+DEvsQT9yWjh4jKwyQZQ==",
                       PowerPackageGuid2="djmXEQtWUEOIcJgS85G1YA==",
                       PowerPackageGuid3="PowerStateS0",
                       PowerPackageGuid4="QrbeESX/Q8qmONverzDF6Q==")]
        MEisActiveOnlyInS0 = 0,
        /// <summary>
        /// Supports using the M.E to enter Sx states, and wake from sleep states (S1-3) and network traffic.
        /// </summary>
        [PowerPackages("oYYAq5p/TEKm5rskOildng==",
                       PowerPackageGuid2="JtMcdocIx0u7Xzh0QxWl/w==",
                       PowerPackageGuid3="xuHkroZxTYOrtPdzIPJLPw==")]
        MEisActiveInS0_S3 = 1,
        /// <summary>
        /// Supports using the M.E to enter Sx states, wake from sleep states (S1-S3), and over LAN.
        /// </summary>
        [PowerPackages("ezLNTWu+Q4mmKk172NvQJg==",
                       PowerPackageGuid2="BV3Vtkykh02lqLR8FN7aXw==",
                       PowerPackageGuid3="D7WZ9x3IRMuIDsuzxno+JQ==")]
        MEisActiveInS0_AndCanWakeupFromS3 = 2,
        /// <summary>
        /// Supports using the M.E to enter Sx states, and wake from sleep states (S1-S3 and S4-S5) and network traffic
        /// </summary>
        [PowerPackages("coarrJa0SOKbnpt9+Rx/1A==",
                       PowerPackageGuid2="xRmkum5vjU2yJ1F/fkWV2w==",
                       PowerPackageGuid3="Uw4I22wP2Uiy0olY0/EVbg==",
                       PowerPackageGuid4="Uw4I22wP2Uiy0olY0/EVbg==",
                       PowerPackageGuid5="gH0u6bXkRQG4TSQa1/MKdA==")]
        MEisActiveInS0_S3_S4_S5 = 3,
        /// <summary>
        /// Supports using the M.E to enter Sx states, and wake from sleep states (S1-S3 and S4-S5), and over LAN.
        /// </summary>
        [PowerPackages("cyJzRiPcQy+pihPTeYLYVQ==",
                       PowerPackageGuid2="1gvj7QTFLEa3ctGAGO4vxA==",
                       PowerPackageGuid3="MIAN7gnAeEOvKHhootu+Og==",
                       PowerPackageGuid4="H7nCYShvSFyyZ5KI/zoKkQ==")]
        MEisActiveInS0_AndCanWakeupFromS3_S4_S5 = 4,

        /// <summary>
        /// M.E supports controlling entrance to S1 state and waking state from S1 
        /// </summary>
        [PowerPackages("PowerStateS1")]
        MEisActiveInS0_AndCanWakeupFromS1 = 5,

        /// <summary>
        /// M.E supports controlling entrance to S1 and S2 states and waking states from S1, S2 
        /// </summary>
        [PowerPackages("PowerStateS2")]
        MEisActiveInS0_AndCanWakeupFromS1_S2 = 6,

        /// <summary>
        /// M.E supports controlling entrance to S1, S2, S3 states and waking states from S1, S2, S3 
        /// </summary>
        [PowerPackages("PowerStateS3")]
        MEisActiveInS0_AndCanWakeupFromS1_S2_S3 = 7,
        /// <summary>
        /// M.E supports controlling entrance to S1, S2, S3, S4 states and waking states from S1, S2, S3, S4
        /// </summary>
        [PowerPackages("PowerStateS4")]
        MEisActiveInS0_AndCanWakeupFromS1_S2_S3_S4 = 8,
   
        /// <summary>
        /// M.E supports controlling entrance to S1, S2, S3, S4, S5 states and waking states from S1, S2, S3, S4, S5
        /// </summary>
        [PowerPackages("PowerStateS5")]
        MEisActiveInS0_AndCanWakeupFromS1_S2_S3_S4_S5 = 9
    }

    /// <summary>
    /// Represents the Power Packages values
    /// </summary>
    public enum SupportedSetPowerPackage
    {
        /// <summary>
        /// S0 settings only. Supports using the ME to enter sleep, ACPI soft off S5, and hibernate S4
        /// </summary>
        MEisActiveOnlyInS0 = 0,
        /// <summary>
        /// Supports using the M.E to enter Sx states, wake from sleep states (S1-S3 and S4-S5), and over LAN.
        /// </summary>
        MEisActiveInS0_AndCanWakeupFromS3_S4_S5 = 1
    }
}
