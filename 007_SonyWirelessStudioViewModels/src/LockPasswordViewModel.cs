/*
 * Edits the setting-lock password in two fields, administrator and confirmation, and stores it in
 * the injected lock-password setting. The constructor calls GetDwlNc on the setting and then fills
 * both fields from its LockPassword. The OK command compares the two fields. On a match it writes
 * LockPassword, calls PutDwlNc, shows a completion message and sends a message to close the
 * window. On a mismatch it shows an error and leaves the window open. Null and empty text are
 * treated alike as no password.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Reflection;
using log4net;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels
{
    public class LockPasswordViewModel : ViewModelBase
    {
        private ILockPasswordSetting iSettingLock;
        /// <summary>
        /// Both fields start null, and an empty stored password leaves them that way.
        /// </summary>
        private string administratorPassword = null;
        private string confirmPassword = null;
        
        public LockPasswordViewModel(ILockPasswordSetting iSettings)
        {
            iSettingLock = iSettings;
            // Called before InitDisplay, which reads LockPassword from the same setting.
            iSettingLock.GetDwlNc();
            InitDisplay();
        }
        /// <summary>
        /// 表示初期化処理
        /// 
        /// </summary>
        private void InitDisplay()
        {
            // With an empty stored password the fields stay null; otherwise both fields get the
            // stored value, so they match until the user edits one.
            if (iSettingLock.LockPassword.Length == 0)
            {
                AdministratorPassword = null;
            }else
            {
                AdministratorPassword = iSettingLock.LockPassword;
                ConfirmPassword = iSettingLock.LockPassword;
            }
        }

        
        /// <summary>
        /// AdministratorPassword プロパティ
        /// </summary>
        public string AdministratorPassword
        {
            get
            {
                // Reads and writes of each field take the lock on this instance, and
                // PropertyChanged is raised while the lock is held.
                lock (this)
                {
                    return administratorPassword;
                }
            }

            set
            {
                lock (this)
                {
                    // Assigns and notifies whenever the old value or the new value is null, even
                    // for null to null; two non-null values are compared with CompareTo, and only
                    // a difference is stored. Example: abc to abc does nothing, while abc to null
                    // clears the field and notifies.
                    if (administratorPassword == null)
                    {
                        administratorPassword = value;
                        RaisePropertyChanged(nameof(AdministratorPassword));
                    }
                    else
                    {
                        if ((value == null))
                        {
                            administratorPassword = value;
                            RaisePropertyChanged(nameof(AdministratorPassword));
                        }
                        else if ((administratorPassword.CompareTo(value) != 0))
                        {
                            administratorPassword = value;
                            RaisePropertyChanged(nameof(AdministratorPassword));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ConfirmPassword プロパティ
        /// </summary>
        public string ConfirmPassword
        {
            get
            {
                lock (this)
                {
                    return confirmPassword;
                }
            }

            set
            {
                lock (this)
                {
                    // Same rules as AdministratorPassword, applied to the confirmation field.
                    if (confirmPassword == null)
                    {
                        confirmPassword = value;
                        RaisePropertyChanged(nameof(ConfirmPassword));
                    }
                    else
                    {
                        if ((value == null))
                        {
                            confirmPassword = value;
                            RaisePropertyChanged(nameof(ConfirmPassword));
                        }
                        else if ((confirmPassword.CompareTo(value) != 0))
                        {
                            confirmPassword = value;
                            RaisePropertyChanged(nameof(ConfirmPassword));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SettingLockのOKボタン　処理(ExecSettingLockOK)を実行するICommandプロパティ。
        /// </summary>
        public System.Windows.Input.ICommand SettingLockOK
        {
            get
            {
                // A new command is built on each read; it can always execute, and it logs the
                // operation before running ExecSettingLockOK.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION SettingLock/OK");
                    ExecSettingLockOK();
                },
                ()=> {return true;});
            }
        }

        /// <summary>
        /// SettingLockのCANCELボタン　処理(ExecSettingLockCANCEL)を実行するICommandプロパティ。
        /// </summary>
        public System.Windows.Input.ICommand SettingLockCANCEL
        {
            get
            {
                // A new command is built on each read; it can always execute, and it logs the
                // operation before running ExecSettingLockCANCEL.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION SettingLock/CANCEL");
                    ExecSettingLockCANCEL();
                },
                ()=>{ return true; });
            }
        }
        /// <summary>
        /// SettingLockのOKボタン　処理
        /// 
        /// </summary>
        public void ExecSettingLockOK()
        {
            //AdministratorPassword ≠　ConfirmPassword,OKボタンを押す際、エラー：Two Password is different!\nPlease insert password one more time.：表示
            //AdministratorPassword　＝　ConfirmPassword,OKボタンを押す際、
              //  ・AdministratorPassword=""、ConfirmPassword：null => "Setting lockは完了！"以外に、AdministratorPasswordは""にし、
         //ConfirmPasswordは　nullにする、
            //   ・AdministratorPassword=""、ConfirmPassword："" => "Setting lockは完了！"以外に、AdministratorPasswordは""にし、
         //ConfirmPasswordも　""にする、
            //   ・AdministratorPassword=null ConfirmPassword：""  => "Setting lockは完了！"以外に、AdministratorPasswordはnullにし、ConfirmPasswordは""にする。
            if (AdministratorPassword == null)
            {
                // With no administrator password, a null or empty confirmation clears the lock by
                // storing an empty string.
                if (ConfirmPassword == null)
                {
                    // Every success path keeps this order: store the password, call PutDwlNc, show
                    // the completion message, then send the message that closes the window.
                    iSettingLock.LockPassword = "";
                    iSettingLock.PutDwlNc();
                    ShowCompleteMessage();
                    Messenger.Default.Send(new CloseLockPasswordWindowMessage(), CloseLockPasswordWindowMessage.Token);
                }
                else
                {
                    if (ConfirmPassword.Length == 0)
                    {
                        iSettingLock.LockPassword = "";
                        iSettingLock.PutDwlNc();
                        ShowCompleteMessage();
                        Messenger.Default.Send(new CloseLockPasswordWindowMessage(), CloseLockPasswordWindowMessage.Token);
                    }
                    else
                    {
                        // A non-empty confirmation against no administrator password counts as
                        // different; the error box is sent and the window stays open for another
                        // try.
                        string errormessage="Two Password is different!\nPlease insert password one more time.";
                        string caption="Setting lock";
                        OpenMessageBoxMessage openMessageBoxMessage = new OpenMessageBoxMessage(
                                       errormessage,
                                       caption,
                                       MessageBoxButton.OK,
                                       MessageBoxImage.Asterisk,
                                       MessageBoxResult.OK);

                        Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
                    }
                }
            }
            else
            {
                // The administrator field is not null here, so a null confirmation matches only
                // when the administrator text is empty.
                if ((ConfirmPassword == null))
                {
                    if (AdministratorPassword == null)
                    {
                        iSettingLock.LockPassword = "";
                        iSettingLock.PutDwlNc();
                        ShowCompleteMessage();
                        Messenger.Default.Send(new CloseLockPasswordWindowMessage(), CloseLockPasswordWindowMessage.Token);
                    }
                    else
                    {
                        // Example: an empty administrator field with a null confirmation clears
                        // the stored password, while abc with a null confirmation shows the
                        // mismatch error.
                        if ((AdministratorPassword.Length == 0))
                        {
                            iSettingLock.LockPassword = "";
                            iSettingLock.PutDwlNc();
                            ShowCompleteMessage();
                            Messenger.Default.Send(new CloseLockPasswordWindowMessage(), CloseLockPasswordWindowMessage.Token);
                        }
                        else
                        {
                            string errormessage = "Two Password is different!\nPlease insert password one more time.";
                            string caption = "Setting lock";
                            OpenMessageBoxMessage openMessageBoxMessage = new OpenMessageBoxMessage(
                                           errormessage,
                                           caption,
                                           MessageBoxButton.OK,
                                           MessageBoxImage.Asterisk,
                                           MessageBoxResult.OK);

                            Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);
                        }
                    }
                }
                else
                {
                    // Both fields are non-null here, and a CompareTo result of zero stores the
                    // administrator text. Example: abc and abc stores abc, an empty string in both
                    // stores an empty string, and abc and abd shows the error.
                    if ((AdministratorPassword.CompareTo(ConfirmPassword) == 0))
                    {
                        iSettingLock.LockPassword = AdministratorPassword;
                        iSettingLock.PutDwlNc();
                        ShowCompleteMessage();
                        Messenger.Default.Send(new CloseLockPasswordWindowMessage(), CloseLockPasswordWindowMessage.Token);
                    }
                    else
                    {
                        string errormessage = "Two Password is different!\nPlease insert password one more time.";
                        string caption = "Setting lock";
                        OpenMessageBoxMessage openMessageBoxMessage = new OpenMessageBoxMessage(
                                       errormessage,
                                       caption,
                                       MessageBoxButton.OK,
                                       MessageBoxImage.Asterisk,
                                       MessageBoxResult.OK);

                        Messenger.Default.Send(openMessageBoxMessage, OpenMessageBoxMessage.Token);

                    }

                }
            }
         }

        /// <summary>
        /// Setting lock完了表示
        /// 
        /// </summary>
        private void ShowCompleteMessage()
        {
            // The completion box has no icon, while the mismatch error uses the asterisk icon;
            // both are sent under OpenMessageBoxMessage.Token.
            String strMes = "Setting lock is completed.";
            String strCap = "Setting lock";
            OpenMessageBoxMessage openMessageBoxMessage1 = new OpenMessageBoxMessage(
                      strMes,
                      strCap,
                      MessageBoxButton.OK,
                      MessageBoxImage.None,
                      MessageBoxResult.OK);

            Messenger.Default.Send(openMessageBoxMessage1, OpenMessageBoxMessage.Token);
        }

        /// <summary>
        /// SettingLockのCANCLEボタン　処理
        /// 
        /// </summary>
        private void ExecSettingLockCANCEL()
        {

        }
        #region Log

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Operation log that the two commands use to record which button was pressed.
        /// </summary>
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

    }
}
