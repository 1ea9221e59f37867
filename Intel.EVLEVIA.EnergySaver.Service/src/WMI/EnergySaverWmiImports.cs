/*
 * Holds the IEnergySaver that MEF injects through the importing constructor, so the WMI provider
 * can reach it as Imports.EnergySaver.
 */
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.EnergySaver.Service.WMI
{
    [Export]
    public sealed class EnergySaverWmiImports
    {

        #region Imports

        public IEnergySaver EnergySaver { get; private set; }

        #endregion


        [ImportingConstructor]
        public EnergySaverWmiImports(
            IEnergySaver energySaver)
        {
            EnergySaver = energySaver;
        }
    }
}
