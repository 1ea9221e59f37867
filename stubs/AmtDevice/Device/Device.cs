// Stand-in for the AMT firmware itself: one in-memory device per host name, holding its CIM
// instances and running the methods the management stack invokes on them. Nothing here talks to
// hardware; every call reads or changes the state kept below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AmtDevice
{
    internal sealed partial class Device
    {
        /// <summary>
        /// Fault text the firmware returns for a reference that selects no instance.
        /// </summary>
        public const string NotFoundFault = "No route can be determined to reach the destination role defined by the WSAddressing To.";

        public const string UnauthorizedFault = "HTTP status 401 Unauthorized";

        private static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>(StringComparer.OrdinalIgnoreCase);

        private static readonly Dictionary<string, string[]> Keys = new Dictionary<string, string[]>
        {
            { "IPS_AlarmClockOccurrence", new[] { "InstanceID" } },
            { "AMT_AgentPresenceWatchdog", new[] { "DeviceID" } },
        };

        private readonly List<CimObj> instances = new List<CimObj>();

        private Device(string host)
        {
            Host = host;
            Sync = new object();
            // The realm is fixed per device, the way the firmware derives it from its own identity.
            DigestRealm = "Digest:" + BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(host))).Replace("-", string.Empty).Substring(0, 32);
            Reset();
        }

        public string Host { get; private set; }

        public object Sync { get; private set; }

        public string DigestRealm { get; private set; }

        public static Device At(string host)
        {
            lock (Devices)
            {
                Device device;
                if (!Devices.TryGetValue(host ?? string.Empty, out device))
                {
                    device = new Device(host ?? string.Empty);
                    Devices.Add(device.Host, device);
                }
                return device;
            }
        }

        /// <summary>
        /// Takes the host out of an address such as http://host:16992/wsman.
        /// </summary>
        public static Device AtAddress(string address)
        {
            Uri uri;
            return At(Uri.TryCreate(address, UriKind.Absolute, out uri) ? uri.Host.Trim('[', ']') : address);
        }

        public static bool IsA(string actual, string wanted)
        {
            return string.Equals(actual, wanted, StringComparison.Ordinal);
        }

        public static ObjRef RefOf(CimObj obj)
        {
            string[] keys;
            if (!Keys.TryGetValue(obj.ClassName, out keys))
                keys = obj["InstanceID"] != null ? new[] { "InstanceID" } : obj["Name"] != null ? new[] { "Name" } : new string[0];
            return obj.ToRef(keys);
        }

        public IEnumerable<CimObj> Find(ObjRef r)
        {
            lock (Sync)
                return instances.Where(r.Matches).Select(i => i.Clone()).ToList();
        }

        public CimObj Get(ObjRef r)
        {
            var found = Find(r).FirstOrDefault();
            if (found == null)
                throw new DeviceFault(NotFoundFault);
            return found;
        }

        public void Put(ObjRef r, CimObj value)
        {
            lock (Sync)
            {
                var target = instances.FirstOrDefault(r.Matches);
                if (target == null)
                    throw new DeviceFault(NotFoundFault);
                // Only the properties named in value are replaced, and the rest of the instance
                // keeps its old values, whereas a WS-Transfer Put sends the whole new
                // representation of the resource.
                foreach (var p in value.Props.Select(p => p.Key).Distinct().ToList())
                    target[p] = null;
                foreach (var p in value.Props)
                    target.Add(p.Key, p.Value);
                OnChanged(target);
            }
        }

        public ObjRef Create(CimObj value)
        {
            lock (Sync)
            {
                var r = RefOf(value);
                if (r.Selectors.Count > 0 && instances.Any(r.Matches))
                    throw new DeviceFault("An instance with these keys already exists.");
                instances.Add(value.Clone());
                OnChanged(value);
                return r;
            }
        }

        public void Delete(ObjRef r)
        {
            lock (Sync)
            {
                var target = instances.FirstOrDefault(r.Matches);
                if (target == null)
                    throw new DeviceFault(NotFoundFault);
                instances.Remove(target);
                OnDeleted(target);
            }
        }

        public CimObj Invoke(ObjRef r, string method, CimObj input)
        {
            lock (Sync)
            {
                var target = instances.FirstOrDefault(r.Matches);
                if (target == null)
                    throw new DeviceFault(NotFoundFault);
                Func<CimObj, CimObj, CimObj> handler;
                if (!Methods.TryGetValue(target.ClassName + "." + method, out handler))
                    throw new DeviceFault("The action is not supported by the service: " + method);
                var output = handler(target, input ?? new CimObj(method + "_INPUT"));
                return output;
            }
        }

        /// <summary>
        /// Digest check of a request's credentials. An unprovisioned device takes any credentials,
        /// as it does for the local OS account before setup.
        /// </summary>
        public void Authenticate(string user, string password)
        {
            lock (Sync)
            {
                if (!Provisioned)
                    return;
                // The password arrives in the clear here and is checked only by comparing
                // MD5(user:realm:password), with no nonce or challenge. In HTTP digest
                // authentication, by contrast, the client proves it knows the password through a
                // response hashed over a server nonce.
                var hash = DigestHash(user ?? string.Empty, password ?? string.Empty);
                if (user == "admin" && AdminDigest != null && AdminDigest.SequenceEqual(hash))
                    return;
                if (Acl.Any(e => e.UserName == user && e.Digest != null && e.Digest.SequenceEqual(hash)))
                    return;
                throw new DeviceFault(UnauthorizedFault);
            }
        }

        public byte[] DigestHash(string user, string password)
        {
            return MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(user + ":" + DigestRealm + ":" + password));
        }

        private CimObj Add(string className, params string[] nameValues)
        {
            var obj = new CimObj(className);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                obj.Add(nameValues[i], nameValues[i + 1]);
            instances.Add(obj);
            return obj;
        }
    }

    /// <summary>
    /// A fault reported by the device; the client libraries turn it into their own exception type.
    /// </summary>
    internal sealed class DeviceFault : Exception
    {
        public DeviceFault(string message) : base(message) { }

        public DeviceFault(uint returnValue, string message) : base(message)
        {
            ReturnValue = returnValue;
        }

        public uint ReturnValue { get; private set; }
    }
}
