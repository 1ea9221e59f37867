/*
 * Plain data holder for one application's name, description, icon, rating, price and store Uri,
 * with no change notification.
 */
using System;
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.UI.ViewModels
{
    public class AppUpViewModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public BitmapImage Icon { get; set; }
        public double Rating { get; set; }
        public decimal Price { get; set; }
        public Uri AppUpStoreUri { get; set; }
    }
}
