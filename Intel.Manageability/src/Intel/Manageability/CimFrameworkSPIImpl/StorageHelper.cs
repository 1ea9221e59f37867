/*
 * Builds permission groups and application objects from the handles the third-party data storage
 * service returns, and checks strings against the length limits the storage classes use.
 * MakePermGroup reads a group's member handles and turns each into a member. For each handle that
 * is not a filter sentinel, it calls MakeAppFromHandle.
 */
using Intel.Manageability.Storage;
using Intel.Manageability.Cim.Typed;
using Intel.Manageability.WSManClientWrapper.Impl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.ErrorCodes;
using System;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    internal static class StorageHelper
    {
        public enum CheckString
        {
            EmptyAllowed,
            EmptyNotAllowed
        }
        /// <summary>
        /// Looks up the vendor and application names for a handle. Three statuses count as usable,
        /// and any other status throws. Missing names get placeholder text, so a returned object
        /// always has non-empty names.
        /// </summary>
        public static IApplicationInfo MakeAppFromHandle(uint appHandle, AMT_ThirdPartyDataStorageService dataStorageService, string sessionHandle)
        {
            string appName;
            string vendorName;

            PT_STATUS status = (PT_STATUS)dataStorageService.GetApplicationAttributes(sessionHandle, appHandle, out vendorName, out appName);

            switch (status)
            {
                    // Success.
                    case PT_STATUS.PT_STATUS_SUCCESS:
                    // The applicationID exist in the current vendor group namespace
                    case PT_STATUS.PT_STATUS_APPLICATION_NOT_REGISTERED:
                    // applicationId does not exist in the current vendor group namespace, but does exist elsewhere)
                    case PT_STATUS.PT_STATUS_APPLICATION_DOES_NOT_EXIST:
                        // The guid is too difficult to get.
                        Guid enterpriseId = new Guid("00000000-0000-0000-0000-000000000000");
                        if (string.IsNullOrEmpty(vendorName))
                            vendorName = "UNKNOWN-VENDOR";
                        if (string.IsNullOrEmpty(appName))
                            appName = "UNKNOWN-APPLICATION";
                        return new ApplicationInfoImpl("", vendorName, appName, enterpriseId, appHandle, true);

                default:
                    throw new ManageabilityException("GetApplicationAttributes failed: " + StatusCodes.ToString(status));
            }
        }
        /// <summary>
        /// Fetches the stored member handles and replays them into a new group with sendToAMT
        /// false, so loading writes nothing back to the service. A failed fetch throws before any
        /// member is added. A null or empty array yields a group with no members. More than eight
        /// stored handles make AddNewMember throw.
        /// </summary>
        public static BlockPermissionsImpl MakePermGroup(string name, PermissionEnum perm, uint groupHandle, bool amOwner, string sessionHandle, AMT_ThirdPartyDataStorageService dataStorageService, uint blockHandle)
        {
            BlockPermissionsImpl pg = new BlockPermissionsImpl(name, perm, sessionHandle, dataStorageService, blockHandle, groupHandle, amOwner);
            uint[] grp = null;

            PT_STATUS status = (PT_STATUS)dataStorageService.GetPermissionsGroupMembers(sessionHandle, blockHandle, groupHandle, ref grp);

            if (status != PT_STATUS.PT_STATUS_SUCCESS)
            {
                throw new ManageabilityException("GetPermissionsGroupMembers failed: " + StatusCodes.ToString(status));
            }

            if (grp != null && grp.Length > 0)
            {
                for (int i = 0; i < grp.Length; i++)
                {
                    PermissionGroupMember pm;
                    // A handle equal to a sentinel value becomes a filter member with no
                    // application. Every other handle is resolved through MakeAppFromHandle, which
                    // throws on an unexpected status and aborts the whole load.
                    if (grp[i] == BlockPermissionsImpl.ISVS_APPLICATION_NAME_FILTER)
                    {
                        pm = new PermissionGroupMember(PermissionGroupMemberType.FilterMatchesApplication, null);
                        pg.AddNewMember(pm, false);
                    }
                    else if (grp[i] == BlockPermissionsImpl.ISVS_VENDOR_NAME_FILTER)
                    {
                        pm = new PermissionGroupMember(PermissionGroupMemberType.FilterMatchesVendorAndEnterprise, null);
                        pg.AddNewMember(pm, false);
                    }
                    else
                    {
                        IApplicationInfo appInfo = MakeAppFromHandle(grp[i], dataStorageService, sessionHandle);
                        if (appInfo != null)
                        {
                            pm = new PermissionGroupMember(PermissionGroupMemberType.Application, appInfo);
                            pg.AddNewMember(pm, false);
                        }
                    }
                }
            }

            return pg;
        }
        public const UInt32 MAX_ENTERPRISE_NAME = 64;
        public const UInt32 MAX_VENDOR_NAME = 64;
        public const UInt32 MAX_APPLICATION_NAME = 64;
        /// <summary>
        /// These limits apply to string Length, which counts UTF-16 code units, and
        /// CheckStringValue enforces them.
        /// </summary>
        public const UInt32 MAX_PERMISSION_NAME = 16;
        public const UInt32 MAX_BLOCK_NAME = 32;
        /// <summary>
        /// The checks run in order: null, then too long, then empty, so null and overlong values
        /// fail whatever how says. Example with maxSize 16: a 17-char value throws, a 16-char value
        /// passes, and "" passes only with EmptyAllowed.
        /// </summary>
        public static void CheckStringValue(string varName, string varValue, CheckString how, UInt32 maxSize)
        {
            if (varValue == null)
            {
                throw new ManageabilityException("Parameter name " + varName + " is null.");
            }

            if ((UInt32)varValue.Length > maxSize)
            {
                throw new ManageabilityException("Parameter value " + varValue + " is too long.");
            }

            if (how == CheckString.EmptyNotAllowed && varValue == "")
                throw new ManageabilityException("Parameter name " + varName + " is empty.");
        }
    }
}
