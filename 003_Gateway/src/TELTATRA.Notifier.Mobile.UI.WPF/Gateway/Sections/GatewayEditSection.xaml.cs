/*
 * Code-behind for the gateway edit section that, once the control has loaded, puts keyboard focus
 * in the site name box with the caret after its existing text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELTATRA.BusinessCore.Helpers;
using TELTATRA.Notifier.Mobile.UI.WPF.Gateway;
using TELTATRA.Notifier.Mobile.UI.WPF.Resources;

namespace TELTATRA.Notifier.Mobile.UI.WPF.Gateway.Sections
{
    public partial class GatewayEditSection : UserControl
    {
        public GatewayEditSection()
        {
            InitializeComponent();

            Loaded += GatewayEditSection_Load;
        }

        private void GatewayEditSection_Load(object sender, System.EventArgs e)
        {
            SiteNameTextBox.Focus();
            // The caret is placed after the existing text so typing appends to it instead of
            // replacing it.
            SiteNameTextBox.SelectionStart = SiteNameTextBox.Text.Length;

            // Clearing and reapplying keyboard focus makes the text box hold actual keyboard focus
            // as well as logical focus.
            Keyboard.ClearFocus();
            Keyboard.Focus(SiteNameTextBox);
        }
    }
}
