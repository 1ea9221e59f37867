/*
 * The window that offers to create a CCF identity; its buttons run CreateCcfIdViewModel's
 * commands.
 */
using System.ComponentModel;
using System.Windows;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    [DesignTimeVisible(false)]
    public partial class CreateCcfIdView : Window
    {
        public CreateCcfIdView()
        {
            InitializeComponent();
        }
    }
}
