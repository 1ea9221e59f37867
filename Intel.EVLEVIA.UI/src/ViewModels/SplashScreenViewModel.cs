/*
 * Picks the splash screen background image and decides whether to show a custom product name. The
 * constructor chooses the background from the hybrid common settings or the global theme, then
 * compares the current product name with the default localized long name. Property changes are
 * reported through the class's own INotifyPropertyChanged implementation.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System.ComponentModel;

    using Intel.EVLEVIA.Common.Configuration;
    using Intel.EVLEVIA.Utils;

    /// <summary>
    /// Represents the background image finding logic of the splash screen.
    /// </summary>
    class SplashScreenViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets and sets the UseCustomProductName value
        /// </summary>
        public bool UseCustomProductName { get; set; }

        /// <summary>
        /// Holds a relative path under Views\Images that the view binds to.
        /// </summary>
        private string _splashScreenBackground;

        /// <summary>
        /// Splash screen view model ctor. Gets the right background for the splash screen.
        /// </summary>
        public SplashScreenViewModel()
        {
            SetBackground();
            // Both names go through the same ToLowerReplaceCopyrights extension before they are
            // compared, so the flag is true only when the names still differ after that step.
            UseCustomProductName = (ProductName.ToLowerReplaceCopyrights() != LocalizedMessages.GetMessage(MessagesId.SynoLor_Name_Long).ToLowerReplaceCopyrights());
        }

        private void SetBackground()
        {
            var hgd = HybridCommonSettingData.Load();
            // When the hybrid settings define a background colour, the black image is always used
            // and the global theme is not consulted.
            if (hgd.BackgroundColorExists)
            {
                SplashScreenBackground = "Views\\Images\\splash_black.png"; 
            }
            else
            {
                // Only the Vanilla theme gets the vanilla image; every other theme falls back to
                // black.
                SplashScreenBackground = GlobalApplicationInfo.BackgroundColor == BackgroundColorTheme.Vanilla
                                                        ? "Views\\Images\\splash_vanilla.png"
                                                        : "Views\\Images\\splash_black.png";
            }
        }

        /// <summary>
        /// Getter and setter for the SplashScreenBackground property
        /// </summary>
        public string SplashScreenBackground
        {
            get { return _splashScreenBackground; }
            // Notifies on every assignment, even when the value does not change.
            set { _splashScreenBackground = value; NotifyPropertyChanged("SplashScreenBackground"); }
        }

        /// <summary>
        /// Property for the powered by string
        /// </summary>
        public string PoweredByString
        {
            get
            {
                return LocalizedMessages.GetMessage(MessagesId.SplashScreen_PredecessorName);
            }
        }

        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName
        {
            get { return GlobalApplicationInfo.ProductName; }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
