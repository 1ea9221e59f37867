/*
 * Empty window whose constructor only loads its markup-defined content.
 */
using System.Windows;

namespace Shell.UI.Helper
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
