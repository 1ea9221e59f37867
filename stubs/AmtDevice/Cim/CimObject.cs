// Stand-in for the CIM framework's untyped CIM objects (Intel.Manageability.Cim.Untyped): a class
// addressed by its keys and a method called on it with named parameters.
using System.Collections.Generic;
using System.Linq;
using AmtDevice;
using Intel.Manageability.WSManagement;

namespace Intel.Manageability.Cim.Untyped.CimObject
{
    public class CimParams
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public CimParams(string resourceUri)
        {
            ResourceUri = resourceUri;
        }

        public string ResourceUri { get; private set; }

        public void SetOrAddField(string name, string value)
        {
            Fields.RemoveAll(f => f.Key == name);
            Fields.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetField(string name)
        {
            return Fields.Where(f => f.Key == name).Select(f => f.Value).FirstOrDefault();
        }
    }

    public class CimObject : Typed.CimBase
    {
        private readonly string className;

        public CimObject(string className, string resourceUri, IWSManClient client)
            : base(client, className)
        {
            this.className = className;
        }

        /// <summary>
        /// Runs the method on the instance the keys select and returns its ReturnValue.
        /// </summary>
        public uint Invoke(string method, Intel.Manageability.Cim.CimKeys keys, CimParams parameters, out CimParams result)
        {
            var input = new CimObj(method + "_INPUT");
            foreach (var f in parameters.Fields)
                input.Add(f.Key, f.Value);
            var output = Call(d => d.Invoke(keys.ToRef(className), method, input));
            result = new CimParams(parameters.ResourceUri);
            foreach (var p in output.Props)
                result.SetOrAddField(p.Key, p.Value.ToString());
            return output.UInt("ReturnValue");
        }
    }
}
