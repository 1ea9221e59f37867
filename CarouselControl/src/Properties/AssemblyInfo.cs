using System.Windows;

// The default styles of CarouselControl and CarouselItem are in this assembly's Themes/Generic.xaml;
// there are no theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
