/*
 * A plain notification window: a coloured banner with the title, the message text below it and
 * an OK button that closes it. MessageBoxEx sets the title, text and banner colour and then
 * shows it without waiting.
 */
using System.Windows;
using System.Windows.Media;

namespace Torrozo.Core.UI.Dialog
{
    public partial class NotificationDialog : Window
    {
        public NotificationDialog()
        {
            InitializeComponent();
        }

        public string MessageTitle
        {
            get
            {
                return _msgTitle.Text;
            }
            set
            {
                _msgTitle.Text = value;
            }
        }

        public string MessageContent
        {
            get
            {
                return MsgContent.Text;
            }
            set
            {
                MsgContent.Text = value;
            }
        }

        public Brush BannerColor
        {
            get
            {
                return topGrid.Background;
            }
            set
            {
                topGrid.Background = value;
            }
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
