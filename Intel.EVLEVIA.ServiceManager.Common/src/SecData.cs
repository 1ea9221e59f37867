/*
 * Holds the service password hash, the remediation question and the remediation answer hash as XML
 * elements. Equals compares all three with ordinal string equality, treats two nulls in the same
 * field as equal and returns false for a null argument. It overloads object.Equals rather than
 * overriding it, so it is chosen only when the argument's static type is SecData.
 */
using System;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    public class SecData
    {
        public SecData()
        {
            
        }
        [XmlElement( "ServicePasswordHash" )]
        public String ServicePasswordHash
        {
            get;
            set;
        }
        [XmlElement( "RemediationQuestion" )]
        public String RemediationQuestion
        {
            get;
            set;
        }
        [XmlElement( "RemediationAnswerHash" )]
        public String RemediationAnswerHash
        {
            get;
            set;
        }
        public bool Equals( SecData secData )
        {
            bool result = false;            
            if (secData != null)
            {
               result = String.Equals( ServicePasswordHash, secData.ServicePasswordHash ) &&
                                String.Equals( RemediationQuestion, secData.RemediationQuestion ) &&
                                String.Equals( RemediationAnswerHash, secData.RemediationAnswerHash );
            }

            return result;
        }
    }
}
