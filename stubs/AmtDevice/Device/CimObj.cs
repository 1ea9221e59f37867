// Stand-in for the AMT firmware's CIM object store: one CIM instance or embedded object, held as
// ordered name/value pairs. A value is a string, a CimObj (embedded object) or an ObjRef.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AmtDevice
{
    internal sealed class CimObj
    {
        public CimObj(string className)
        {
            ClassName = className;
            Props = new List<KeyValuePair<string, object>>();
        }

        public string ClassName { get; private set; }

        public List<KeyValuePair<string, object>> Props { get; private set; }

        /// <summary>
        /// Text content of a simple typed value such as a Datetime or an Interval.
        /// </summary>
        public string Text { get; set; }

        public object this[string name]
        {
            get
            {
                foreach (var p in Props)
                    if (p.Key == name)
                        return p.Value;
                return null;
            }
            set
            {
                Props.RemoveAll(p => p.Key == name);
                if (value != null)
                    Props.Add(new KeyValuePair<string, object>(name, value));
            }
        }

        public string Str(string name)
        {
            var v = this[name];
            return v == null ? null : v.ToString();
        }

        public uint UInt(string name)
        {
            uint value;
            return uint.TryParse(Str(name), out value) ? value : 0;
        }

        public void Add(string name, object value)
        {
            Props.Add(new KeyValuePair<string, object>(name, value));
        }

        public IEnumerable<object> All(string name)
        {
            return Props.Where(p => p.Key == name).Select(p => p.Value);
        }

        public CimObj Clone()
        {
            var c = new CimObj(ClassName) { Text = Text };
            foreach (var p in Props)
                c.Props.Add(new KeyValuePair<string, object>(p.Key, p.Value is CimObj ? ((CimObj)p.Value).Clone() : p.Value));
            return c;
        }

        public ObjRef ToRef(params string[] keys)
        {
            var r = new ObjRef(ClassName);
            foreach (var k in keys)
                if (this[k] != null)
                    r.Selectors.Add(new KeyValuePair<string, object>(k, this[k]));
            return r;
        }

        public override string ToString()
        {
            if (Text != null)
                return Text;
            var sb = new StringBuilder("<" + ClassName + ">");
            foreach (var p in Props)
                sb.Append("<" + p.Key + ">" + p.Value + "</" + p.Key + ">");
            return sb.Append("</" + ClassName + ">").ToString();
        }
    }

    /// <summary>
    /// An endpoint reference: a class and the selectors that pick its instances.
    /// </summary>
    internal sealed class ObjRef
    {
        public ObjRef(string className)
        {
            ClassName = className;
            Selectors = new List<KeyValuePair<string, object>>();
        }

        public string ClassName { get; private set; }

        public List<KeyValuePair<string, object>> Selectors { get; private set; }

        public bool Matches(CimObj obj)
        {
            if (!Device.IsA(obj.ClassName, ClassName))
                return false;
            return Selectors.All(s => Same(obj[s.Key], s.Value));
        }

        public static bool Same(object a, object b)
        {
            if (a is ObjRef && b is ObjRef)
            {
                var ra = (ObjRef)a;
                var rb = (ObjRef)b;
                return ra.ClassName == rb.ClassName && ra.Selectors.Count == rb.Selectors.Count &&
                       ra.Selectors.All(s => rb.Selectors.Any(t => t.Key == s.Key && Same(s.Value, t.Value)));
            }
            return a != null && b != null && string.Equals(a.ToString(), b.ToString(), StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return ClassName + "(" + string.Join(",", Selectors.Select(s => s.Key + "=" + s.Value)) + ")";
        }
    }
}
