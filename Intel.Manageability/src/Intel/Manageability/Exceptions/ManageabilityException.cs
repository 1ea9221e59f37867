using System;

namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// An exception that will act as a semantic sugar for packing all the necessary debugging 
    /// information that could be used in the troubleshooting process of different errors.
    /// </summary>
    [Serializable]
    public class ManageabilityException : Exception
    {
        internal ManageabilityException(string s) : base(s) { }

        internal ManageabilityException(string s, Exception inner) : base(s, inner) { }

        /// <summary>
        /// Source is set after the base constructor runs, replacing the value Exception would
        /// otherwise report.
        /// </summary>
        internal ManageabilityException(string s, string source) : base(s)
        {
            this.Source = source;
        }

        internal ManageabilityException(string s, Exception inner, string source) : base(s, inner)
        {
            this.Source = source;
        }
    }

    /// <summary>
    /// An exception that will act as a semantic sugar for packing all the necessary debugging 
    /// information that could be used in the troubleshooting process of different errors.
    /// </summary>
    abstract public class ManageabilityException<T>: ManageabilityException
    {
        /// <summary>
        /// Every generic constructor sets MachineOrigin, Failure and Tip; PT_STATUS is set only by
        /// the overloads that take ptStatus.
        /// </summary>
        internal ManageabilityException(string s, string source, string machineOrigin, T failure, string tip, uint? ptStatus, Exception inner) :
            base(s, inner, source)
        {
            this.MachineOrigin = machineOrigin;
            this.Failure = failure;
            this.PT_STATUS = ptStatus;
            this.Tip = tip;
        }

        internal ManageabilityException(string s, string source, string machineOrigin, T failure, string tip, uint? ptStatus) :
            base(s, source)
        {
            this.MachineOrigin = machineOrigin;
            this.Failure = failure;
            this.PT_STATUS = ptStatus;
            this.Tip = tip;
        }

        /// <summary>
        /// Without a ptStatus argument PT_STATUS stays null, so callers can tell that no status was
        /// reported.
        /// </summary>
        internal ManageabilityException(string s, string source, string machineOrigin, T failure, string tip) :
            base(s, source)
        {
            this.MachineOrigin = machineOrigin;
            this.Failure = failure;
            this.Tip = tip;
        }

        internal ManageabilityException(string s, string source, string machineOrigin, T failure, string tip, Exception inner) :
            base(s, inner, source)
        {
            this.MachineOrigin = machineOrigin;
            this.Failure = failure;
            this.Tip = tip;
        }

        /// <summary>
        /// All four properties have private setters, so they are fixed once the constructor
        /// finishes.
        /// </summary>
        public string MachineOrigin { get; private set; }
        public T Failure { get; private set; }
        /// <summary>
        /// Nullable so that a missing status differs from any real status value, including 0.
        /// </summary>
        public uint? PT_STATUS { get; private set; }
        public string Tip { get; private set; }
    }
}
