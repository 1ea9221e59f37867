// Stand-in for the CIM framework's typed and untyped CIM object layer (Intel.Manageability.Cim,
// .Cim.Typed, .Cim.Untyped): keys, references, date-times and the base every typed CIM class
// derives from. Objects read and write the in-memory device of their client's host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using AmtDevice;
using Intel.Manageability.WSManagement;

namespace Intel.Manageability.Cim
{
    public class Key
    {
        public Key(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class CimKeys
    {
        public CimKeys()
        {
            cimKeys = new List<Key>();
        }

        public List<Key> cimKeys;

        public void SetOrAddKey(string name, string value)
        {
            var key = cimKeys.FirstOrDefault(k => k.Name == name);
            if (key == null)
                cimKeys.Add(new Key(name, value));
            else
                key.Value = value;
        }

        internal ObjRef ToRef(string className)
        {
            var r = new ObjRef(className);
            foreach (var k in cimKeys)
                r.Selectors.Add(new KeyValuePair<string, object>(k.Name, k.Value));
            return r;
        }
    }

    public class ReferenceParameters
    {
        public ReferenceParameters(string resourceUri, List<Key> keys)
        {
            ResourceUri = resourceUri;
            Keys = keys;
        }

        public string ResourceUri { get; private set; }
        public List<Key> Keys { get; private set; }
    }

    /// <summary>
    /// An endpoint reference to a CIM instance.
    /// </summary>
    public class CimReference
    {
        public CimReference(string name, string address, string ns, ReferenceParameters parameters)
        {
            Name = name;
            Address = address;
            Namespace = ns;
            Parameters = parameters;
        }

        internal CimReference(ObjRef target)
        {
            Name = "EndpointReference";
            Target = target;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public string Namespace { get; private set; }
        public ReferenceParameters Parameters { get; private set; }

        internal ObjRef Target { get; private set; }

        internal ObjRef ToRef()
        {
            if (Target != null)
                return Target;
            var uri = Parameters != null ? Parameters.ResourceUri : Address;
            var r = new ObjRef(uri.Substring(uri.LastIndexOf('/') + 1));
            if (Parameters != null)
                foreach (var k in Parameters.Keys)
                    r.Selectors.Add(new KeyValuePair<string, object>(k.Name, k.Value));
            return r;
        }

        public string Serialize(bool withNamespaces)
        {
            var sb = new StringBuilder("<" + Name + ">");
            sb.Append("<ResourceURI>" + (Parameters != null ? Parameters.ResourceUri : Address) + "</ResourceURI>");
            foreach (var s in ToRef().Selectors)
                sb.Append("<Selector Name=\"" + s.Key + "\">" + s.Value + "</Selector>");
            return sb.Append("</" + Name + ">").ToString();
        }
    }
}

namespace Intel.Manageability.Cim.Typed
{
    /// <summary>
    /// A CIM datetime, held as its parts.
    /// </summary>
    public abstract class CimDateTime
    {
        public int Years { get; protected set; }
        public int Months { get; protected set; }
        public int Days { get; protected set; }
        public int Hours { get; protected set; }
        public int Minutes { get; protected set; }
        public int Seconds { get; protected set; }

        internal static CimDateTime Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            if (text.StartsWith("P"))
                return new CimDateTimeInterval(text);
            var t = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return new CIMDateTimeAbsolute(t.Year, t.Month, t.Day, t.Hour, t.Minute) { Seconds = t.Second };
        }
    }

    public class CIMDateTimeAbsolute : CimDateTime
    {
        public CIMDateTimeAbsolute(int year, int month, int day, int hour, int minute)
        {
            Years = year;
            Months = month;
            Days = day;
            Hours = hour;
            Minutes = minute;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}Z", Years, Months, Days, Hours, Minutes, Seconds);
        }
    }

    /// <summary>
    /// A CIM interval, written as an xs:duration such as P1DT2H30M.
    /// </summary>
    public class CimDateTimeInterval : CimDateTime
    {
        public CimDateTimeInterval(string interval)
        {
            // Only the day, hour, minute and whole-second parts are accepted here. An xs:duration
            // that XML Schema allows but that carries years, months, fractional seconds or a
            // leading minus sign throws FormatException instead of being parsed.
            var m = System.Text.RegularExpressions.Regex.Match(interval ?? string.Empty, @"^P(?:(\d+)D)?(?:T(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)S)?)?$");
            if (!m.Success)
                throw new FormatException("Invalid interval: " + interval);
            Days = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0;
            Hours = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            Minutes = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
            Seconds = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 0;
        }

        /// <summary>
        /// The milliseconds argument is ignored. Years and Months are stored, but ToString never
        /// writes them, so they are lost when the interval is turned back into text.
        /// </summary>
        public CimDateTimeInterval(int years, int months, int days, int hours, int minutes, int seconds, int milliseconds)
        {
            Years = years;
            Months = months;
            Days = days;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "P{0}DT{1}H{2}M{3}S", Days, Hours, Minutes, Seconds);
        }
    }

    /// <summary>
    /// Base of the typed CIM classes: one instance of a class on the device, read with Get and
    /// written back with Put.
    /// </summary>
    public abstract class CimBase
    {
        private readonly IWSManClient client;
        private readonly string className;
        internal CimObj obj;

        protected CimBase(IWSManClient client, string className)
        {
            this.client = client;
            this.className = className;
            obj = new CimObj(className);
        }

        public CimReference Reference
        {
            get { return new CimReference(Device.RefOf(obj)); }
        }

        public void Get()
        {
            Load(new ObjRef(className));
        }

        public void Get(CimReference reference)
        {
            Load(reference.ToRef());
        }

        public void Get(Intel.Manageability.Cim.CimKeys keys)
        {
            Load(keys.ToRef(className));
        }

        public void Put()
        {
            Call(d => { d.Put(Device.RefOf(obj), obj); return 0; });
        }

        private void Load(ObjRef target)
        {
            obj = Call(d => d.Get(target));
        }

        internal T Call<T>(Func<Device, T> action)
        {
            try
            {
                // Every call casts the client to DotNetWSManClient and works on that client's
                // in-memory Device. A null client or any other IWSManClient therefore fails at
                // this line, and no WS-Management request is sent.
                return action(((DotNetWSManClient)client).Device);
            }
            catch (DeviceFault fault)
            {
                throw new WSManException(fault.Message);
            }
        }

        protected string GetField(string name)
        {
            return obj.Str(name);
        }

        protected string[] GetFields(string name)
        {
            return obj.All(name).Select(v => v.ToString()).ToArray();
        }

        protected void SetField(string name, object value)
        {
            obj[name] = value == null ? null : value.ToString();
        }

        protected void SetFields<T>(string name, T[] values)
        {
            obj[name] = null;
            foreach (var v in values ?? new T[0])
                obj.Add(name, v.ToString());
        }

        protected T GetField<T>(string name)
        {
            var text = obj.Str(name);
            if (text == null)
                return default(T);
            return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        protected bool FieldExist(string name)
        {
            return obj[name] != null;
        }

        protected void RemoveField(string name)
        {
            obj[name] = null;
        }

        /// <summary>
        /// Runs a firmware method of this instance; inputs are name/value pairs, array values are
        /// sent as repeated elements. Returns the method's output.
        /// </summary>
        internal CimObj Invoke(string method, params object[] nameValues)
        {
            var input = new CimObj(method + "_INPUT");
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                var name = (string)nameValues[i];
                var value = nameValues[i + 1];
                if (value is byte[])
                    input.Add(name, Convert.ToBase64String((byte[])value));
                else if (value is Array)
                    foreach (var v in (Array)value)
                        input.Add(name, v.ToString());
                else if (value != null)
                    input.Add(name, value.ToString());
            }
            var target = obj.Props.Count == 0 ? new ObjRef(className) : Device.RefOf(obj);
            return Call(d => d.Invoke(target, method, input));
        }
    }
}
