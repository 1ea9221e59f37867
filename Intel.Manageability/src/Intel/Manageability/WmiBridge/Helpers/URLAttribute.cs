using System;

namespace Intel.Manageability.WmiBridge.Helpers
{
    /// <summary>
    /// Names the path under which the firmware serves a SOAP interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class URLAttribute : Attribute
    {
        public URLAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
