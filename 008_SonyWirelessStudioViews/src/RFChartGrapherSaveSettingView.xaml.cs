/*
 * Code-behind for a save-settings window that edits one repeat interval and five times of day,
 * each shown in a text box with its own up and down buttons. Typing is limited to digits, and when
 * a box gains focus its text becomes four plain digits such as "0130", the form that typing and
 * the up/down buttons work on. On Enter or loss of focus the text is normalized to "HH:mm" and
 * written both to the box and to the matching view-model property. The shared helpers in the
 * System region convert between that text and a count of minutes; "Interval" allows 1 to 1440
 * minutes and every other mode 0 to 1439. Closing calls into the view model, and once the window
 * has closed a message is broadcast through the MVVM Light messenger.
 */
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// RFChartGrapherSaveSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class RFChartGrapherSaveSettingView : WindowBase
    {
        /// <summary>
        /// Matches when the composed text holds only the digits 0-9. Every time box shares this one
        /// static instance for its PreviewTextInput check.
        /// </summary>
        private static Regex InputRegex = new Regex("^[0-9]+$");

        public RFChartGrapherSaveSettingView()
        {
            // Builds the XAML-defined controls. Every handler below reaches these controls by
            // field name (txtAutoSaveIntervalTime, textBox_AutoSaveTime1 to 5, the radio buttons),
            // and none of them exist before this call.
            InitializeComponent();
        }

        /// <summary>ウインドウが閉じようとしているときの処理</summary>
        private void window_Closing(object sender, CancelEventArgs e)
        {
            // The DataContext may be unset or of another type; "as" then yields null and the
            // view-model hook is skipped rather than throwing.
            RFChartGrapherSaveSettingViewModel vm = DataContext as RFChartGrapherSaveSettingViewModel;
            if (vm != null)
            {
                // Gives the view model its chance to react while the window is still open;
                // e.Cancel is never set, so closing always continues.
                vm.OnWindowClosing();
            }
        }

        //閉じるボタン
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing and then Closed, so this button goes through the same two
            // handlers as any other way of closing the window.
            Close();
        }

        /// <summary>ウインドウが閉じられた時の処理</summary>
        private void window_Closed(object sender, EventArgs e)
        {
            // The message carries no data of its own; it only reports that the window has gone.
            var msg = new OnClosedRFChartGrapherSaveSettingViewMessage();
            // Sent with the message's own token, so only recipients registered under that token
            // receive it.
            Messenger.Default.Send(msg, OnClosedRFChartGrapherSaveSettingViewMessage.Token);
        }

        #region 連続記録の保存間隔

        // 入力値チェック
        private void textBox_AutoSaveIntervalTimeTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each piece of composed text must consist only of digits. Marking the event handled
            // stops the text from reaching the box, so letters, spaces and even ":" are rejected
            // while typing; the colon only appears when the handlers write a formatted value.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the Return key is acted on; every other key passes through to the text box
        /// untouched.
        /// </summary>
        private void textBox_AutoSaveIntervalTimeKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The text is normalized before focus moves away, so the value is taken from what
                // was typed. Example: "130" is padded on the left to "0130", giving 90 minutes and
                // then "01:30".
                string HHmm2 = TimeRevisionExp(txtAutoSaveIntervalTime.Text, "Interval");
                // Enter leaves the box by moving keyboard focus to the interval radio button.
                Keyboard.Focus(radioButton_SaveTimingInterval);
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveIntervalTime = HHmm2;
                // The same "HH:mm" string goes to the view model and to the box, so the two stay
                // in step.
                txtAutoSaveIntervalTime.Text = HHmm2;
            }
        }

        /// <summary>
        /// Shows the value as four bare digits so it can be edited digit by digit. Example: "01:30"
        /// becomes "0130"; an empty box becomes "0000", which is 0 minutes and is raised to the
        /// interval minimum, giving "0001".
        /// </summary>
        private void textBox_AutoSaveIntervalTimeGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm = TimeRevision(txtAutoSaveIntervalTime.Text, "Interval");
            txtAutoSaveIntervalTime.Text = HHmm;
        }

        /// <summary>
        /// The inverse of GotFocus. Along with Enter, this is the only point where the interval
        /// reaches the view model, so the up and down buttons change only the box until focus
        /// leaves it.
        /// </summary>
        private void textBox_AutoSaveIntervalTimeLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm2 = TimeRevisionExp(txtAutoSaveIntervalTime.Text, "Interval");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveIntervalTime = HHmm2;
            txtAutoSaveIntervalTime.Text = HHmm2;
        }

        /// <summary>
        /// Adds one minute and writes the four-digit form back to the box. Example: "0059" is 59
        /// minutes, plus 1 is 60, shown as "0100".
        /// </summary>
        private void repeatRepeatCountUp_Click(object sender, RoutedEventArgs e)
        {
            string HHmm = TimeEditUpDown(txtAutoSaveIntervalTime.Text, "Interval", 1);
            txtAutoSaveIntervalTime.Text = HHmm;
        }

        /// <summary>
        /// Takes one minute off. Example: "0001" minus 1 is 0, which the interval clamp raises back
        /// to 1, so the box stays at "0001".
        /// </summary>
        private void repeatRepeatCountDown_Click(object sender, RoutedEventArgs e)
        {
            string HHmm = TimeEditUpDown(txtAutoSaveIntervalTime.Text, "Interval", -1);
            txtAutoSaveIntervalTime.Text = HHmm;
        }

        /// <summary>
        /// Interval時間UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatAutoSaveIntervalTimeUp_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // After the button is released, focus returns to the box so its GotFocus handling
            // shows the digit form, and the whole text is selected so the next keystrokes replace
            // it.
            Keyboard.Focus(txtAutoSaveIntervalTime);
            txtAutoSaveIntervalTime.SelectAll();
        }

        /// <summary>
        /// Interval時間DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatAutoSaveIntervalTimeDown_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same as the up button: the box gets focus back, with its text fully selected, after
            // a down step.
            Keyboard.Focus(txtAutoSaveIntervalTime);
            txtAutoSaveIntervalTime.SelectAll();
        }

        #endregion 連続記録の保存間隔

        #region 時刻指定の保存時刻テキスト

        // 入力値チェック
        private void textBox_AutoSaveAbsoluteTextInput1(object sender, TextCompositionEventArgs e)
        {
            // Same digits-only filter as the interval box, applied to the first time of day.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Return normalizes the first time, moves focus onward and stores the value; other keys
        /// are ignored.
        /// </summary>
        private void textBox_AutoSaveAbsoluteTimeKeyDown1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // "Absolute" caps the time at 1439 minutes. Example: typing "2400" gives 1440
                // minutes, which is clamped to 1439 and shown as "23:59".
                string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime1.Text, "Absolute");
                // Focus goes to the first enabled box after this one, skipping any that are
                // disabled, so Enter walks only through the times currently in use.
                if (textBox_AutoSaveTime2.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime2);
                }
                else if (textBox_AutoSaveTime3.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime3);
                }
                else if (textBox_AutoSaveTime4.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime4);
                }
                else if (textBox_AutoSaveTime5.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime5);
                }
                else
                {
                    // With no later time enabled, focus falls back to the time-of-day radio
                    // button.
                    Keyboard.Focus(radioButton_SaveTimingAbsoluteTime);
                }
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime1 = HHmm2;
                // Writes the normalized value to the box and to AutoSaveTime1 after focus has been
                // moved.
                textBox_AutoSaveTime1.Text = HHmm2;
            }
        }

        /// <summary>
        /// Unlike the interval, a time of day may be 0, so an empty box becomes "0000" and stays
        /// there.
        /// </summary>
        private void textBox_AutoSaveAbsoluteTimeGotFocus1(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm = TimeRevision(textBox_AutoSaveTime1.Text, "Absolute");
            textBox_AutoSaveTime1.Text = HHmm;
        }

        /// <summary>
        /// Normalizes to "HH:mm" and pushes it into AutoSaveTime1; together with Enter, this is the
        /// only place this time reaches the view model.
        /// </summary>
        private void textBox_AutoSaveAbsoluteTimeLostFocus1(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime1.Text, "Absolute");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime1 = HHmm2;
            textBox_AutoSaveTime1.Text = HHmm2;
        }

        /// <summary>
        /// There is no wrap past midnight. Example: "2359" is 1439 minutes, plus 1 is 1440, clamped
        /// back to 1439, so the box stays at "2359".
        /// </summary>
        private void repeatRepeatTimeUp1_Click(object sender, RoutedEventArgs e)
        {
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime1.Text, "Absolute", 1);
            textBox_AutoSaveTime1.Text = HHmm;
        }

        /// <summary>
        /// From "0000" the step is cancelled inside TimeEditUpDown, so the value stays at "0000"
        /// rather than going below zero.
        /// </summary>
        private void repeatRepeatTimeDown1_Click(object sender, RoutedEventArgs e)
        {
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime1.Text, "Absolute", -1);
            textBox_AutoSaveTime1.Text = HHmm;
        }

        /// <summary>
        /// 保存時刻UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeUp1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Returns focus to the first time box with all of its text selected after an up step.
            Keyboard.Focus(textBox_AutoSaveTime1);
            textBox_AutoSaveTime1.SelectAll();
        }

        /// <summary>
        /// 保存時刻DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeDown1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Returns focus to the first time box with all of its text selected after a down step.
            Keyboard.Focus(textBox_AutoSaveTime1);
            textBox_AutoSaveTime1.SelectAll();
        }

        #endregion 時刻指定の保存時刻テキスト

        #region Absolute

        // 入力値チェック
        private void textBox_AutoSaveAbsoluteTextInput2(object sender, TextCompositionEventArgs e)
        {
            // Digits-only filter for the second time box.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeKeyDown2(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Normalized with the time-of-day range before focus moves, as for the first box.
                string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime2.Text, "Absolute");
                // The search for the next enabled box starts at box 3, falling back to the radio
                // button.
                if (textBox_AutoSaveTime3.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime3);
                }
                else if (textBox_AutoSaveTime4.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime4);
                }
                else if (textBox_AutoSaveTime5.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime5);
                }
                else
                {
                    Keyboard.Focus(radioButton_SaveTimingAbsoluteTime);
                }
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime2 = HHmm2;
                // Writes the normalized value to the box; AutoSaveTime2 receives the same string
                // just above.
                textBox_AutoSaveTime2.Text = HHmm2;
            }
        }

        /// <summary>
        /// Shows the second time as four digits for editing.
        /// </summary>
        private void textBox_AutoSaveAbsoluteTimeGotFocus2(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm = TimeRevision(textBox_AutoSaveTime2.Text, "Absolute");
            textBox_AutoSaveTime2.Text = HHmm;
        }

        /// <summary>
        /// Normalizes the second time to "HH:mm" and stores it in AutoSaveTime2.
        /// </summary>
        private void textBox_AutoSaveAbsoluteTimeLostFocus2(object sender, System.Windows.RoutedEventArgs e)
        {
            string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime2.Text, "Absolute");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime2 = HHmm2;
            textBox_AutoSaveTime2.Text = HHmm2;
        }

        private void repeatRepeatTimeUp2_Click(object sender, RoutedEventArgs e)
        {
            // Steps the second time up one minute, held at "2359".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime2.Text, "Absolute", 1);
            textBox_AutoSaveTime2.Text = HHmm;
        }

        private void repeatRepeatTimeDown2_Click(object sender, RoutedEventArgs e)
        {
            // Steps the second time down one minute, held at "0000".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime2.Text, "Absolute", -1);
            textBox_AutoSaveTime2.Text = HHmm;
        }

        /// <summary>
        /// 保存時刻UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeUp2_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the second box with its text selected after an up step.
            Keyboard.Focus(textBox_AutoSaveTime2);
            textBox_AutoSaveTime2.SelectAll();
        }

        /// <summary>
        /// 保存時刻DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeDown2_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the second box with its text selected after a down step.
            Keyboard.Focus(textBox_AutoSaveTime2);
            textBox_AutoSaveTime2.SelectAll();
        }

        // 入力値チェック
        private void textBox_AutoSaveAbsoluteTextInput3(object sender, TextCompositionEventArgs e)
        {
            // Digits-only filter for the third time box.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeKeyDown3(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime3.Text, "Absolute");
                // From box 3, Enter tries box 4, then box 5, then the radio button.
                if (textBox_AutoSaveTime4.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime4);
                }
                else if (textBox_AutoSaveTime5.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime5);
                }
                else
                {
                    Keyboard.Focus(radioButton_SaveTimingAbsoluteTime);
                }
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime3 = HHmm2;
                // Box and AutoSaveTime3 end up holding the same "HH:mm" string.
                textBox_AutoSaveTime3.Text = HHmm2;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeGotFocus3(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows the third time as four digits for editing.
            string HHmm = TimeRevision(textBox_AutoSaveTime3.Text, "Absolute");
            textBox_AutoSaveTime3.Text = HHmm;
        }

        private void textBox_AutoSaveAbsoluteTimeLostFocus3(object sender, System.Windows.RoutedEventArgs e)
        {
            // Normalizes the third time and stores it in AutoSaveTime3.
            string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime3.Text, "Absolute");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime3 = HHmm2;
            textBox_AutoSaveTime3.Text = HHmm2;
        }

        private void repeatRepeatTimeUp3_Click(object sender, RoutedEventArgs e)
        {
            // Up one minute on the third time; the box only, not the view model.
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime3.Text, "Absolute", 1);
            textBox_AutoSaveTime3.Text = HHmm;
        }

        private void repeatRepeatTimeDown3_Click(object sender, RoutedEventArgs e)
        {
            // Down one minute on the third time; the box only, not the view model.
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime3.Text, "Absolute", -1);
            textBox_AutoSaveTime3.Text = HHmm;
        }

        /// <summary>
        /// 保存時刻UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeUp3_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the third box with its text selected after an up step.
            Keyboard.Focus(textBox_AutoSaveTime3);
            textBox_AutoSaveTime3.SelectAll();
        }

        /// <summary>
        /// 保存時刻DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeDown3_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the third box with its text selected after a down step.
            Keyboard.Focus(textBox_AutoSaveTime3);
            textBox_AutoSaveTime3.SelectAll();
        }

        // 入力値チェック
        private void textBox_AutoSaveAbsoluteTextInput4(object sender, TextCompositionEventArgs e)
        {
            // Digits-only filter for the fourth time box.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeKeyDown4(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime4.Text, "Absolute");
                // Only box 5 comes after box 4, so otherwise focus goes straight to the radio
                // button.
                if (textBox_AutoSaveTime5.IsEnabled == true)
                {
                    Keyboard.Focus(textBox_AutoSaveTime5);
                }
                else
                {
                    Keyboard.Focus(radioButton_SaveTimingAbsoluteTime);
                }
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime4 = HHmm2;
                // Box and AutoSaveTime4 end up holding the same "HH:mm" string.
                textBox_AutoSaveTime4.Text = HHmm2;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeGotFocus4(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows the fourth time as four digits for editing.
            string HHmm = TimeRevision(textBox_AutoSaveTime4.Text, "Absolute");
            textBox_AutoSaveTime4.Text = HHmm;
        }

        private void textBox_AutoSaveAbsoluteTimeLostFocus4(object sender, System.Windows.RoutedEventArgs e)
        {
            // Normalizes the fourth time and stores it in AutoSaveTime4.
            string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime4.Text, "Absolute");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime4 = HHmm2;
            textBox_AutoSaveTime4.Text = HHmm2;
        }

        private void repeatRepeatTimeUp4_Click(object sender, RoutedEventArgs e)
        {
            // Up one minute on the fourth time, held at "2359".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime4.Text, "Absolute", 1);
            textBox_AutoSaveTime4.Text = HHmm;
        }

        private void repeatRepeatTimeDown4_Click(object sender, RoutedEventArgs e)
        {
            // Down one minute on the fourth time, held at "0000".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime4.Text, "Absolute", -1);
            textBox_AutoSaveTime4.Text = HHmm;
        }

        /// <summary>
        /// 保存時刻UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeUp4_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the fourth box with its text selected after an up step.
            Keyboard.Focus(textBox_AutoSaveTime4);
            textBox_AutoSaveTime4.SelectAll();
        }

        /// <summary>
        /// 保存時刻DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeDown4_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the fourth box with its text selected after a down step.
            Keyboard.Focus(textBox_AutoSaveTime4);
            textBox_AutoSaveTime4.SelectAll();
        }

        // 入力値チェック
        private void textBox_AutoSaveAbsoluteTextInput5(object sender, TextCompositionEventArgs e)
        {
            // Digits-only filter for the fifth and last time box.
            if (!InputRegex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeKeyDown5(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime5.Text, "Absolute");
                // The last box has no successor, so Enter always moves focus to the time-of-day
                // radio button.
                Keyboard.Focus(radioButton_SaveTimingAbsoluteTime);
                (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime5 = HHmm2;
                // Box and AutoSaveTime5 end up holding the same "HH:mm" string.
                textBox_AutoSaveTime5.Text = HHmm2;
            }
        }

        private void textBox_AutoSaveAbsoluteTimeGotFocus5(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shows the fifth time as four digits for editing.
            string HHmm = TimeRevision(textBox_AutoSaveTime5.Text, "Absolute");
            textBox_AutoSaveTime5.Text = HHmm;
        }

        private void textBox_AutoSaveAbsoluteTimeLostFocus5(object sender, System.Windows.RoutedEventArgs e)
        {
            // Normalizes the fifth time and stores it in AutoSaveTime5.
            string HHmm2 = TimeRevisionExp(textBox_AutoSaveTime5.Text, "Absolute");
            (this.DataContext as RFChartGrapherSaveSettingViewModel).AutoSaveTime5 = HHmm2;
            textBox_AutoSaveTime5.Text = HHmm2;
        }

        private void repeatRepeatTimeUp5_Click(object sender, RoutedEventArgs e)
        {
            // Up one minute on the fifth time, held at "2359".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime5.Text, "Absolute", 1);
            textBox_AutoSaveTime5.Text = HHmm;
        }

        private void repeatRepeatTimeDown5_Click(object sender, RoutedEventArgs e)
        {
            // Down one minute on the fifth time, held at "0000".
            string HHmm = TimeEditUpDown(textBox_AutoSaveTime5.Text, "Absolute", -1);
            textBox_AutoSaveTime5.Text = HHmm;
        }

        /// <summary>
        /// 保存時刻UPボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeUp5_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the fifth box with its text selected after an up step.
            Keyboard.Focus(textBox_AutoSaveTime5);
            textBox_AutoSaveTime5.SelectAll();
        }

        /// <summary>
        /// 保存時刻DOWNボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void repeatRepeatTimeDown5_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Focus returns to the fifth box with its text selected after a down step.
            Keyboard.Focus(textBox_AutoSaveTime5);
            textBox_AutoSaveTime5.SelectAll();
        }

        #endregion Absolute

        #region System

        /// <summary>
        /// HHmmから分を取得する
        /// </summary>
        /// <param name="hhmm4"></param>
        /// <param name="minute"></param>
        private void Time4ToOutMinute(string hhmm4, ref int minute)
        {
            int hour = 0;
            int min = 0;
            // Only the first four characters are read: chars 0-1 as hours and 2-3 as minutes, so
            // the caller must pass at least four. Hours are not limited here; the callers clamp
            // the total afterwards.
            if ((int.TryParse(hhmm4.Substring(0, 2), out hour) == true) && (int.TryParse(hhmm4.Substring(2, 2), out min) == true))
            {
                if (min >= 60)
                {
                    // A minute part of 60 or more is cut to 59. Example: "0175" reads as 1 hour 75
                    // minutes, becomes 1 hour 59, giving 119.
                    min = 59;
                }
                // Example: "9999" gives 99 * 60 + 59 = 5999 minutes, which the callers then clamp.
                minute = (hour * 60) + min;
            }
            else
            {
                // If either half fails to parse, the result is 1 minute, which the callers format
                // as "0001".
                minute = 1;
            }
        }

        /// <summary>
        /// 分から、HHmm形式を返す。
        /// </summary>
        /// <param name="minute"></param>
        /// <returns></returns>
        private string MinuteToTime4HHMM(int minute)
        {
            // Splits the count into hours and leftover minutes and packs them as a number in HHmm
            // form. Example: 119 gives 1 hour and 59 minutes, 159, formatted "0159"; 1440 gives
            // "2400". The callers keep the count at zero or above.
            int hour = minute / 60;
            int min = minute - (hour * 60);
            int time4 = (hour * 100) + min;
            return string.Format("{0:0000}", time4);
        }

        /// <summary>
        /// 入力値を補正し、4桁のHHmm形式の文字列を返す
        /// </summary>
        /// <param name="hhmm"></param>
        /// <returns></returns>
        private string TimeRevision(string hhmm, string timing)
        {
            // Colons are removed first, so "01:30" and "0130" are read the same way.
            string time4Str = hhmm.Replace(":", "");
            if (string.IsNullOrEmpty(time4Str))
            {
                time4Str = "0000";
            }
            // Short input is padded on the left, so "130" means 1:30 and not 13:00. Only one of
            // the three pads can apply, since each one produces four characters. Longer input is
            // not cut, but only its first four characters are read.
            if (time4Str.Length == 3)
            {
                time4Str = "0" + time4Str;
            }

            if (time4Str.Length == 2)
            {
                time4Str = "00" + time4Str;
            }

            if (time4Str.Length == 1)
            {
                time4Str = "000" + time4Str;
            }

            int hhmmIntTime = 0;
            Time4ToOutMinute(time4Str, ref hhmmIntTime);
            // Only the exact text "Interval" selects the interval range; every other value,
            // including "Absolute", gets the time-of-day range.
            if (timing.CompareTo("Interval") == 0)
            {
                // An interval may run from 1 minute up to a full day, 1440 minutes ("2400"); zero
                // is raised to 1 so it is never empty.
                if (hhmmIntTime > (24 * 60))
                {
                    hhmmIntTime = 24 * 60;
                }
                if (hhmmIntTime == 0)
                {
                    hhmmIntTime = 1;
                }
            }
            else
            {
                // A time of day may run from 0 ("0000") to 1439 minutes ("2359"); anything later
                // is pulled back to "2359".
                if (hhmmIntTime > ((24 * 60) - 1))
                {
                    hhmmIntTime = (24 * 60) - 1;
                }
            }
            return MinuteToTime4HHMM(hhmmIntTime);
        }

        /// <summary>
        /// 入力値を補正し、HH:mm形式の文字列を返す
        /// </summary>
        /// <param name="hhmm"></param>
        /// <returns></returns>
        private string TimeRevisionExp(string hhmm, string timing)
        {
            // Inserts a colon into the four-digit result. Example: "0130" becomes "01:30" and
            // "2400" becomes "24:00".
            string time4Str = TimeRevision(hhmm, timing);
            return time4Str.Substring(0, 2) + ":" + time4Str.Substring(2, 2);
        }

        /// <summary>
        /// 時刻を1分増減し、4桁のHHmm形式の文字列を返す
        /// </summary>
        /// <param name="hhmm"></param>
        /// <returns></returns>
        private string TimeEditUpDown(string hhmm, string timing, int UpDown)
        {
            // 余計な文字をいったん削除
            string time4Str = hhmm.Replace(":", "");
            if (time4Str == null)
            {
                time4Str = "0000";
            }
            // Same left padding as TimeRevision, so the step is applied to the same reading of the
            // text.
            if (time4Str.Length == 3)
            {
                time4Str = "0" + time4Str;
            }

            if (time4Str.Length == 2)
            {
                time4Str = "00" + time4Str;
            }

            if (time4Str.Length == 1)
            {
                time4Str = "000" + time4Str;
            }
            // Stepping down from "0000" (this also covers "00:00" once the colon is stripped)
            // becomes a step of 0, so the minute count never drops below zero.
            if ((time4Str == "0000") && (UpDown == -1))
            {
                UpDown = 0;
            }

            int hhmmIntTime = 0;
            Time4ToOutMinute(time4Str, ref hhmmIntTime);
            // The step is applied before clamping, so the range limits decide what happens at the
            // edges. Example: interval "2400" plus 1 is 1441, clamped to 1440; interval "0001"
            // minus 1 is 0, raised to 1.
            hhmmIntTime = hhmmIntTime + UpDown;
            if (timing.CompareTo("Interval") == 0)
            {
                if (hhmmIntTime > (24 * 60))
                {
                    hhmmIntTime = 24 * 60;
                }
                if (hhmmIntTime == 0)
                {
                    hhmmIntTime = 1;
                }
            }
            else
            {
                // The time-of-day range has no wrap around midnight; 1440 is pulled back to 1439,
                // so "2359" stays "2359".
                if (hhmmIntTime > ((24 * 60) - 1))
                {
                    hhmmIntTime = (24 * 60) - 1;
                }
            }
            return MinuteToTime4HHMM(hhmmIntTime);
        }

        #endregion System
    }
}
