// Stand-in for the WS-Management client object model (Intel.Management.Wsman): a connection,
// references to CIM resources, instances and enumerations. Requests go to the in-memory device
// named by the connection's address instead of over HTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Xml;
using AmtDevice;

namespace Intel.Management.Wsman
{
    public interface IWsmanConnection
    {
        string Address { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string AuthenticationScheme { get; set; }
        IWsmanConnectionOptions Options { get; }
        IManagedReference NewReference(string resourceUri);
        IManagedInstance NewInstance(string resourceUri);
    }

    public interface IWsmanConnectionOptions
    {
        X509Certificate ClientCertificate { get; set; }
        string ProxyAddress { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        bool UseDigestMasterPassword { get; set; }
    }

    public interface IManagedReference
    {
        IManagedInstance Get();
        void Put(IManagedInstance instance);
        void Delete();
        IManagedReference Create(IManagedInstance instance);
        IWsmanEnumeration Enumerate(string filterDialect, string filter);
        IManagedInstance CreateMethodInput(string methodName);
        IManagedInstance InvokeMethod(IManagedInstance input);
        void AddSelector(string name, object value);
        void Subscribe(string deliveryMode, string subscriptionXml);
        void Unsubscribe();
    }

    public interface IManagedInstance
    {
        string Text { get; set; }
        string Xml { get; }
        IWsmanItem GetProperty(string name);
        void SetProperty(string name, object value);
        void AddProperty(string name, object value);
        void RemoveProperty(string name);
        IManagedReference ToReference(string keyNames);
    }

    public interface IWsmanItem : IEnumerable
    {
        bool IsNull { get; }
        IManagedInstance Object { get; }
        IManagedReference Ref { get; }
        bool IsA(string className);
    }

    public interface IWsmanEnumeration : IEnumerable
    {
        bool HasNext { get; }
    }

    public class WsmanException : Exception
    {
        public WsmanException(string message) : base(message) { }

        public WsmanException(string message, Exception inner) : base(message, inner) { }
    }

    public class WsmanConnection : IWsmanConnection
    {
        private readonly ConnectionOptions options = new ConnectionOptions();

        public string Address { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string AuthenticationScheme { get; set; }

        public IWsmanConnectionOptions Options
        {
            get { return options; }
        }

        /// <summary>
        /// Takes a class name, a resource URI ending in the class name, or a
        /// "SELECT * FROM Class WHERE Key='value' AND ..." query.
        /// </summary>
        public IManagedReference NewReference(string resourceUri)
        {
            var query = Regex.Match(resourceUri ?? string.Empty, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(.*))?$", RegexOptions.IgnoreCase);
            if (!query.Success)
                return new ManagedReference(this, new ObjRef(ClassOf(resourceUri)));
            var r = new ObjRef(query.Groups[1].Value);
            foreach (Match m in Regex.Matches(query.Groups[2].Value, @"(\w+)\s*=\s*'([^']*)'"))
                r.Selectors.Add(new KeyValuePair<string, object>(m.Groups[1].Value, m.Groups[2].Value));
            return new ManagedReference(this, r);
        }

        /// <summary>
        /// Takes a class name for an empty instance, or the XML of an instance.
        /// </summary>
        public IManagedInstance NewInstance(string resourceUri)
        {
            if (resourceUri != null && resourceUri.TrimStart().StartsWith("<"))
            {
                var doc = new XmlDocument();
                doc.LoadXml(resourceUri);
                return new ManagedInstance(this, FromXml(doc.DocumentElement));
            }
            return new ManagedInstance(this, new CimObj(ClassOf(resourceUri)));
        }

        internal Device Device
        {
            get
            {
                // In this stub only Address, Username and Password reach the device;
                // AuthenticationScheme and every value in Options are stored but never read,
                // whereas the real connection applies them to its HTTP requests.
                var device = Device.AtAddress(Address);
                try
                {
                    device.Authenticate(Username, Password);
                }
                catch (DeviceFault fault)
                {
                    throw new WsmanException(fault.Message);
                }
                return device;
            }
        }

        private static string ClassOf(string resourceUri)
        {
            var s = (resourceUri ?? string.Empty).TrimEnd('/');
            return s.Substring(s.LastIndexOf('/') + 1);
        }

        private static CimObj FromXml(XmlElement element)
        {
            var obj = new CimObj(element.LocalName) { Text = element.InnerText };
            foreach (var child in element.ChildNodes.OfType<XmlElement>())
                obj.Add(child.LocalName, child.ChildNodes.OfType<XmlElement>().Any() ? (object)FromXml(child) : child.InnerText);
            return obj;
        }

        private sealed class ConnectionOptions : IWsmanConnectionOptions
        {
            public X509Certificate ClientCertificate { get; set; }
            public string ProxyAddress { get; set; }
            public string ProxyUser { get; set; }
            public string ProxyPassword { get; set; }
            public bool UseDigestMasterPassword { get; set; }
        }
    }

    internal sealed class ManagedReference : IManagedReference
    {
        private readonly WsmanConnection connection;

        public ManagedReference(WsmanConnection connection, ObjRef target)
        {
            this.connection = connection;
            Target = target;
        }

        public ObjRef Target { get; private set; }

        public IManagedInstance Get()
        {
            return Call(d => new ManagedInstance(connection, d.Get(Target)));
        }

        public void Put(IManagedInstance instance)
        {
            Call(d => { d.Put(Target, ((ManagedInstance)instance).Obj); return 0; });
        }

        public void Delete()
        {
            Call(d => { d.Delete(Target); return 0; });
        }

        public IManagedReference Create(IManagedInstance instance)
        {
            return Call(d => new ManagedReference(connection, d.Create(((ManagedInstance)instance).Obj)));
        }

        public IWsmanEnumeration Enumerate(string filterDialect, string filter)
        {
            // This stub ignores both filterDialect and filter and returns every instance that
            // matches the reference's class and selectors, whereas the real client sends the
            // filter with its enumeration request.
            return Call(d => new Enumeration(d.Find(Target).Select(o => (IWsmanItem)new WsmanItem(connection, new object[] { o })).ToList()));
        }

        public IManagedInstance CreateMethodInput(string methodName)
        {
            return new ManagedInstance(connection, new CimObj(methodName + "_INPUT")) { Method = methodName };
        }

        public IManagedInstance InvokeMethod(IManagedInstance input)
        {
            var call = (ManagedInstance)input;
            return Call(d => new ManagedInstance(connection, d.Invoke(Target, call.Method, call.Obj)));
        }

        public void AddSelector(string name, object value)
        {
            var reference = value as ManagedReference;
            Target.Selectors.Add(new KeyValuePair<string, object>(name, reference != null ? reference.Target : value));
        }

        /// <summary>
        /// Records a subscription of the listener in the XML to this filter.
        /// </summary>
        public void Subscribe(string deliveryMode, string subscriptionXml)
        {
            var address = Regex.Match(subscriptionXml ?? string.Empty, @"<(?:\w+:)?Address>([^<]*)<").Groups[1].Value;
            Call(d =>
            {
                var handler = new CimObj("CIM_ListenerDestinationWSManagement");
                handler.Add("Name", Guid.NewGuid().ToString());
                handler.Add("Destination", address);
                handler.Add("DeliveryMode", deliveryMode);
                var subscription = new CimObj("CIM_FilterCollectionSubscription");
                subscription.Add("Filter", Target);
                subscription.Add("Handler", d.Create(handler));
                d.Create(subscription);
                return 0;
            });
        }

        public void Unsubscribe()
        {
            Call(d =>
            {
                foreach (var s in d.Find(Target).ToList())
                {
                    d.Delete(Device.RefOf(s).Selectors.Count > 0 ? Device.RefOf(s) : Target);
                    var handler = s["Handler"] as ObjRef;
                    if (handler != null && d.Find(handler).Any())
                        d.Delete(handler);
                }
                return 0;
            });
        }

        internal T Call<T>(Func<Device, T> action)
        {
            try
            {
                return action(connection.Device);
            }
            catch (DeviceFault fault)
            {
                throw new WsmanException(fault.Message);
            }
        }

        public override string ToString()
        {
            return Target.ToString();
        }
    }

    internal sealed class ManagedInstance : IManagedInstance
    {
        private readonly WsmanConnection connection;

        public ManagedInstance(WsmanConnection connection, CimObj obj)
        {
            this.connection = connection;
            Obj = obj;
        }

        public CimObj Obj { get; private set; }

        public string Method { get; set; }

        public string Text
        {
            get { return Obj.Text; }
            set { Obj.Text = value; }
        }

        public string Xml
        {
            get
            {
                if (Obj.Props.Count == 0)
                    return "<" + Obj.ClassName + ">" + SecurityElement.Escape(Obj.Text ?? string.Empty) + "</" + Obj.ClassName + ">";
                return Obj.ToString();
            }
        }

        public IWsmanItem GetProperty(string name)
        {
            return new WsmanItem(connection, Obj.All(name).ToArray());
        }

        public void SetProperty(string name, object value)
        {
            var v = Value(value);
            var embedded = v as CimObj;
            Obj[name ?? (embedded != null ? embedded.ClassName : string.Empty)] = v;
        }

        public void AddProperty(string name, object value)
        {
            Obj.Add(name, Value(value));
        }

        public void RemoveProperty(string name)
        {
            Obj[name] = null;
        }

        public IManagedReference ToReference(string keyNames)
        {
            return new ManagedReference(connection, Obj.ToRef(keyNames.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
        }

        private static object Value(object value)
        {
            if (value is ManagedInstance)
                return ((ManagedInstance)value).Obj;
            if (value is ManagedReference)
                return ((ManagedReference)value).Target;
            return value == null ? null : value.ToString();
        }

        public override string ToString()
        {
            return Obj.ToString();
        }
    }

    internal sealed class WsmanItem : IWsmanItem
    {
        private readonly WsmanConnection connection;
        private readonly object[] values;

        public WsmanItem(WsmanConnection connection, object[] values)
        {
            this.connection = connection;
            this.values = values;
        }

        public bool IsNull
        {
            get { return values.Length == 0; }
        }

        public IManagedInstance Object
        {
            get
            {
                var first = values.FirstOrDefault();
                return new ManagedInstance(connection, first as CimObj ?? new CimObj(string.Empty) { Text = first == null ? null : first.ToString() });
            }
        }

        public IManagedReference Ref
        {
            get { return new ManagedReference(connection, values.FirstOrDefault() as ObjRef ?? new ObjRef(string.Empty)); }
        }

        public bool IsA(string className)
        {
            var first = values.FirstOrDefault();
            var r = first as ObjRef;
            var o = first as CimObj;
            return (r != null && Device.IsA(r.ClassName, className)) || (o != null && Device.IsA(o.ClassName, className));
        }

        public IEnumerator GetEnumerator()
        {
            return values.Select(v => new WsmanItem(connection, new[] { v })).GetEnumerator();
        }

        public override string ToString()
        {
            var first = values.FirstOrDefault();
            return first == null ? string.Empty : first.ToString();
        }
    }

    internal sealed class Enumeration : IWsmanEnumeration
    {
        private readonly List<IWsmanItem> items;

        public Enumeration(List<IWsmanItem> items)
        {
            this.items = items;
        }

        public bool HasNext
        {
            get { return items.Count > 0; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}

namespace Intel.Management.Wsman
{
    /// <summary>
    /// Raised when no device answers at the connection's address.
    /// </summary>
    public class WsmanUnreachableException : WsmanException
    {
        public WsmanUnreachableException(string message) : base(message) { }
    }
}
