/*
 * Gathers what an authentication exchange needs: the requesting associate, the known associates,
 * the received CcfMessage and a flag that records whether the message checked out. The flag is
 * only stored here; nothing in this class computes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [XmlInclude(typeof(List<EvleviaAssociate>))]
    [Serializable]
    public class AssociateData
    {
        #region Data Members
        
        private readonly List<EvleviaAssociate> _associates;
        #endregion
          
        #region Properties

        public EvleviaAssociate MyCcfAssociate { get; set; } //the associate that wanted to authenticate

        public List<EvleviaAssociate> Associates => _associates;

        public CcfMessage AuthenticationMessage { get; set; }

        public bool IsAuthenticationMessageValid { get; set; }

        #endregion

        #region Ctor

        public AssociateData()
        {
            _associates = new List<EvleviaAssociate>();
            // A placeholder associate keeps this property non-null; AuthenticationMessage stays
            // null until it is assigned.
            MyCcfAssociate = new EvleviaAssociate();
        }
        #endregion
    }


}
