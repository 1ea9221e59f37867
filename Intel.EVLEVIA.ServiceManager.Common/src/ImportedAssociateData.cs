/*
 * Carries an imported list of associates together with the associate that asked to authenticate;
 * the constructor makes sure neither reference starts out null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [XmlInclude(typeof(List<EvleviaAssociate>))]
    [Serializable]
    public class ImportedAssociateData
    {
        #region Data Members
        
        private readonly List<EvleviaAssociate> _associates;
        #endregion
          
        #region Properties

        public EvleviaAssociate MyEvleviaAssociate { get; set; } //the associate that wanted to authenticate

        public List<EvleviaAssociate> Associates => _associates;

        #endregion

        #region Ctor

        public ImportedAssociateData()
        {
            _associates = new List<EvleviaAssociate>();
            // Starts as an empty associate, so its EvleviaUser and EvleviaColleague stay null until they
            // are filled.
            MyEvleviaAssociate = new EvleviaAssociate();
        }

        #endregion
    }


}
