/*
 * The common part of the typed WMI client classes of this namespace (the shape mgmtclassgen gives
 * them): each wraps one instance of a root\SynoLor class that the service registers, reads its
 * properties by name, and invokes the class's static methods with their in-parameters by name.
 */
using System;
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    public abstract class WmiClassBase
    {
        public const string CreatedWmiNamespace = @"root\SynoLor";

        protected WmiClassBase(ManagementBaseObject lateBoundObject)
        {
            LateBoundObject = lateBoundObject;
        }

        /// <summary>
        /// The WMI instance this object wraps.
        /// </summary>
        public ManagementBaseObject LateBoundObject { get; private set; }

        protected object this[string propertyName]
        {
            get { return LateBoundObject[propertyName]; }
        }

        /// <summary>
        /// Converts a WMI (DMTF) date time; an unset value reads as DateTime.MinValue.
        /// </summary>
        protected static DateTime ToDateTime(object dmtfDate)
        {
            var value = dmtfDate as string;
            return string.IsNullOrEmpty(value) ? DateTime.MinValue : ManagementDateTimeConverter.ToDateTime(value);
        }

        /// <summary>
        /// Queries the instances of a class, all of them or those that match the condition (a WQL
        /// where clause). The query runs when the collection is first read.
        /// </summary>
        public static ManagementObjectCollection GetInstances(ManagementScope scope, string className, string condition)
        {
            var searcher = new ManagementObjectSearcher(
                scope ?? new ManagementScope(CreatedWmiNamespace),
                new SelectQuery(className, condition),
                new EnumerationOptions { EnsureLocatable = true });
            return searcher.Get();
        }

        /// <summary>
        /// Invokes a static method of a class; nameValuePairs are the in-parameters, each name
        /// followed by its value. Returns the out-parameters, ReturnValue among them.
        /// </summary>
        public static ManagementBaseObject InvokeStaticMethod(ManagementScope scope, string className, string methodName, params object[] nameValuePairs)
        {
            using (var classObj = new ManagementClass(scope ?? new ManagementScope(CreatedWmiNamespace), new ManagementPath(className), null))
            {
                return InvokeMethod(classObj, methodName, nameValuePairs);
            }
        }

        /// <summary>
        /// Invokes a method of a class or of an instance (given by its path, e.g.
        /// "EVLEVIA_UsbBlocking.Id=0"), with the in-parameters as InvokeStaticMethod takes them.
        /// </summary>
        public static ManagementBaseObject InvokeMethod(ManagementObject target, string methodName, params object[] nameValuePairs)
        {
            ManagementBaseObject inParams = null;
            if (nameValuePairs.Length > 0)
            {
                inParams = target.GetMethodParameters(methodName);
                for (var i = 0; i < nameValuePairs.Length; i += 2)
                {
                    inParams[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
                }
            }
            return target.InvokeMethod(methodName, inParams, null);
        }

        public static int ReturnValue(ManagementBaseObject outParams)
        {
            return Convert.ToInt32(outParams["ReturnValue"]);
        }
    }
}
