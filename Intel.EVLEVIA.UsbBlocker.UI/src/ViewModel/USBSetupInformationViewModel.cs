/*
 * The information panel of the USB blocker setup: the instructions around the help icon that the
 * category rows show.
 */
namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    internal class USBSetupInformationViewModel
    {
        public string Instructions { get; set; }

        /// <summary>
        /// Pack URI of the help icon.
        /// </summary>
        public string Icon { get; set; }

        public string Instructions2 { get; set; }
    }
}
