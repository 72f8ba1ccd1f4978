/*
 * Static shortcuts that each build a new NotificationDialog, set its title and text, colour its
 * banner by severity and show it. The three methods differ only in the banner brush: blue for
 * information, gold for warnings and red for errors.
 */
using System.Windows;
using System.Windows.Media;

namespace Torrozo.Core.UI.Dialog
{
    public class MessageBoxEx
    {
        public static void ShowInfo(string infoTitle, string infoContent)
        {
            var dialog = new NotificationDialog();
            dialog.MessageTitle = infoTitle;
            dialog.MessageContent = infoContent;
            dialog.BannerColor = Brushes.DodgerBlue;
            // Show is called only after every property is set, so the dialog first appears with
            // its final title, text and colour.
            dialog.Show();
        }

        public static void ShowWarning(string infoTitle, string infoContent)
        {
            var dialog = new NotificationDialog();
            dialog.MessageTitle = infoTitle;
            dialog.MessageContent = infoContent;
            dialog.BannerColor = Brushes.Gold;
            dialog.Show();
        }


        public static void ShowError(string infoTitle, string infoContent)
        {
            var dialog = new NotificationDialog();
            dialog.MessageTitle = infoTitle;
            dialog.MessageContent = infoContent;
            dialog.BannerColor = Brushes.Red;
            dialog.Show();
        }
    }
}
