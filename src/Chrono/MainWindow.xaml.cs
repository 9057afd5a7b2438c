/*
 * Runs a countdown and stopwatch window. The user sets hours, minutes and seconds through three
 * text boxes, the plus and minus buttons or the mouse wheel, and each step is saved to user
 * settings. A 100 ms DispatcherTimer started in the constructor refreshes the clock label and,
 * while _timerStatus is Run, moves _timer by one step. Start, Stop and Pause switch that status
 * and enable or disable the controls. A countdown that reaches zero plays the loaded sound and
 * calls Stop. A menu item adds or removes a per-user Windows Run registry entry, and opening and
 * closing the window report views through MyGoogleAnalytics.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;

namespace Chrono
{
    public enum TimerStatus
    {
        Stopped,
        Run, 
        Paused
    }

    public partial class MainWindow : Window
    {
        /// <summary>
        /// The box that plus, minus and the wheel change; it is set on focus and on wheel, and is
        /// txtMinute until then.
        /// </summary>
        private TextBox _focus;
        /// <summary>
        /// Starts as Stopped, since that is the enum's zero value.
        /// </summary>
        private TimerStatus _timerStatus;
        /// <summary>
        /// The current countdown or stopwatch value; only its time of day is shown.
        /// </summary>
        private DateTime _timer;
        private DateTime _shutDownTime;
        private bool _uncountRunning;
        private string _clientGoogleId;
        private bool _countDown;

        /// <summary>
        /// Opened in the constructor only if the sound file exists; played when a countdown ends.
        /// </summary>
        private MediaPlayer mediaPlayer = new MediaPlayer();
        /// <summary>
        /// Looked up by key in lblSleepTimer's resources on each access; Start begins it and Stop
        /// stops it.
        /// </summary>
        private Storyboard MyStoryBoard => (Storyboard)lblSleepTimer.Resources["MyStoryBoard"];


        public MainWindow()
        {
            InitializeComponent();

            // Environment.CurrentDirectory is the process's working directory, so the sound is
            // found only when the file sits in the folder the app was started from.
            var audiofile = Path.Combine(Environment.CurrentDirectory, "Whale_Moan.mp3");
            if (File.Exists(audiofile))
            {
                mediaPlayer.Open(new Uri(audiofile));
            }
            MyWindow.Title = "Chrono v" + MyGoogleAnalytics.GetRunningVersion();
            _clientGoogleId = Guid.NewGuid().ToString();
            // Alpha 0 makes the caret invisible in the three boxes.
            txtHour.CaretBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            txtMinute.CaretBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            txtSecond.CaretBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            lblTime.Text = DateTime.Now.ToString("HH:mm:ss");

            // The check mark reflects the registry entry, not the StartWithWindows setting.
            if (IsStartupItem())
            {
                mnuStartWithWindows.IsChecked = true;
            }
            // Format "0#" pads to two digits, so 5 becomes "05"; setting Text also raises
            // TextChanged, which runs CheckValueTextBox.
            txtHour.Text = Properties.Settings.Default.Hour.ToString("0#");
            txtMinute.Text = Properties.Settings.Default.Minute.ToString("0#");
            txtSecond.Text = Properties.Settings.Default.Second.ToString("0#");
            _focus = txtMinute;

            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            // 100 ms matches the step Tick adds to _timer, so elapsed time is counted in ticks
            // rather than read from the clock.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            dispatcherTimer.Start();

            //Upgrade settings on new version
            if (Properties.Settings.Default.UpgradeRequired)
            {
                Properties.Settings.Default.Upgrade();
                // UpgradeRequired defaults to True, so a new version's fresh settings trigger one
                // Upgrade, which copies the previous version's user values; clearing and saving
                // the flag keeps it from running again.
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The wall clock refreshes on every tick whatever the status; Paused and Stopped skip
            // only the block below.
            lblTime.Text = DateTime.Now.ToString("HH:mm:ss");
            if (_timerStatus == TimerStatus.Run)
            {
                // Each tick moves exactly 100 ms. A countdown from 00:00:01 reaches 00:00:00.000
                // after 10 ticks, and because start values are whole seconds a countdown always
                // lands on zero exactly.
                _timer = _countDown?_timer.AddMilliseconds(-100):_timer.AddMilliseconds(100);
                lblSleepTimer.Text = _timer.ToString("HH:mm:ss.fff");
                // Compares the formatted text, so only the time of day counts. mediaPlayer.Stop
                // rewinds the sound so it plays from the start, and Stop() leaves the sound
                // playing while the controls reset.
                if (_countDown && _timer.ToString("HH:mm:ss.fff") == "00:00:00.000")
                {
                    mediaPlayer.Stop();
                    mediaPlayer.Play();
                    Stop();
                }
            }
        }

        /// <summary>
        /// Parses the three boxes into a time on a fixed day, adds or subtracts one unit for the
        /// focused box and writes the result back, so values roll over. For example, 00:00:00 minus
        /// a second gives 23:59:59, and 01:00:00 minus a minute gives 00:59:00. Go is disabled if
        /// any box fails to parse.
        /// </summary>
        private void IncreaseOrDecrease(bool increase)
        {
            int hour, minute, second;

            if (int.TryParse(txtHour.Text, out hour) &&
                int.TryParse(txtMinute.Text, out minute) &&
                int.TryParse(txtSecond.Text, out second))
            {
                // The displayed timer goes back to zero whenever the start value changes.
                lblSleepTimer.Text = "00:00:00.000";
                DateTime dt = new DateTime(1970, 1, 1, hour, minute, second);

                if (Equals(_focus, txtHour))
                {
                    dt = dt.AddHours(increase ? 1 : -1);
                }
                else if (Equals(_focus, txtMinute))
                {
                    dt = dt.AddMinutes(increase ? 1 : -1);
                }
                else if (Equals(_focus, txtSecond))
                {
                    dt = dt.AddSeconds(increase ? 1 : -1);
                }
                txtHour.Text = dt.Hour.ToString("0#");
                txtMinute.Text = dt.Minute.ToString("0#");
                txtSecond.Text = dt.Second.ToString("0#");
                // Persisting after every step lets the next launch restore these values.
                Save();
                btnGo.IsEnabled = true;
            }
            else
            {
                btnGo.IsEnabled = false;
            }
        }

        private void Save()
        {
            // Convert.ToInt32 throws on non-numeric text; callers here pass boxes that have just
            // parsed or were just set to "00".
            Properties.Settings.Default.Hour = Convert.ToInt32(txtHour.Text);
            Properties.Settings.Default.Minute = Convert.ToInt32(txtMinute.Text);
            Properties.Settings.Default.Second = Convert.ToInt32(txtSecond.Text);
            Properties.Settings.Default.Save();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckValueTextBox((TextBox)sender);
        }
        
        /// <summary>
        /// Non-numbers and negative values become "00" and values above the range are clamped to 59
        /// or 23. Setting Text here raises TextChanged again, which ends once the value is valid.
        /// </summary>
        private void CheckValueTextBox(TextBox textBox)
        {
            // TryParse leaves value at 0 on failure, so text that was just reset to "00" passes
            // the range checks unchanged.
            int value;
            if (!int.TryParse(textBox.Text, out value) || value < 0)
            {
                textBox.Text = "00";
            }
            if (Equals(textBox, txtMinute) || Equals(textBox, txtSecond))
            {
                if (value > 59)
                {
                    textBox.Text = "59";
                }
            }
            else if (Equals(textBox, txtHour))
            {
                if (value > 23)
                {
                    textBox.Text = "23";
                }
            }
        }

        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            IncreaseOrDecrease(false);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            _focus = (TextBox)sender;
        }

        /// <summary>
        /// Acts as a toggle: it starts when stopped and stops when running or paused. It does
        /// nothing if any box fails to parse.
        /// </summary>
        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            int hour, minute, second;

            if (int.TryParse(txtHour.Text, out hour) &&
                int.TryParse(txtMinute.Text, out minute) &&
                int.TryParse(txtSecond.Text, out second))
            {
                if (_timerStatus == TimerStatus.Stopped)
                {
                    Start();
                }
                else
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Only flips between Run and Paused. While Paused, Tick stops moving _timer but keeps the
        /// clock label current; when Stopped, this has no effect.
        /// </summary>
        private void Pause()
        {
            if (_timerStatus == TimerStatus.Run)
            {
                _timerStatus = TimerStatus.Paused;
                btnPause.Content = "Continue";
            }
            else if (_timerStatus == TimerStatus.Paused)
            {
                _timerStatus = TimerStatus.Run;
                btnPause.Content = "Pause";
            }
        }
        /// <summary>
        /// All zeros starts a stopwatch counting up from 00:00:00, and any other value counts down
        /// from that time. The inputs and Reset are locked so the start value can't change mid-run,
        /// and Pause is enabled.
        /// </summary>
        private void Start()
        {
            int hour, minute, second;

            if (int.TryParse(txtHour.Text, out hour) &&
             int.TryParse(txtMinute.Text, out minute) &&
             int.TryParse(txtSecond.Text, out second))
            {
                if (hour == 0 && minute == 0 && second == 0)
                {
                    _countDown = false;
                }
                else
                {
                    _countDown = true;
                }

                btnGo.Content = "STOP";
                txtHour.IsEnabled = false;
                txtMinute.IsEnabled = false;
                txtSecond.IsEnabled = false;
                btnPlus.IsEnabled = false;
                btnMinus.IsEnabled = false;
                btnReset.IsEnabled = false;

                btnPause.IsEnabled = true;

                _timerStatus = TimerStatus.Run;
                _shutDownTime = new DateTime(1970, 1, 1, hour, minute, second);
                if (_countDown)
                {
                    // Year 1, day 1 is the earliest DateTime date, and the countdown stops at
                    // exactly midnight of that day, so subtracting never goes below it.
                    _timer = new DateTime(1, 1, 1, hour, minute, second);
                }
                else
                {
                    _timer = new DateTime(1, 1, 1, 0, 0, 0);
                }
                _uncountRunning = true;

                MyStoryBoard.Begin();
            }
        }

        /// <summary>
        /// Called from Go and from Tick when a countdown ends. It restores the inputs, disables
        /// Pause and sets its label back to "Pause"; _timer and lblSleepTimer keep their last
        /// value.
        /// </summary>
        private void Stop()
        {
            txtHour.IsEnabled = true;
            txtMinute.IsEnabled = true;
            txtSecond.IsEnabled = true;
            btnPlus.IsEnabled = true;
            btnMinus.IsEnabled = true;
            btnReset.IsEnabled = true;

            btnGo.Content = "START !";

            btnPause.Content = "Pause";
            btnPause.IsEnabled = false;

            
            _uncountRunning = false;
            _timerStatus = TimerStatus.Stopped;
            MyStoryBoard.Stop();
        }
        
        /// <summary>
        /// Saves the menu state, then opens the current user's Run key writable and either writes
        /// the value "Chrono" pointing at this assembly's path or removes it. A value pointing at
        /// another path counts as absent, so checking the item replaces it with this path.
        /// </summary>
        private void AutoLoadWithWindows_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.StartWithWindows = mnuStartWithWindows.IsChecked;
            Properties.Settings.Default.Save();

            using RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (mnuStartWithWindows.IsChecked)
            {
                if (!IsStartupItem())
                {
                    if (reg != null) reg.SetValue("Chrono", Assembly.GetExecutingAssembly().Location);
                }
            }
            else
            {
                if (IsStartupItem())
                {
                    // Deletion runs only when the value points at this path; passing false stops
                    // DeleteValue from throwing if the value is already gone.
                    reg?.DeleteValue("Chrono", false);
                }
            }
        }

        /// <summary>
        /// True only when the Run value exists and its string equals this assembly's Location
        /// exactly.
        /// </summary>
        private bool IsStartupItem()
        {
            using RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");

            if (reg?.GetValue("Chrono") == null)
            {
                return false;
            }
            
            if (reg?.GetValue("Chrono").ToString() != Assembly.GetExecutingAssembly().Location)
            {
                return false;
            }
            return true;
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPlus_Click_1(object sender, RoutedEventArgs e)
        {
            IncreaseOrDecrease(true);
        }

        private void TextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            _focus = (TextBox)sender;
            // Wheel-up gives a positive Delta, and zero also counts as an increase. The box under
            // the pointer becomes the target even without keyboard focus.
            IncreaseOrDecrease(e.Delta >= 0);
        }

        private async void Window_Initialized(object sender, EventArgs e)
        {
            // SendView does its work before returning a completed task and catches its own errors.
            await MyGoogleAnalytics.SendView("Initialized");
        }

        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            // The await finishes at once, so closing goes on after the view is reported.
            await MyGoogleAnalytics.SendView("Closing");
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Each assignment raises TextChanged; Save then stores the zeros.
            txtHour.Text = txtMinute.Text = txtSecond.Text = "00";
            lblSleepTimer.Text = "00:00:00.000";
            Save();
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            Pause();
        }
    }
}
