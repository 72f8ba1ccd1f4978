/*
 * Shows a jam alarm in which the message text decides which line region and jam point on the
 * pictured layout turn orange-red. Its two buttons either run a caller-supplied recovery action
 * and then close, or just close. The caller sets MessageContent after construction so that the
 * highlight follows the text. The banner starts orange-red and can be replaced through
 * BannerColor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Torrozo.Core.UI.Dialog
{
    /// <summary>
    /// StickAlarmDialog.xaml 的交互逻辑
    /// </summary>
    public partial class StickAlarmDialog : Window
    {
        /// <summary>
        /// Caller-supplied action that runs only when the operator presses Continue; if it is left
        /// null, Continue just closes the dialog.
        /// </summary>
        public Action StickRecovedContinueRun;
        public StickAlarmDialog()
        {
            InitializeComponent();
            BannerColor = Brushes.OrangeRed;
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
                // Phrases are tested in order, each in either of two phrasings, and only the first
                // match highlights anything; for example, text containing "TS IN exit sticking"
                // fills region2 and stick22. Fills are never cleared, so a second assignment adds
                // its highlight to the earlier one. Text that matches no phrase is still shown,
                // without a highlight.
                if(value.Contains("进料推杆卡住") || value.Contains("PB IN sticking"))
                {
                    region1.Fill = Brushes.OrangeRed;
                    stick11.Fill= Brushes.OrangeRed;
                }
                else if(value.Contains("进料传送平台入口处卡料") || value.Contains("TS IN entrance sticking"))
                {
                    region2.Fill = Brushes.OrangeRed;
                    stick21.Fill = Brushes.OrangeRed;
                }
                else if (value.Contains("进料传送平台出口处卡料") || value.Contains("TS IN exit sticking"))
                {
                    region2.Fill = Brushes.OrangeRed;
                    stick22.Fill = Brushes.OrangeRed;
                }
                else if(value.Contains("腔体拨杆卡住") || value.Contains("PB CHB sticking"))
                {
                    region3.Fill = Brushes.OrangeRed;
                    stick31.Fill = Brushes.OrangeRed;
                }
                else if(value.Contains("腔体推出料板") || value.Contains("PB_CHB push out fail"))
                {
                    region3.Fill = Brushes.OrangeRed;
                    stick32.Fill = Brushes.OrangeRed;
                }
                else if (value.Contains("出料传送平台入口处卡料") || value.Contains("TS OUT entrance sticking"))
                {
                    region4.Fill = Brushes.OrangeRed;
                    stick41.Fill = Brushes.OrangeRed;
                }
                else if (value.Contains("出料传送平台出口处卡料") || value.Contains("TS OUT exit sticking"))
                {
                    region4.Fill = Brushes.OrangeRed;
                    stick42.Fill = Brushes.OrangeRed;
                }
                else if (value.Contains("出料拨杆卡住") || value.Contains("PB OUT sticking"))
                {
                    region4.Fill = Brushes.OrangeRed;
                    stick43.Fill = Brushes.OrangeRed;
                }
                else if (value.Contains("出料升降平台入口处卡料") || value.Contains("LS OUT entrance sticking"))
                {
                    region5.Fill = Brushes.OrangeRed;
                    stick51.Fill = Brushes.OrangeRed;
                }
                MsgContent.Text = value;
            }
        }

        public System.Windows.Media.Brush BannerColor
        {
            get
            {
                // Has no storage of its own; it reads and writes the title grid's background
                // directly.
                return topGrid.Background;
            }
            set
            {
                topGrid.Background = value;
            }
        }

        private void buttonContinue_Click(object sender, RoutedEventArgs e)
        {
            // The action runs before Close, while the dialog is still open.
            if (StickRecovedContinueRun != null)
                StickRecovedContinueRun();
            Close();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Abort only closes the dialog; StickRecovedContinueRun is not called.
            Close();
        }
    }
}
