using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common;


namespace NotifierApplication
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
