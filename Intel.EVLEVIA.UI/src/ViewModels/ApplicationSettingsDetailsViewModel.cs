/*
 * Backs the settings window: a password tab that sets or changes the service password, the manager
 * flag and three security questions with answers, and an e-mail tab that edits SMTP alert settings
 * and sends a test message. Setters record edits in PasswordSettingHasChanged or
 * EmailSettingHasChanged and raise change notices for every validated field. The indexer then
 * reads the rule tables for the active tab. SaveCommand sends tab 0 to SavePassword and tab 1 to
 * SaveEmail. SavePassword either changes an existing password through the service or, on first
 * setup, runs a helper process through SetPassword, logs in again and asks about unsigned add-ons.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.ViewModels
{
    using Properties = Intel.EVLEVIA.Common.UI.Properties;

    public partial class ApplicationSettingsDetailsViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Last lock status taken from a service exception, either locked or last try. SavePassword
        /// and ShowPasswordLockMessage read it to pick the lock message, and SavePassword resets it
        /// to EVLEVIA_OK once validation passes.
        /// </summary>
        private Status _passwordLock;

        /// <summary>
        /// Mask shown in place of stored security answers. An answer that still equals this text
        /// counts as unchanged, and RemediationAnswer is set to it when the page is reset.
        /// </summary>
        public const string RemediationAnswerHiddenText = "********";

        /// <summary>
        /// New password typed by the user. The Password setter replaces null with an empty
        /// SecureString.
        /// </summary>
        private SecureString _password;

        /// <summary>
        /// Confirmation of the new password. The setter replaces null with an empty SecureString.
        /// </summary>
        private SecureString _passwordConfirm;

        /// <summary>
        /// Combined question keys joined by commas, in the form the service stores; rebuilt by the
        /// RemediationQuestion getter when all three slots are filled.
        /// </summary>
        private string _remediationQuestion;
        /// <summary>
        /// Packed answer string produced by the RemediationAnswer getter, two two-digit lengths
        /// followed by the three answers.
        /// </summary>
        private string _remediationAnswer;

        /// <summary>
        /// Password the user typed to prove they know the existing service password; the
        /// CurrentPassword getter replaces null with an empty string.
        /// </summary>
        private SecureString _currentPassword;

        /// <summary>
        /// Question string read from the service by resetPasswordSettingPage. It is restored into
        /// RemediationQuestion when both new-password boxes are emptied again.
        /// </summary>
        private string _serviceRemediationQuestion;

        /// <summary>
        /// True when the page is setting a new password rather than reusing the current one; it
        /// decides what FuturePassword returns.
        /// </summary>
        private bool _haveNewPassword;

        /// <summary>
        /// View that hosts this model; public so the view can assign itself.
        /// </summary>
        public ApplicationSettingsView _applicationSettingsView;

        /// <summary>
        /// Preset mail providers. The Login setter matches the typed address against each
        /// provider's Login suffix to fill host, port, SSL and authentication.
        /// </summary>
        private readonly MailProvidersData _mailProvidersData;

        /// <summary>
        /// Set by every password-tab setter and cleared by resetPasswordSettingPage or after a
        /// successful save, so the window can tell whether unsaved password edits exist.
        /// </summary>
        public bool PasswordSettingHasChanged;

        /// <summary>
        /// Same role as PasswordSettingHasChanged for the e-mail tab. Note that the HostName setter
        /// sets it even when the value is unchanged.
        /// </summary>
        public bool EmailSettingHasChanged;

        /// <summary>
        /// Forwards to ShieldSource, which SaveCommand refreshes after a password save.
        /// </summary>
        public BitmapSource ShieldImgSource { get { return ShieldSource.ShieldImgSource; } }

        /// <summary>
        /// Forwards to ShieldSource; refreshed together with the image after a password save.
        /// </summary>
        public bool ShieldVisible { get { return ShieldSource.ShieldVisible; } }



        /// <summary>
        /// Model for the import/export tab, assigned from outside.
        /// </summary>
        public ImportExportViewModel ImportExportSettingsViewModel { get; set; }

        /// <summary>
        /// Reloads the e-mail tab from the service. When a login is stored, the password box is
        /// filled with placeholder characters instead of the real mail password. The computer name
        /// is assigned through its setter, which marks the page as changed, so
        /// EmailSettingHasChanged is cleared only as the last step.
        /// </summary>
        public void resetEmailSettingPage()
        {
            // A new ServiceManager is created per call here and in the other methods; no client is
            // kept between calls.
            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            string computerName;
            // The SmtpData setter raises notices for all e-mail fields and recomputes whether the
            // custom SMTP group is visible.
            SmtpData = serviceManager.GetSmtpConfiguration(out computerName);
            if ((SmtpData != null) && (string.IsNullOrEmpty(SmtpData.Login) == false))
            {
                SetEmailPassword();
            }
            else
            {
                EmailPassword = new SecureString();
            }
            // Written straight to SmtpData, bypassing the ServerAuthentication setter, so no
            // change notice is raised for it here.
            SmtpData.ServerAuthentication = MailServerAuthentication.Plain;
            ComputerName = computerName;

            // Must come after the ComputerName assignment above, because that setter sets the flag
            // to true.
            EmailSettingHasChanged = false;
        }

        /// <summary>
        /// Reloads the password tab. If the service is configured and has a stored question, the
        /// answers are set to the mask and the question string is split into the three slots. All
        /// password boxes are then emptied. The Password setter sets HaveNewPassword to true and
        /// every setter marks the page changed, so both flags are reset only after the boxes are
        /// cleared. HaveNewPassword ends up true only when no password exists yet.
        /// </summary>
        public void resetPasswordSettingPage()
        {
            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            if (serviceManager.IsServiceConfigured())
            {
                serviceManager.GetRemediationQuestion(out _serviceRemediationQuestion);
                if (!String.IsNullOrEmpty(_serviceRemediationQuestion))
                {
                    // Setting the mask first copies it into all three answer fields without going
                    // through their setters, so the clear-the-others logic in those setters does
                    // not fire.
                    RemediationAnswer = DefaultRemediationAnswer;
                    RemediationQuestion = _serviceRemediationQuestion;
                }
            }

            //set new password to empty
            CurrentPassword = null;
            Password = null;
            PasswordConfirm = null;
            PasswordSettingHasChanged = false;
            // Must stay after the Password assignment above, whose setter forces HaveNewPassword
            // to true.
            HaveNewPassword = !serviceManager.IsServiceConfigured();

        }

        /// <summary>
        /// Records the stored manager flag as both the current value and the baseline in
        /// _wasManager. HaveManagerchanged and the CurrentPassword rule compare the two to detect a
        /// toggle. If the service is not configured, nothing changes.
        /// </summary>
        public void CheckIsManager()
        {
            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            if (serviceManager.IsServiceConfigured())
            {
                IsManager = serviceManager.IsManager();
                // Taken after the IsManager setter has run, so the baseline matches what the
                // setter kept; the setter may have turned a requested true back to false.
                _wasManager = IsManager;
            }
        }

        /// <summary>
        /// Called when a mail login is already stored. It makes the password box show as filled so
        /// the EmailPassword rule passes, but the stored mail password is never read into this
        /// model. It also syncs the port text from SmtpData.
        /// </summary>
        private void SetEmailPassword()
        {
            // Eight copies of one fixed character, written to the backing field so the
            // EmailPassword setter is skipped. That keeps SmtpData.MailPassword and the changed
            // flag untouched.
            _emailPassword = new string((char)1, 8).ConvertToSecureString(false);
            _port = SmtpData.Port.ToString();
            NotifyPropertyChanged("EmailPassword");
        }


        /// <summary>
        /// 0 is the password tab and 1 is the e-mail tab; SaveCommand and the indexer branch on
        /// these two values.
        /// </summary>
        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                _selectedTabIndex = value;
                NotifyPropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>
        /// Set when the service rejects CurrentPassword or reports a lock. The CurrentPassword rule
        /// turns it into an "invalid password" error, and assigning CurrentPassword clears it
        /// again.
        /// </summary>
        private bool _currentPasswordTestedAndInvalid = false;

        /// <summary>
        /// The getter never returns null, so callers can read Length directly.
        /// </summary>
        public SecureString CurrentPassword
        {
            get { return _currentPassword ?? new SecureString(); }
            set
            {
                PasswordSettingHasChanged = true;
                _currentPassword = value;
                _currentPasswordTestedAndInvalid = false;
                NotifyPropertyChanged("CurrentPassword");
            }
        }

        /// <summary>
        /// Asks the service whether CurrentPassword matches. It returns the answer and records a
        /// rejection in _currentPasswordTestedAndInvalid. A locked or last-try status from the
        /// service is stored in PasswordLock and reported as false instead of thrown. Any other
        /// CommunicationLayerException propagates to the caller.
        /// </summary>
        public bool TestCurrentPassword()
        {
            try
            {
                var serviceManager = new ServiceManager.Common.ServiceManager();
                var result = serviceManager.IsServicePasswordOk(CurrentPassword);
                _currentPasswordTestedAndInvalid = !result;
                return result;
            }
            catch (CommunicationLayerException cle)
            {
                // Only these two statuses are absorbed; SavePassword later checks PasswordLock to
                // log the user out and show the matching message.
                if (cle.Status == Status.EVLEVIA_E_PASSWORD_LOCKED || cle.Status == Status.EVLEVIA_E_PASSWORD_LAST_TRY)
                {
                    PasswordLock = cle.Status;
                    _currentPasswordTestedAndInvalid = true;
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Plain backing property with no change notice, because it is read only during
        /// SavePassword.
        /// </summary>
        public Status PasswordLock
        {
            get { return _passwordLock; }
            set { _passwordLock = value; }
        }


        /// <summary>
        /// True when both the new password chosen by FuturePassword and CurrentPassword have length
        /// 0. In SavePassword this means the user typed nothing, which is allowed only while the
        /// stored password is empty.
        /// </summary>
        public bool IsAllInputPasswordsEmpty
        {
            get { return FuturePassword.Length == 0 && CurrentPassword.Length == 0; }
        }

        private bool _currentPasswordError = false;
        /// <summary>
        /// Raises its own change notice so the view can show a current-password error.
        /// </summary>
        public bool CurrentPasswordError
        {
            get { return _currentPasswordError; }
            set
            {
                _currentPasswordError = value;
                NotifyPropertyChanged("CurrentPasswordError");
            }
        }

        /// <summary>
        /// Strength of the current password, cast from the PasswordStrengths result to int; it has
        /// the same body as CurrentPasswordStrength.
        /// </summary>
        public int CurrrentPasswordStrength
        {
            get { return (int)PasswordProtection.CalculatePasswordStrength(_currentPassword); }
        }

        /// <summary>
        /// Queries LoginService on every read, so SaveCommand raises a notice for it after a save
        /// to refresh bindings.
        /// </summary>
        public bool ServcieConfigured
        {
            get { return LoginService.CheckServiceConfigured(); }
        }

        /// <summary>
        /// The password that will be in force after saving: the new password when one is being set,
        /// otherwise the current one. Example: before anything is typed on a configured service,
        /// HaveNewPassword is false, so FuturePassword equals CurrentPassword.
        /// </summary>
        public SecureString FuturePassword
        {
            get { return _haveNewPassword ? Password : CurrentPassword; }
        }

        /// <summary>
        /// Compares the edited computer name with the service value on each read, with an ordinal
        /// string comparison.
        /// </summary>
        public bool HaveNewComputerName
        {
            get
            {
                ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
                return !ComputerName.Equals(serviceManager.GetComputerName());
            }
        }

        /// <summary>
        /// Raises a notice because the view and the validation rules depend on it.
        /// </summary>
        public bool HaveNewPassword
        {
            get { return _haveNewPassword; }
            set
            {
                _haveNewPassword = value;
                NotifyPropertyChanged("HaveNewPassword");
            }
        }

        /// <summary>
        /// Typing any new password marks the page changed, may restore the stored question,
        /// re-validates all password fields and switches the page to new-password mode.
        /// </summary>
        public SecureString Password
        {
            get { return _password; }
            set
            {
                PasswordSettingHasChanged = true;
                // Null becomes an empty SecureString, so the rules and FuturePassword can read
                // Length.
                _password = value ?? new SecureString();

                // When both new-password boxes are empty again, the security questions fall back
                // to the value read from the service.
                if (_password.Length == 0 && _passwordConfirm.Length == 0)
                {
                    RemediationQuestion = _serviceRemediationQuestion;

                } NotifyAllPasswordSettingsValidatedFields();
                // EnableRemediationInfo depends on FuturePassword, so its binding must be
                // refreshed on every change.
                NotifyPropertyChanged("EnableRemediationInfo");

                NotifyPropertyChanged("Password");
                NotifyPropertyChanged("PasswordStrength");

                // Once the user types here, FuturePassword switches to this box;
                // resetPasswordSettingPage is the only code that sets the flag back.
                if (!HaveNewPassword)
                    HaveNewPassword = true;
            }
        }

        /// <summary>
        /// Manager flag as stored in the service, captured by CheckIsManager.
        /// </summary>
        public bool WasManager
        {
            get { return _wasManager; }
        }

        /// <summary>
        /// Turning manager mode on requires an identifier from the EvleviaCcf component when that
        /// component is available. If none exists, one is requested first. If there is still none,
        /// the flag stays false and a dialog to create one opens.
        /// </summary>
        public bool IsManager
        {
            get { return _isManager; }
            set
            {
                // First attempt: ask the component to initialise, which may produce the identifier
                // without user input.
                if(value && haveEvleviaCcf() && !ServiceManager.Common.CcfOperationsMng.Instance.DoIhaveCcfId())
                    ServiceManager.Common.CcfOperationsMng.Instance.InitCCF();

                CreateCcfIdViewModel ccfVM=null;
                // Checked again after InitCCF; only when the identifier is still missing does the
                // user get the dialog.
                if (value && haveEvleviaCcf() && !ServiceManager.Common.CcfOperationsMng.Instance.DoIhaveCcfId())
                {
                    // The requested true is refused for now; the checkbox reverts when the queued
                    // notice below runs.
                    _isManager = false;
                    ccfVM = new Common.UI.ViewModels.CreateCcfIdViewModel();
                    Common.UI.Controls.CreateCcfIdView window = new Common.UI.Controls.CreateCcfIdView() { DataContext = ccfVM,Owner = Application.Current.MainWindow};
                    //Do not combine the code below with the code that sets IsManager to value. 
                    //The code below works async way to prevent UI blocking (while the window is open). 
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { window.ShowDialog(); }));
                }
                else
                    _isManager = value;

                // Queued on the dispatcher rather than raised directly, so the view reads the
                // value again after the current binding update ends and shows false when the
                // request was refused.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { NotifyPropertyChanged("IsManager"); }));
                NotifyAllPasswordSettingsValidatedFields();
            }
        }

        /// <summary>
        /// The manager option is shown only while the EvleviaCcf component is available.
        /// </summary>
        public bool IsManagerCheckboxVisible
        {
            get { return haveEvleviaCcf(); }
        }

        /// <summary>
        /// Reads IsAvailable each time rather than caching it.
        /// </summary>
        private bool haveEvleviaCcf()
        {
            return EvleviaCcf.EvleviaCcf.Instance.IsAvailable;
        }

        /// <summary>
        /// Getter never returns null. The setter mirrors the Password setter: it marks the page
        /// changed, restores the stored question when both boxes are empty, and re-validates.
        /// </summary>
        public SecureString PasswordConfirm
        {
            get { return _passwordConfirm ?? new SecureString(); }
            set
            {
                PasswordSettingHasChanged = true;
                _passwordConfirm = value ?? new SecureString();

                // Same rule as in the Password setter: clearing both boxes restores the question
                // read from the service.
                if (_password.Length == 0 && _passwordConfirm.Length == 0)
                {
                    RemediationQuestion = _serviceRemediationQuestion;

                }
                NotifyPropertyChanged("EnableRemediationInfo");
                NotifyAllPasswordSettingsValidatedFields();
            }
        }

        /// <summary>
        /// Strength of the current password; the CurrentPassword rule compares it against Strong
        /// when manager mode is being switched on.
        /// </summary>
        public int CurrentPasswordStrength
        {
            get { return (int)PasswordProtection.CalculatePasswordStrength(_currentPassword); }
        }

        /// <summary>
        /// Strength of the new password; the Password rule requires at least Strong for managers.
        /// </summary>
        public int PasswordStrength
        {
            get { return (int)PasswordProtection.CalculatePasswordStrength(_password); }
        }

        /// <summary>
        /// Delegates the check of the three answers to PasswordProtection. SavePassword asks the
        /// user to confirm before continuing when this is false.
        /// </summary>
        public bool CheckRemdStrength
        {
            get { return PasswordProtection.CheckRemediationAnswersStrength(_remediationAnswerOne, _remediationAnswerTwo, _remediationAnswerThree); }


        }

        /// <summary>
        /// Index of the last PasswordStrengths member. Example: an enum with five members gives 4.
        /// </summary>
        public int MaxStrength
        {
            get { return Enum.GetValues(typeof(PasswordStrengths)).GetUpperBound(0); }
        }

        /// <summary>
        /// Each slot holds a resource key such as "SecurityQuestionText01", not the question text;
        /// the matching ...Value property looks up the display text.
        /// </summary>
        private string _remediationQuestionOne;
        private string _remediationQuestionTwo;
        private string _remediationQuestionThree;
        /// <summary>
        /// Answers as typed. An answer equal to DefaultRemediationAnswer means the stored answer is
        /// kept.
        /// </summary>
        private string _remediationAnswerOne;
        private string _remediationAnswerTwo;
        private string _remediationAnswerThree;


        /// <summary>
        /// Three question keys packed into one comma-separated string. Example: keys 01, 05 and 09
        /// give "SecurityQuestionText01,SecurityQuestionText05,SecurityQuestionText09". The getter
        /// returns the last stored value while any slot is still empty.
        /// </summary>
        public string RemediationQuestion
        {
            get
            {
                // All three slots must be filled; otherwise the previous _remediationQuestion is
                // returned unchanged.
                if (!String.IsNullOrEmpty(RemediationQuestionOne) && !String.IsNullOrEmpty(RemediationQuestionTwo) && !String.IsNullOrEmpty(RemediationQuestionThree))
                {
                    // The ?? fallbacks can never apply here, because the condition above has
                    // already excluded empty and null keys.
                    _remediationQuestion = string.Format("{0},{1},{2}",
                                                         RemediationQuestionOne ?? "",
                                                         RemediationQuestionTwo ?? "",
                                                         RemediationQuestionThree ?? "");
                }
                return _remediationQuestion;
            }
            set
            {
                // Null or empty clears all three slots. A value that splits into fewer than three
                // parts leaves the slots as they were.
                _remediationQuestion = value ?? String.Empty;

                if (String.IsNullOrEmpty(_remediationQuestion))
                {
                    RemediationQuestionOne = null;
                    RemediationQuestionTwo = null;
                    RemediationQuestionThree = null;
                }
                else
                {
                    // Keys contain no commas, so a split on ',' recovers them; any parts beyond
                    // the third are ignored.
                    string[] question = _remediationQuestion.Split(',');

                    // With only one or two parts, for example "SecurityQuestionText01", the slots
                    // are not touched.
                    if (question.Count() > 2)
                    {
                        RemediationQuestionOne = question[0];
                        RemediationQuestionTwo = question[1];
                        RemediationQuestionThree = question[2];
                    }
                }
                NotifyPropertyChanged("RemediationQuestion");
                NotifyPropertyChanged("RemediationQuestionOne");
                NotifyPropertyChanged("RemediationQuestionTwo");
                NotifyPropertyChanged("RemediationQuestionThree");
            }
        }

        /// <summary>
        /// Set once the user picks a question; the view shows the tooltip from then on.
        /// </summary>
        public bool ToolTipOneVisible { get; set; }
        /// <summary>
        /// Choosing a question in slot one marks the page changed, re-validates, and refreshes the
        /// lists of slots two and three so the chosen question is removed from them.
        /// </summary>
        public string RemediationQuestionOne
        {
            get { return _remediationQuestionOne; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationQuestionOne = value;
                NotifyAllPasswordSettingsValidatedFields();
                ToolTipOneVisible = true;
                NotifyPropertyChanged("ToolTipOneVisible");
                // Slot one's own list is not refreshed here, because it depends only on the other
                // two slots.
                NotifyPropertyChanged("RemediationQuestionCollectionTwo");
                NotifyPropertyChanged("RemediationQuestionOneValue");
                NotifyPropertyChanged("RemediationQuestionCollectionThree");
            }
        }
        /// <summary>
        /// Slot two: refreshes the lists of slots one and three and its own display text.
        /// </summary>
        public string RemediationQuestionTwo
        {
            get { return _remediationQuestionTwo; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationQuestionTwo = value;
                NotifyAllPasswordSettingsValidatedFields();
                ToolTipTwoVisible = true;
                NotifyPropertyChanged("ToolTipTwoVisible");
                NotifyPropertyChanged("RemediationQuestionCollectionOne");
                NotifyPropertyChanged("RemediationQuestionTwoValue");
                NotifyPropertyChanged("RemediationQuestionCollectionThree");
            }
        }

        /// <summary>
        /// Set on first pick in slot two or three, like ToolTipOneVisible.
        /// </summary>
        public bool ToolTipTwoVisible { get; set; }
        public bool ToolTipThreeVisible { get; set; }

        /// <summary>
        /// Slot three: refreshes the lists of slots one and two and its own display text.
        /// </summary>
        public string RemediationQuestionThree
        {
            get { return _remediationQuestionThree; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationQuestionThree = value;
                NotifyAllPasswordSettingsValidatedFields();
                ToolTipThreeVisible = true;
                NotifyPropertyChanged("ToolTipThreeVisible");
                NotifyPropertyChanged("RemediationQuestionThreeValue");
                NotifyPropertyChanged("RemediationQuestionCollectionOne");
                NotifyPropertyChanged("RemediationQuestionCollectionTwo");
            }
        }

        /// <summary>
        /// Display text for slot one, looked up in the last list built for slot one; an empty or
        /// missing key throws from the dictionary indexer.
        /// </summary>
        public string RemediationQuestionOneValue
        {
            get { return _remediationQuestionCollectionOne[RemediationQuestionOne]; }
        }
        public string RemediationQuestionTwoValue
        {
            get { return _remediationQuestionCollectionTwo[RemediationQuestionTwo]; }
        }

        public string RemediationQuestionThreeValue
        {
            get { return _remediationQuestionCollectionThree[RemediationQuestionThree]; }
        }

        /// <summary>
        /// Packs the three answers into one string: the lengths of answers one and two as two
        /// digits, then the three answers joined. Example: "cat", "blue", "oak" give
        /// "0304catblueoak"; the length of answer three is what is left after the first two. If any
        /// answer is null, the result is empty.
        /// </summary>
        public string RemediationAnswer
        {
            get
            {
                // Empty answers still pack. For example "", "", "x" gives "0000x".
                if ((RemediationAnswerOne != null) &&
                    (RemediationAnswerTwo != null) &&
                    (RemediationAnswerThree != null))
                {
                    // The format is built fresh on every read, so the result always reflects the
                    // current fields rather than the last assigned value.
                    _remediationAnswer = string.Format("{0}{1}{2}{3}{4}",
                        RemediationAnswerOne.Length.ToString("00"),
                        RemediationAnswerTwo.Length.ToString("00"),
                        RemediationAnswerOne,
                        RemediationAnswerTwo,
                        RemediationAnswerThree);
                }
                else
                {
                    _remediationAnswer = "";
                }

                return _remediationAnswer;
            }
            set
            {
                // Assigning the mask spreads it into all three answer fields directly, skipping
                // their setters. That way the page is not marked changed and the other answers are
                // not cleared. Any other value only changes the backing string, which the getter
                // overwrites on its next read.
                _remediationAnswer = value ?? String.Empty;
                // Compared as text, so only the exact mask triggers the fan-out.
                if (_remediationAnswer == DefaultRemediationAnswer)
                {
                    _remediationAnswerOne = DefaultRemediationAnswer;
                    _remediationAnswerTwo = DefaultRemediationAnswer;
                    _remediationAnswerThree = DefaultRemediationAnswer;
                }
                NotifyAllPasswordSettingsValidatedFields();


            }
        }

        /// <summary>
        /// When the answers are a mix of the mask and real text, the first edit clears the other
        /// two answers so the user has to enter all three again.
        /// </summary>
        public string RemediationAnswerOne
        {
            get { return _remediationAnswerOne; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationAnswerOne = value;
                // Example: after a reset all three answers are the mask. Typing "x" here leaves
                // two and three masked, so ChangeAllAnswers is true and the flag is still false,
                // and both are emptied. The flag is set before those assignments, which run
                // through the same logic in the other setters and would otherwise recurse.
                if (ChangeAllAnswers && !RemediationAnswerChanged)
                {
                    // Only these setters set this flag, and nothing resets it. After the
                    // first clear, later edits never empty the other answers again.
                    RemediationAnswerChanged = true;
                    RemediationAnswerTwo = String.Empty;
                    RemediationAnswerThree = String.Empty;
                }

                NotifyAllPasswordSettingsValidatedFields();
                NotifyPropertyChanged("ChangeAllAnswersError");
            }
        }

        /// <summary>
        /// Same clearing rule as RemediationAnswerOne, applied to answers one and three.
        /// </summary>
        public string RemediationAnswerTwo
        {
            get { return _remediationAnswerTwo; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationAnswerTwo = value;
                if (ChangeAllAnswers && !RemediationAnswerChanged)
                {
                    RemediationAnswerChanged = true;
                    RemediationAnswerOne = String.Empty;
                    RemediationAnswerThree = String.Empty;
                }
                NotifyAllPasswordSettingsValidatedFields();
                NotifyPropertyChanged("ChangeAllAnswersError");

            }
        }

        /// <summary>
        /// Same clearing rule as RemediationAnswerOne, applied to answers one and two.
        /// </summary>
        public string RemediationAnswerThree
        {
            get { return _remediationAnswerThree; }
            set
            {
                PasswordSettingHasChanged = true;
                _remediationAnswerThree = value;
                if (ChangeAllAnswers && !RemediationAnswerChanged)
                {
                    RemediationAnswerChanged = true;
                    RemediationAnswerOne = String.Empty;
                    RemediationAnswerTwo = String.Empty;
                }
                NotifyAllPasswordSettingsValidatedFields();
                NotifyPropertyChanged("ChangeAllAnswersError");

            }
        }

        /// <summary>
        /// Mask used for answers that are not being changed; on first read it is taken from
        /// RemediationAnswerHiddenText.
        /// </summary>
        public string DefaultRemediationAnswer
        {
            get
            {
                if (String.IsNullOrEmpty(_defaultRemediationAnswer))
                {
                    _defaultRemediationAnswer = RemediationAnswerHiddenText;
                }
                return _defaultRemediationAnswer;
            }
        }

        /// <summary>
        /// Cache for DefaultRemediationAnswer; only its getter assigns it.
        /// </summary>
        private string _defaultRemediationAnswer;

        /// <summary>
        /// Security questions are required once any question is set or a password will be in force.
        /// With neither, for example an empty password on first setup, the question and answer
        /// rules report no error.
        /// </summary>
        public bool EnableRemediationInfo
        {
            get { return !String.IsNullOrEmpty(RemediationQuestion) || FuturePassword.Length > 0; }
        }


        /// <summary>
        /// True when some answers are still the mask and others are not. When all are masked or all
        /// are real, there is nothing to force. Example: mask, "x", mask gives true.
        /// </summary>
        public bool ChangeAllAnswers
        {
            get
            {
                return !((RemediationAnswerOne == DefaultRemediationAnswer && RemediationAnswerTwo == DefaultRemediationAnswer && RemediationAnswerThree == DefaultRemediationAnswer)
                    || (RemediationAnswerOne != DefaultRemediationAnswer && RemediationAnswerTwo != DefaultRemediationAnswer && RemediationAnswerThree != DefaultRemediationAnswer));

            }
        }

        /// <summary>
        /// Shows the "enter all answers" error while any answer is empty and security information
        /// is required.
        /// </summary>
        public bool ChangeAllAnswersError
        {
            get
            {
                return (String.IsNullOrEmpty(RemediationAnswerOne) || String.IsNullOrEmpty(RemediationAnswerTwo) || String.IsNullOrEmpty(RemediationAnswerThree)) && EnableRemediationInfo;

            }
        }

        /// <summary>
        /// Builds a new key-to-text map of the fourteen questions on every read. Each slot list
        /// removes entries from its own copy, so the slots never change each other's lists.
        /// </summary>
        public Dictionary<string, string> RemediationQuestionCollection
        {
            get
            {

                // Keys match the resource names, so a stored key finds its localized text in
                // whatever language is active.
                _remediationQuestionCollection
                    = new Dictionary<string, string>
                    {
                        {
                            "SecurityQuestionText01",
                            Properties.Resources.SecurityQuestionText01
                            },
                        {
                            "SecurityQuestionText02",
                            Properties.Resources.SecurityQuestionText02
                            },
                        {
                            "SecurityQuestionText03",
                            Properties.Resources.SecurityQuestionText03
                            },
                        {
                            "SecurityQuestionText04",
                            Properties.Resources.SecurityQuestionText04
                            },
                        {
                            "SecurityQuestionText05",
                            Properties.Resources.SecurityQuestionText05
                            },
                        {
                            "SecurityQuestionText06",
                            Properties.Resources.SecurityQuestionText06
                            },
                        {
                            "SecurityQuestionText07",
                            Properties.Resources.SecurityQuestionText07
                            },
                        {
                            "SecurityQuestionText08",
                            Properties.Resources.SecurityQuestionText08
                            },
                        {
                            "SecurityQuestionText09",
                            Properties.Resources.SecurityQuestionText09
                            },
                        {
                            "SecurityQuestionText10",
                            Properties.Resources.SecurityQuestionText10
                            },
                        {
                            "SecurityQuestionText11",
                            Properties.Resources.SecurityQuestionText11
                            },
                        {
                            "SecurityQuestionText12",
                            Properties.Resources.SecurityQuestionText12
                            },
                        {
                            "SecurityQuestionText13",
                            Properties.Resources.SecurityQuestionText13
                            },
                        {
                            "SecurityQuestionText14",
                            Properties.Resources.SecurityQuestionText14}
                    };
                return _remediationQuestionCollection;
            }
        }

        /// <summary>
        /// Questions available in slot one: all keys except those picked in slots two and three.
        /// Example: with 02 in slot two and 07 in slot three, slot one offers the other twelve. The
        /// list is cached for RemediationQuestionOneValue.
        /// </summary>
        public Dictionary<string, string> RemediationQuestionCollectionOne
        {
            get
            {

                // The empty dictionary made here is replaced on the next line by a freshly built
                // full list.
                _remediationQuestionCollectionOne = new Dictionary<string, string>();
                _remediationQuestionCollectionOne = RemediationQuestionCollection;
                // Removing a key that is not in the list does nothing, so a stale key from the
                // service is harmless.
                if(!String.IsNullOrEmpty(RemediationQuestionTwo))
                    _remediationQuestionCollectionOne.Remove(RemediationQuestionTwo);
                if(!String.IsNullOrEmpty(RemediationQuestionThree))
                    _remediationQuestionCollectionOne.Remove(RemediationQuestionThree);
                return _remediationQuestionCollectionOne;
            }
        }

        /// <summary>
        /// Questions available in slot two: all keys except those in slots one and three; cached
        /// for RemediationQuestionTwoValue.
        /// </summary>
        public Dictionary<string, string> RemediationQuestionCollectionTwo
        {
            get
            {
                _remediationQuestionCollectionTwo = new Dictionary<string, string>();
                _remediationQuestionCollectionTwo = RemediationQuestionCollection;
                if(!String.IsNullOrEmpty(RemediationQuestionOne))
                    _remediationQuestionCollectionTwo.Remove(RemediationQuestionOne);
                if(!String.IsNullOrEmpty(RemediationQuestionThree))
                    _remediationQuestionCollectionTwo.Remove(RemediationQuestionThree);
                return _remediationQuestionCollectionTwo;
            }
        }
        /// <summary>
        /// Questions available in slot three: all keys except those in slots one and two; cached
        /// for RemediationQuestionThreeValue.
        /// </summary>
        public Dictionary<string, string> RemediationQuestionCollectionThree
        {
            get
            {
                _remediationQuestionCollectionThree = new Dictionary<string, string>();
                _remediationQuestionCollectionThree = RemediationQuestionCollection;
                if (!String.IsNullOrEmpty(RemediationQuestionOne))
                    _remediationQuestionCollectionThree.Remove(RemediationQuestionOne);
                if(!String.IsNullOrEmpty(RemediationQuestionTwo))
                    _remediationQuestionCollectionThree.Remove(RemediationQuestionTwo);
                return _remediationQuestionCollectionThree;
            }
        }

        /// <summary>
        /// Last full question list built by RemediationQuestionCollection.
        /// </summary>
        private Dictionary<string, string> _remediationQuestionCollection;
        /// <summary>
        /// Lists cached by the three Collection getters, so the ...Value properties can look up
        /// display text without building them again.
        /// </summary>
        private Dictionary<string, string> _remediationQuestionCollectionOne;

        private Dictionary<string, string> _remediationQuestionCollectionTwo;

        private Dictionary<string, string> _remediationQuestionCollectionThree;

        /// <summary>
        /// Mail password for the SMTP account. The setter copies it into SmtpData.MailPassword,
        /// while SetEmailPassword fills it with filler characters without touching SmtpData.
        /// </summary>
        private SecureString _emailPassword;
        /// <summary>
        /// Whether the host and port fields are shown. They are shown only when the login matches
        /// no preset provider.
        /// </summary>
        private bool _IsSmtpGroupVisible;

        /// <summary>
        /// Name sent in alert mails; the getter turns null into an empty string.
        /// </summary>
        public string ComputerName
        {
            get{return _computerName ?? string.Empty;}
            set
            {
                // Marks the e-mail page changed even when the value is unchanged.
                EmailSettingHasChanged = true;
                _computerName = value;
                NotifyAllEmailSettingsValidatedFields();
            }
        }

        /// <summary>
        /// The setter swaps the whole settings record, so it raises notices for every property that
        /// reads from _smtpData.
        /// </summary>
        public SmtpData SmtpData
        {
            get { return _smtpData; }
            set
            {
                _smtpData = value;
                // Must run after the assignment, because it reads the new record's login.
                SetSmptGroupVisible();
                NotifyPropertyChanged("HostName");
                NotifyPropertyChanged("Login");
                NotifyPropertyChanged("Port");
                NotifyPropertyChanged("EnableSsl");
                NotifyPropertyChanged("ServerAuthentication");
                NotifyPropertyChanged("EmailPassword");
            }
        }

        /// <summary>
        /// The getter returns an empty SecureString when nothing is set. The setter writes the
        /// value into both this model and the SmtpData record that SaveEmail sends.
        /// </summary>
        public SecureString EmailPassword
        {
            get { return _emailPassword ?? new SecureString(); }
            set
            {
                EmailSettingHasChanged = true;
                _emailPassword = value;
                // Keeps the record in step, so SetSmtpSettings sees the typed mail password.
                _smtpData.MailPassword = value;
                NotifyAllEmailSettingsValidatedFields();
            }
        }

        /// <summary>
        /// SMTP host, kept in the SmtpData record with surrounding white space trimmed.
        /// </summary>
        public string HostName
        {
            get { return _smtpData.Hostname; }
            set
            {
                // Set before the equality check, so even an unchanged value marks the page
                // changed.
                EmailSettingHasChanged = true;
                if (value == _smtpData.Hostname) return;
                // Null is kept as null; other values are trimmed before they are stored.
                _smtpData.Hostname = (value != null) ? value.TrimStringWhiteSpace() : value;
                NotifyAllEmailSettingsValidatedFields();
            }
        }

        /// <summary>
        /// Raises its own notice because the view shows or hides the host and port fields with it.
        /// </summary>
        public bool IsSmtpGroupVisible
        {
            get { return _IsSmtpGroupVisible; }
            set
            {
                _IsSmtpGroupVisible = value;
                NotifyPropertyChanged("IsSmtpGroupVisible");
            }
        }

        /// <summary>
        /// Shows the manual SMTP fields only when a login is typed and no preset provider matches
        /// it. Example: an address whose domain is not in the provider list shows host and port.
        /// </summary>
        public void SetSmptGroupVisible()
        {
            // A login of only spaces counts as empty, so the group stays hidden.
            IsSmtpGroupVisible = GetProviderSupported == null && !_smtpData.Login.IsTrimmedStringNullOrEmpty();
        }

        /// <summary>
        /// A new login resets the mail password and applies a matching provider preset when the
        /// provider list loaded. If no provider matches, it clears host, port, SSL and
        /// authentication; a null login also hides the manual fields.
        /// </summary>
        public string Login
        {
            get { return _smtpData.Login; }
            set
            {
                EmailSettingHasChanged = true;
                // Trimmed before storing, so a provider suffix match is not broken by spaces.
                _smtpData.Login = (value != null) ? value.TrimStringWhiteSpace() : value;
                // Goes through the EmailPassword setter, so the filler placeholder is replaced and
                // the user has to type the mail password again.
                EmailPassword = new SecureString();
                if (_smtpData.Login != null)
                {
                    // If the provider list did not load, the host and port fields keep their
                    // current values.
                    if (_mailProvidersData != null && _mailProvidersData.FileLoadStatus != ConfigurationFileLoadStatus.Failed)
                    {
                        { SmtpData smtpData = GetProviderSupported ; if (smtpData != null)
                        {
                            // Preset values go through the normal setters, which validate and mark
                            // the page changed.
                            Port = smtpData.Port.ToString();
                            HostName = smtpData.Hostname;
                            EnableSsl = smtpData.EnableSsl;
                            ServerAuthentication = smtpData.ServerAuthentication;
                            IsSmtpGroupVisible = false;
                        }
                        else
                        {
                            // Clears the port, host, SSL and authentication, but
                            // IsSmtpGroupVisible is not changed here.
                            ClearSMTPSettings();
                        } }
                    }
                }
                else
                {
                    // A null login hides the manual fields and clears them.
                    IsSmtpGroupVisible=false;
                    ClearSMTPSettings();                
                }
                NotifyAllEmailSettingsValidatedFields();
            }
        }

        private SmtpData GetProviderSupported
        {
            get
            {
                if (_smtpData.Login != null)
                {
                    SmtpData userProvider = null;
                    try
                    {
                        // Find returns the first match in list order, so with overlapping suffixes
                        // the earlier entry wins.
                        userProvider = _mailProvidersData.Providers.Find(data => _smtpData.Login.EndsWith(data.Login, StringComparison.OrdinalIgnoreCase));
                    }
                    catch
                    {
                        // Any exception during the lookup, for example when the provider data is
                        // missing, counts as "no provider".
                        return null;
                    }

                    return (!(userProvider == null)) ? userProvider : null;
                }
                return null;
            }
        }

        /// <summary>
        /// Resets the manual SMTP fields through their setters, so validation reruns and the page
        /// is marked changed.
        /// </summary>
        private void ClearSMTPSettings()
        {
            Port = string.Empty;
            HostName = string.Empty;
            EnableSsl = false;
            ServerAuthentication = MailServerAuthentication.Unknown;
        }


        /// <summary>
        /// Port exactly as typed. SmtpData keeps the parsed number separately.
        /// </summary>
        private string _port;


        /// <summary>
        /// Keeps the typed text for display and validation, and stores its numeric value in
        /// SmtpData.
        /// </summary>
        public string Port
        {
            get { return _port; }
            set
            {
                EmailSettingHasChanged = true;
                Int32 Port;
                // If parsing fails the number is 0. Example: "abc" stores 0 in SmtpData.Port while
                // Port still returns "abc"; the Port rule reports it as invalid when the group is
                // visible.
                Int32.TryParse(value, out Port);
                _smtpData.Port = Port;
                // The typed text is kept even when it is not a number, so the field does not
                // change under the user.
                _port = value;
                NotifyAllEmailSettingsValidatedFields();
            }
        }

        /// <summary>
        /// SSL flag stored straight in the SmtpData record.
        /// </summary>
        public bool EnableSsl
        {
            get { return _smtpData.EnableSsl; }
            set
            {
                EmailSettingHasChanged = true;
                _smtpData.EnableSsl = value;
                NotifyPropertyChanged("EnableSsl");
            }
        }

        /// <summary>
        /// Unlike the other e-mail setters, this one does not mark the page changed or re-validate.
        /// </summary>
        public MailServerAuthentication ServerAuthentication
        {
            get { return _smtpData.ServerAuthentication; }
            set
            {
                // Returns early on an unchanged value to avoid an extra notice.
                if (value == _smtpData.ServerAuthentication) return;
                _smtpData.ServerAuthentication = value;
                NotifyPropertyChanged("ServerAuthentication");
            }
        }

        /// <summary>
        /// Clears the e-mail fields without showing "required" errors. Validation is switched off
        /// first because blanking the fields would otherwise put errors on all of them. Setting
        /// Login to null also clears the SMTP fields through the Login setter. It is enabled only
        /// while something is entered.
        /// </summary>
        public ICommand ClearTestMail
        {
            get
            {
                // A new command object is built on every read of the property.
                return new RelayCommand<Window>
                    (
                        param => {base.NeedToValidateFields = false;Port = null;Login = null;HostName = null;EnableSsl = false;},
                     param => !IsAllEmailSettingEmpty
                    );
            }
        }

        /// <summary>
        /// Validates the e-mail tab and, if valid, has the service send a test message. The work
        /// runs inside a progress dialog owned by the main window, and afterwards the window passed
        /// as the parameter is closed. Errors are logged, not shown. It is enabled when something
        /// is entered and either validation is off or all e-mail rules pass.
        /// </summary>
        public ICommand SendTestMail
        {
            get
            {
                return new RelayCommand<Window>
                    (
                        param =>
                            {
                                // Runs inside the progress dialog, so validation and the send
                                // happen while the dialog shows progress.
                                Action<Window> action = (wnd =>
                                {
                                    // Validation runs again here because fields may have changed
                                    // since CanExecute was evaluated.
                                    InvalidateFields();
                                    NotifyAllEmailSettingsValidatedFields();

                                    // If validation fails, nothing is sent and no message is shown
                                    // here; the refreshed field errors are the feedback.
                                    if (IsAllValid)
                                    {
                                        ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
                                        // Subject and body come from localized templates. The
                                        // product name goes into the subject, and the product and
                                        // computer name go into the body.
                                        string subject = String.Format(LocalizedMessages.GetMessage(MessagesId.TestEmailSubject), ProductName);
                                        string body = String.Format(LocalizedMessages.GetMessage(MessagesId.TestEmailBody),
                                            ProductName, ComputerName);
                                        serviceManager.SendTestMail(SmtpData, subject, body);
                                    }

                                });


                                // Any exception from the dialog or the send is only logged, so the
                                // settings window stays open.
                                try
                                {
                                    // ShowDialog blocks until the action above has finished.
                                    ProgressBarDialogView pbdv = new ProgressBarDialogView(action,param){DataContext = new ProgressBarDialogViewModel(),Owner = Application.Current.MainWindow};
                                    pbdv.ShowDialog();
                                    pbdv.Close();
                                    // Only when a window was passed is it closed; without one the
                                    // user stays on the tab.
                                    if (param != null)
                                    {
                                        param.Close();
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Logged with an unlocalized message for support logs.
                                    EvleviaLogger.Instance.Error(e, LocalizedMessages.GetUnlocalizedMessage(MessagesId.CheckSmtpPluginCrash));
                                }
                                
                            },
                        param => !IsAllEmailSettingEmpty && (!NeedToValidateFields || IsAllValid)
                    );
            }
        }

        /// <summary>
        /// Only these two choices appear in the authentication list, in this order.
        /// </summary>
        public IEnumerable<MailServerAuthentication> ServerAuthenticationCollection
        {
            get
            {
                yield return MailServerAuthentication.Plain;
                yield return MailServerAuthentication.Unknown;
            }
        }

        /// <summary>
        /// Validates the e-mail tab and, if valid, writes it to the service with the stored service
        /// password. It returns false on invalid input or any exception (after logging). If
        /// LoginService cannot supply the password, nothing is written but true is still returned.
        /// </summary>
        private bool SaveEmail()
        {
            // Runs validation on the current values before they are saved.
            InvalidateFields();
            NotifyAllEmailSettingsValidatedFields();

            // When field validation is off, the page counts as valid.
            if (IsEmailPageValid == false)
            {
                NeedToValidateFields = false;
                return false;
            }

            // Exceptions from login or the service are logged and turned into false, so
            // SaveCommand keeps the window open.
            try
            {
                LoginService loginService = new LoginService();
                SecureString servicePassword;
                // The service password authorises writing the SMTP settings.
                if (loginService.GetPassword(out servicePassword))
                    SetSmtpSettings(servicePassword, SmtpData, ComputerName);
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the stored SMTP settings and computer name and writes the new ones only after
        /// comparing them with what is stored.
        /// </summary>
        private void SetSmtpSettings(SecureString servicePassword, SmtpData smtpData, string computerName)
        {
            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            string oldComputerName;
            // The stored record is fetched on every call so the comparison uses current service
            // data.
            SmtpData oldSmtpData = serviceManager.GetSmtpConfiguration(out oldComputerName);

            // Nothing is written when there is no data, or when neither the new nor the stored
            // settings have a login. Identical login, SSL, host, port, authentication and computer
            // name with no new mail password typed, or the stored one typed again, also count as
            // unchanged. Note that a null host or computer name in the new data counts as a match.
            if (smtpData == null ||
                (string.IsNullOrEmpty(smtpData.Login)
                && string.IsNullOrEmpty(oldSmtpData.Login))
                || (oldComputerName != null && oldSmtpData.Login != null && smtpData.Login != null &&
                    smtpData.Login.Equals(oldSmtpData.Login) &&
                     smtpData.EnableSsl.Equals(oldSmtpData.EnableSsl) &&
                    (smtpData.Hostname == null || smtpData.Hostname.Equals(oldSmtpData.Hostname)) &&
                     smtpData.Port.Equals(oldSmtpData.Port) &&
                     oldSmtpData.ServerAuthentication == smtpData.ServerAuthentication &&
                    (computerName == null || computerName.Equals(oldComputerName)) &&
                    (smtpData.MailPassword == null || smtpData.MailPassword.Length == 0 ||
                    (oldSmtpData != null && oldSmtpData.MailPassword != null && SecurityUtilsUnsafe.SecureStringEqual((SecureString)smtpData.MailPassword, (SecureString)oldSmtpData.MailPassword)))))
            {
                return;
            }
            // Writes the whole record and the computer name in one call.
            serviceManager.SetSmtpConfiguration(servicePassword, smtpData, computerName);
        }

        /// <summary>
        /// Builds the start-menu shortcut details passed to the first-setup helper: target
        /// executable, icon, folder name and file name. The target is this assembly, or, when the
        /// platform has the Nva feature, a dashboard executable in a Dashboard folder next to this
        /// assembly's folder.
        /// </summary>
        public static LinkFileInfo GetEvleviaStartMenuLink()
        {
            LinkFileInfo linkFileInfo;

            // With the Nva feature, the shortcut points at the dashboard instead of this process.
            if (PlatformFeatureManager.Instance.HasFeature(PlatformFeature.Nva))
            {
                // The path keeps its ".." part. Example: an assembly in C:\App\UI gives
                // C:\App\UI\..\Dashboard\ followed by the executable name.
                linkFileInfo = new LinkFileInfo
                {
                    appExeFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + 
                                    Path.DirectorySeparatorChar + ".." +
                                    Path.DirectorySeparatorChar + "Dashboard" +
                                    Path.DirectorySeparatorChar + "EVLEVIADashboard.exe",
                    appDesktopIconFileName = GlobalApplicationInfo.DesktopIconOriginalString
                };
            }
            else
            {
                // Without the feature, the shortcut targets the assembly that is running.
                linkFileInfo = new LinkFileInfo
                {
                    appExeFileName = Assembly.GetExecutingAssembly().Location,
                    appDesktopIconFileName = GlobalApplicationInfo.DesktopIconOriginalString
                };
            }


            // Product name as configured, compared below with the localized default name.
            string appProdName = GlobalApplicationInfo.ProductName;
            string appProdNameLoc = LocalizedMessages.GetMessage(MessagesId.ProductName);
            string publicStartDir = WindowsUtils.GetPublicStartDirectory();
            //if the product name differs from the localized default product name
            if (appProdName.ToLowerReplaceCopyrights() != appProdNameLoc.ToLowerReplaceCopyrights())
            {
                // A product name that differs from the default gets its own folder. The registered
                // mark is replaced by "(R)", and the file name adds a resource suffix in which
                // "(R)" is turned back into the mark.
                linkFileInfo.appStartMenuDirName = appProdName.Replace("®", "(R)");
                linkFileInfo.appStartMenuFileName = appProdName.Replace("®", "(R)") + Properties.Resources.SetupCompleteViewModel_Powered_by_Intel_Small_Business.Replace("(R)","®")+".lnk";
            }
            else
            {
                // The default name goes into a fixed vendor folder, and the file is named after
                // the product alone.
                linkFileInfo.appStartMenuDirName = @"Intel\" + appProdNameLoc.Replace("®", "(R)");
                linkFileInfo.appStartMenuFileName = appProdName.Replace("®", "(R)") + ".lnk";
            }

            return linkFileInfo;
        }

        /// <summary>
        /// A question change alone does not count here; only when all three answers are non-mask
        /// does this report a change.
        /// </summary>
        private bool HaveRemediationChange()
        {
            return NonDefaultRemediationAnswers();
        }
        private bool HavePasswordChange()
        {
            return HaveNewPassword;
        }

        /// <summary>
        /// True when the manager checkbox differs from the value recorded by CheckIsManager.
        /// </summary>
        private bool HaveManagerchanged()
        {
            return IsManager != WasManager;
        }
        /// <summary>
        /// Any of: all answers newly entered, a new password, or a manager toggle.
        /// </summary>
        private bool HaveSecurityChange()
        {
            return HaveRemediationChange() || HavePasswordChange() || HaveManagerchanged();
        }


        /// <summary>
        /// Backing field of IsManager; public, so it can be written without running the identifier
        /// check in the setter.
        /// </summary>
        public bool _isManager;
        /// <summary>
        /// Baseline from CheckIsManager, read through WasManager.
        /// </summary>
        private bool _wasManager;

        /// <summary>
        /// Saves the password tab and returns true on success. On a configured service it checks
        /// the current password first, then either changes the password and security questions or
        /// only the questions. On first setup it creates the password through SetPassword, logs in
        /// with it and asks about unsigned add-ons. A lock reported by the service logs the user
        /// out and shows a message.
        /// </summary>
        public bool SavePassword(Window window)
        {
            // Read once, so the later branch follows the state from before the save.
            bool serviceConfigured = LoginService.CheckServiceConfigured();

            // Any typed password also counts as a change, so an entry that matches the stored one
            // is still checked.
            bool isSecurityConfigChange = HaveSecurityChange();
            // This makes the current-password check below run whenever any password is in force.
            isSecurityConfigChange = isSecurityConfigChange || FuturePassword.Length > 0;

            // Only a configured service has a current password to test; the result feeds
            // _currentPasswordTestedAndInvalid and PasswordLock.
            if (serviceConfigured && isSecurityConfigChange)
            {
                TestCurrentPassword();
            }

            // Fields are validated after the password test, so the CurrentPassword rule sees the
            // test result.
            InvalidateFields();
            NotifyAllPasswordSettingsValidatedFields();

            // A lock reported by the test also shows up here as an invalid current password.
            if (IsPassowrdPageValid == false)
            {
                // On lock or last try, the session is ended before the message appears.
                if (PasswordLock != Status.EVLEVIA_OK)
                {
                    var loginService = new LoginService();
                    loginService.LogOut();
                    ShowPasswordLockMessage();
                }
                NeedToValidateFields = false;
                return false;
            }

            // A weak answer set needs user confirmation; declining returns false and nothing is
            // saved.
            if (CheckRemdStrength == false && ShowRemediationStrengthMessage() == false)

                return false;

            // Everything below runs with validation passed, and exceptions are mapped to messages
            // in the catch block.
            try
            {
                // Reset so a failure below leaves PasswordSet false and no stale lock status.
                PasswordSet = false;
                PasswordLock = Status.EVLEVIA_OK;

                LoginService loginService = new LoginService();

                // A configured service goes through the change path; otherwise the first-setup
                // path further below runs.
                if (serviceConfigured)  // Update password
                {
                    SecureString servicePassword;
                    // Proceeds when the stored password was read and either it is empty or the
                    // user typed something. With a stored password and all boxes empty, nothing is
                    // saved and true is returned.
                    if (loginService.GetPassword(out servicePassword) && (servicePassword.Length == 0 || IsAllInputPasswordsEmpty == false))
                    {
                        // Changes the password when the manager flag moved or the resulting
                        // password differs from the stored one. Example: turning manager on with
                        // no new password sends the same password with isManager true.
                        if (IsManager != WasManager || (SecurityUtilsUnsafe.SecureStringEqual(FuturePassword, servicePassword) == false))
                        {
                            // ChangePassword returns false only when the user declines the
                            // empty-password warning; the remaining settings are then skipped.
                            if (ChangePassword(FuturePassword, CurrentPassword, IsManager, ComputerName) == false)
                                return false; //do not update any setting

                            // Logs out and back in with the new password, so later service calls
                            // use it.
                            loginService.LogOut();
                            loginService.SimpleLogIn(FuturePassword, FuturePassword.Length == 0);
                            PasswordSet = true;
                            // The remediation update must be authorised with the new password,
                            // because the old one is no longer valid.
                            servicePassword = FuturePassword;
                            ResetRemediationInfo(servicePassword, RemediationQuestion, RemediationAnswer);
                        }
                        else
                        {
                            //Change just remediation question or answer
                            ResetRemediationInfo(CurrentPassword, RemediationQuestion, RemediationAnswer);

                        }
                    }
                    //otherwise, user cancelled operation, do nothing.
                }
                else // First time creation of password
                {
                    // Shortcut details are computed before the helper runs, because the helper
                    // receives them as environment values.
                    LinkFileInfo linkFileInfo = GetEvleviaStartMenuLink();
                    // Kept to log in and to authorise the unsigned add-on decision after setup.
                    var oldPass = FuturePassword;
                    if (SetPassword(FuturePassword, RemediationQuestion, RemediationAnswer, IsManager, ComputerName, linkFileInfo, window) == false)
                    {
                        NeedToValidateFields = false;
                        return false;
                    }
                    loginService.LogOut();
                    // The second argument is true when the new password is empty.
                    loginService.SimpleLogIn(oldPass, FuturePassword.Length == 0);
                    PasswordSet = true;

                    // Runs only on first setup, after the new password works; errors inside it are
                    // logged and do not fail the save.
                    AskUserForUnsingedApplication(oldPass);

                }

            }
            catch (Exception e)
            {
                // Lock statuses raised during the save are handled like those from the test: log
                // out, show the lock message, return false.
                if (e is CommunicationLayerException)
                {
                    var status = ((CommunicationLayerException)e).Status;
                    if (status == Status.EVLEVIA_E_PASSWORD_LOCKED || status == Status.EVLEVIA_E_PASSWORD_LAST_TRY)
                    {
                        LoginService loginService = new LoginService();
                        loginService.LogOut();
                        ShowPasswordLockMessage();
                        return false;
                    }
                }

                // Any other failure is logged for support and reported with a generic save error.
                EvleviaLogger.Instance.Error(e, SupportInfo.ConfigurationError);
                MessageBoxView.Error(Properties.Resources.ApplicationSettingsViewModel_ErrorSavingPassword);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the distinct names of installed UI add-ons that are not signed. If there are any,
        /// it asks the user whether to accept them and sends the answer to the service with the
        /// given password. ConfigurationEnded is raised only if the user accepted. All errors are
        /// logged and none escape.
        /// </summary>
        private void AskUserForUnsingedApplication(SecureString pass)
        {
            try
            {
                ServiceManager.Common.ServiceManager sdk = new ServiceManager.Common.ServiceManager();
                // Entries that are null, signed or nameless are skipped, and duplicate names
                // appear once.
                List<string> apps = sdk.GetAllUiApplications().Where(app => (app != null) && (app.IsSigned == false) && (app.ApplicationName != null)).Select(app => app.ApplicationName).Distinct().ToList();

                // With no unsigned add-ons there is nothing to ask, and ConfigurationEnded is not
                // raised.
                if (apps.Count == 0)
                    return;

                // A single character decoded from code page 1252, used as the list marker.
                string bullet = Encoding.GetEncoding(1252).GetString(new byte[] { 149 });

                // The list is framed by blank lines. Each name is indented by two spaces and
                // preceded by the marker.
                StringBuilder applicationString = new StringBuilder();
                applicationString.AppendLine();
                apps.ForEach(app => applicationString.AppendLine("  "+ bullet + " " + app));
                applicationString.AppendLine();

                string str = string.Format(Properties.Resources.AskUserForUnsingedApplication, ProductName, applicationString.ToString());
                // Starts as accepted and becomes false if the dialog reports no or closes without
                // an answer.
                bool result = true;
                MessageBoxView.Ask(str, msgResult => { if ((msgResult == null) || (msgResult.Value == false)) { result = false; } }, false);
                try
                {
                    // The decision is sent even when it is a refusal. A failure here is logged and
                    // does not stop the event below.
                    sdk.AcceptUnsignedapplications(result, pass);
                }
                catch (Exception e)
                {
                    EvleviaLogger.Instance.Error(e);
                }

                // The event is raised only after acceptance and only if a handler is attached.
                if (result && _configurationEnded != null)
                {
                    _configurationEnded();
                }
            }
            catch (Exception e)
            {
                EvleviaLogger.Instance.Error(e);
            }
        }

        /// <summary>
        /// Static, so one handler list is shared by all instances of this model.
        /// </summary>
        private static Action _configurationEnded;
        /// <summary>
        /// The add accessor removes the handler before adding it, so subscribing the same handler
        /// twice still calls it once.
        /// </summary>
        public static event Action ConfigurationEnded
        {
            add
            {
                // Removing a handler that is not attached does nothing, so the first subscription
                // is unaffected.
                _configurationEnded -= value;
                _configurationEnded += value;
            }
            remove
            {
                _configurationEnded -= value;
            }
        }

        /// <summary>
        /// Shows the localized lock message and logs an unlocalized copy for support.
        /// EVLEVIA_E_PASSWORD_LOCKED picks PasswordExpired; any other status, in practice last try,
        /// picks PasswordLastTry.
        /// </summary>
        private void ShowPasswordLockMessage()
        {
            // Because of this fallback, the message for any status other than locked is the
            // last-try text.
            MessagesId messageId = PasswordLock == Status.EVLEVIA_E_PASSWORD_LOCKED
                                       ? MessagesId.PasswordExpired
                                       : MessagesId.PasswordLastTry;

            MessageBoxView.Error(String.Format(LocalizedMessages.GetMessage(messageId), GlobalApplicationInfo.ProductName));

            // Uses the non-localized product name so support logs read the same in every language.
            EvleviaLogger.Instance.SupportInfo(String.Format(LocalizedMessages.GetUnlocalizedMessage(messageId),
                                      GlobalApplicationInfo.NonLocalizedProductName));
        }
        /// <summary>
        /// Warns that the security answers are weak and asks whether to continue; returns true only
        /// if the confirmation callback reported yes before WarnConfirm returned.
        /// </summary>
        private bool ShowRemediationStrengthMessage()
        {
            MessagesId messageId = MessagesId.RemediationAnswerPasswordSameWarning;
            EvleviaLogger.Instance.SupportInfo(String.Format(LocalizedMessages.GetUnlocalizedMessage(messageId),
                          GlobalApplicationInfo.NonLocalizedProductName));
            // Stays false unless the callback sets it, so no answer counts as declining.
            bool retVal = false;
            Action<bool?> clb = result =>
            {
                if (result == true)
                    retVal = true;
            };
            // The localized text is shown to the user; the unlocalized text above goes to the log.
            MessageBoxView.WarnConfirm(LocalizedMessages.GetMessage(messageId), clb, true);
            return retVal;
        }

        /// <summary>
        /// Set after a password is saved successfully, and reset at the start of each save attempt.
        /// </summary>
        public bool PasswordSet { get; set; }

        /// <summary>
        /// Returns true for a non-empty password without asking. For a null or empty one it asks
        /// the user to confirm an unprotected setup and returns their choice.
        /// </summary>
        private static bool WarnOnEmptyPassword(SecureString password)
        {
            // Show warning if needed
            if (password == null || password.Length <= 0)
            {
                // Starts as true, and the callback replaces it with whether the answer was exactly
                // true.
                bool result = true;
                MessageBoxView.WarnConfirm(String.Format(Properties.Resources.PasswordProtectionViewModel_WarningEmptyPassword, GlobalApplicationInfo.ProductName),
                                           msgResult => result = msgResult == true, false);
                return result;
            }
            return true;
        }
        
        /// <summary>
        /// Changes an existing password through the service after the empty-password warning. It
        /// returns false only when the user declines the warning; service errors propagate to
        /// SavePassword.
        /// </summary>
        private static bool ChangePassword(SecureString newPassword, SecureString oldPassword, bool isManager, string computerName)
        {
            if (WarnOnEmptyPassword(newPassword) == false)
                return false;
            
            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            // The old password authorises the change; the manager flag and computer name are
            // stored with it.
            serviceManager.ChangeServicePassword(oldPassword, newPassword,isManager, computerName);
            return true;
        }

        /// <summary>
        /// Creates the first password by launching a helper process inside a progress dialog and
        /// returns the helper's success. Password, questions, answers, manager flag, computer name
        /// and shortcut details go to the helper as environment values. Errors become a shown
        /// message and false; a cancellation by the user returns false silently.
        /// </summary>
        private static bool SetPassword(SecureString newPassword, string remediationQuestion,
                                        string remediationAnswer, bool IsManager, string computerName, LinkFileInfo linkFileInfo, Window parent)
        {

            // Show warning if needed
            if (WarnOnEmptyPassword(newPassword) == false)
                return false;

            // The helper's result, parsed from its output; it stays false when anything fails.
            bool res=false;
            // Set by the catch blocks; when it is non-null after the dialog, the message is shown
            // and false returned.
            string errorMessage=null;


            // Runs while the progress dialog is open; the variables above carry the outcome back.
            Action<Window> action = (wnd =>
                {
                    try
                    {
                        // Fails early with the incompatible-mode status before anything is
                        // launched.
                        ValidateIntegrationMode();

                        // Keys are the enum member names; the password is converted to plain text
                        // because environment values are strings.
                        StringDictionary env = new StringDictionary
                                                   {
                                                       {ProcessUtils.LaunchedProcEnvVariable.EVLEVIA_CHALLENGE_RESPONSE.ToString(), remediationAnswer},
                                                       {ProcessUtils.LaunchedProcEnvVariable.EVLEVIA_CHALLENGE_QUESTION.ToString(), remediationQuestion},
                                                       {ProcessUtils.LaunchedProcEnvVariable.EVLEVIA_HSEC2_PASSWORD.ToString(), SecurityUtils.ConvertToString(newPassword)},
                                                       {ProcessUtils.LaunchedProcEnvVariable.IsManager.ToString(), IsManager.ToString()},
                                                       {ProcessUtils.LaunchedProcEnvVariable.ComputerName.ToString(), computerName},
                                                       {ProcessUtils.LaunchedProcEnvVariable.APPLICATION_EXE_NAME.ToString(), linkFileInfo.appExeFileName},
                                                       {ProcessUtils.LaunchedProcEnvVariable.APPLICATION_START_MENU_DIR_NAME.ToString(), linkFileInfo.appStartMenuDirName},
                                                       {ProcessUtils.LaunchedProcEnvVariable.APPLICATION_START_MENU_FILE_NAME.ToString(), linkFileInfo.appStartMenuFileName},
                                                       {ProcessUtils.LaunchedProcEnvVariable.APPLICATION_ICON_FILE_NAME.ToString(), linkFileInfo.appDesktopIconFileName},
                                                       { ProcessUtils.LaunchedProcEnvVariable.INTEGRATION_INCOMPATIBLE.ToString(), Properties.Resources.ApplicationSettingsViewModel_IntegrationIncompatible },
                                                       { ProcessUtils.LaunchedProcEnvVariable.INTEGRATION_INCOMPATIBLE_PRODUCT.ToString(), GlobalApplicationInfo.ProductName }
                                                   };
                        
                        // The helper is started with PASSWORD_SETTING and returns a text result.
                        string retVal = Launcher.LaunchUIHelper(ProcessUtils.LaunchedProcEnvVariable.PASSWORD_SETTING,env);
                        // Output that is not "True" or "False" counts as failure.
                        if (!Boolean.TryParse(retVal, out res) )
                            res = false;
                    }
                    catch (ProvisioningModeException pme)
                    {
                        // Provisioning mode blocks setup; the user sees the operation-not-allowed
                        // message.
                        EvleviaLogger.Instance.Error(pme, SupportInfo.ProvisioningModeError);
                        errorMessage = LocalizedMessages.GetMessage(MessagesId.OperationNotAllowedInProvMode);
                    }
                    catch (CommunicationLayerException cle)
                    {
                        // Incompatible integration mode gets its own message. A user cancellation
                        // sets no message, so the method returns false without an error dialog.
                        // Every other status shows the provisioning-mode message.
                        if (cle.Status == Status.EVLEVIA_E_INTEGRATION_MODE_INCOMPATIBLE)
                            errorMessage = LocalizedMessages.GetMessage(MessagesId.ProvisioningServicePasswordNotFound);
                        else if(cle.Status != Status.EVLEVIA_OPERATION_CANCELLED_BY_USER)
                            errorMessage = LocalizedMessages.GetMessage(MessagesId.OperationNotAllowedInProvMode);

                        EvleviaLogger.Instance.Error(cle, SupportInfo.ConfigurationError);
                    }
                    catch (Exception e)
                    {
                        EvleviaLogger.Instance.Error(e, SupportInfo.ConfigurationError);
                        errorMessage = Properties.Resources.ApplicationSettingsViewModel_ErrorSavingPassword;
                    }
                });
            // ShowDialog blocks until the action has finished; here the passed window owns the
            // dialog, not the main window.
            ProgressBarDialogView pbdv = new ProgressBarDialogView(action,parent){DataContext = new ProgressBarDialogViewModel(),Owner = parent};
            pbdv.ShowDialog();
            // An error message takes priority over the helper result.
            if(errorMessage!=null)
            {
                MessageBoxView.Error(errorMessage);
                return false;
            }
            // True only if the helper reported success.
            return res;
        }

        /// <summary>
        /// Throws EVLEVIA_E_INTEGRATION_MODE_INCOMPATIBLE when the service reports the PaOnly
        /// integration mode; every other mode passes.
        /// </summary>
        private static void ValidateIntegrationMode()
        {
            var sm=new ServiceManager.Common.ServiceManager();
            IntegrationMode mode = sm.GetIntegrationMode();
            switch (mode)
            {
                // SetPassword catches this status and shows its specific message.
                case IntegrationMode.PaOnly:
                {
                        throw new CommunicationLayerException(Status.EVLEVIA_E_INTEGRATION_MODE_INCOMPATIBLE);
                }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends the security questions and answers to the service when all three answers were
        /// re-entered; a new question needs its answers. With no password and neither question nor
        /// answer set, nothing is sent.
        /// </summary>
        private void ResetRemediationInfo(SecureString password, string remediationQuestion, string remediationAnswer)
        {
            // The early return needs all three to be empty: password, answer and question.
            if (password == null || password.Length == 0)
            {
                if (String.IsNullOrEmpty(remediationAnswer) && String.IsNullOrEmpty(remediationQuestion))
                {

                    return;
                }
            }

            ServiceManager.Common.ServiceManager serviceManager = new ServiceManager.Common.ServiceManager();
            // Example: any answer still masked skips the call, also for a new question, so the
            // masked text is never saved as an answer.
            if (NonDefaultRemediationAnswers())
            {
                // The packed answer string is converted to a SecureString for the call, and the
                // password authorises it.
                serviceManager.ResetRemediationInfo(remediationAnswer.ConvertToSecureString(), remediationQuestion, password);
            }
        }

        /// <summary>
        /// True only when none of the three answers is still the mask; partially edited answers
        /// give false.
        /// </summary>
        private bool NonDefaultRemediationAnswers()
        {
            var defAnser = DefaultRemediationAnswer;

            return
                RemediationAnswerOne != defAnser &&
                RemediationAnswerTwo != defAnser &&
                RemediationAnswerThree != defAnser;
        }

        /// <summary>
        /// Saves the active tab. Tab 0 also enables the e-mail tab. On success the passed window is
        /// closed; without a window, validation is switched off and the tab's changed flag cleared,
        /// and the password tab also reloads and updates the shield. Exceptions from this follow-up
        /// are logged.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand<Window>
                    (
                        // Execute
                        param =>
                            {
                                bool res = false;
                                // Exactly one of the two branches runs, because the index is
                                // either 0 or 1.
                                if (SelectedTabIndex == (int)SelectedTab.General)
                                {
                                    res = SavePassword(param);
                                    // Assigned whatever the result, but the getter queries the
                                    // service again on each read.
                                    IsEmailSettingTabEnable = true;
                                }
                                // Checked separately, so an index other than 0 or 1 saves nothing
                                // and res stays false.
                                if (SelectedTabIndex == (int)SelectedTab.Email)
                                {
                                    res = SaveEmail();
                                }
                                try
                                {
                                    // On failure nothing is closed or reset, so the entries and
                                    // errors stay visible.
                                    if(res)
                                    {
                                        // When the command is bound with a window, closing it is
                                        // the only follow-up.
                                        if (param != null)
                                        {
                                            param.Close();
                                        }
                                        else
                                        {
                                            // Validation is switched off so the reloaded page does
                                            // not show errors right away.
                                            NeedToValidateFields = false;
                                            if (SelectedTabIndex == (int)SelectedTab.General)
                                            {
                                                PasswordSettingHasChanged = false;
                                                NotifyPropertyChanged("ServcieConfigured");
                                                // Reloads the tab from the service, so the
                                                // now-stored question shows and the password boxes
                                                // are empty.
                                                resetPasswordSettingPage();
                                                ShieldSource.UpdateShieldSource();
                                            }
                                            if (SelectedTabIndex == (int)SelectedTab.Email)
                                            {
                                                EmailSettingHasChanged = false;
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    EvleviaLogger.Instance.Error(e, SupportInfo.ConfigurationError);
                                }
                             });
            }
        }

        /// <summary>
        /// All tabs use the same fixed border colour.
        /// </summary>
        public string ImportExportSettingsTabBorderBrush
        {
            get { return DefaultTabBorderBrush; }
        }

        /// <summary>
        /// Plain flag with no change notice.
        /// </summary>
        public bool UpdateDisabled { get; set; }

        /// <summary>
        /// Raises a notice for each password rule key. The view then queries the indexer again and
        /// updates the errors shown.
        /// </summary>
        private void NotifyAllPasswordSettingsValidatedFields()
        {
            foreach (var prop in PasswordSettingsValidationRules)
                NotifyPropertyChanged(prop.Key);
        }

        /// <summary>
        /// ARGB colour string shared by the tab border properties.
        /// </summary>
        private const string DefaultTabBorderBrush = "#FF8C8E94";

        public string PasswordSettingTabBorderBrush
        {
            get { return DefaultTabBorderBrush; }
        }

        /// <summary>
        /// True when no password rule reports an error. Once one fails, &amp;&amp; stops calling
        /// the remaining Error delegates.
        /// </summary>
        public bool IsPasswordSettingsValid
        {
            get
            {
                // An empty rule table would give true, but this table always has nine entries.
                return PasswordSettingsValidationRules.Aggregate(true, (accumulator, pair) => accumulator && (pair.Value.Error() == null));
            }
        }

        /// <summary>
        /// When validation is switched off, the page counts as valid regardless of the rules.
        /// </summary>
        private bool IsPassowrdPageValid
        {
            get { return (NeedToValidateFields == false || IsPasswordSettingsValid); }
        }

        /// <summary>
        /// One validation rule: HasValue tells whether the field has input, and Error returns a
        /// message or null when valid.
        /// </summary>
        protected struct FieldValidationRule
        {
            /// <summary>
            /// Used by the all-empty checks rather than by the error display.
            /// </summary>
            public Func<bool> HasValue { get; set; }
            /// <summary>
            /// A null result means the field passes.
            /// </summary>
            public Func<string> Error { get; set; }
        }
        /// <summary>
        /// Built once and cached. The lambdas read the model's current state on each call, so the
        /// table never needs rebuilding. Question and answer fields are required only while
        /// EnableRemediationInfo is true; otherwise their rules return null.
        /// </summary>
        protected Dictionary<string, FieldValidationRule> PasswordSettingsValidationRules
        {
            get
            {
                // Keys must match property names, because the indexer receives the bound property
                // name and NotifyAllPasswordSettingsValidatedFields raises notices by key.
                return _passwordSettingsValidationRules ?? (_passwordSettingsValidationRules =
                                        new Dictionary<string, FieldValidationRule>
                                        {
                                            {"CurrentPassword", (new FieldValidationRule
                                            {
                                                Error = () =>{
                                                                        // A failed or locked password test takes priority
                                                                        // over the strength check.
                                                                        if (_currentPasswordTestedAndInvalid)
                                                                            return Properties.Resources.PasswordProtectionView_InvalidPassword;
                                                                        // Applies only when manager mode is being turned on
                                                                        // for an existing password without choosing a new
                                                                        // one. Then the current password must be at least
                                                                        // Strong.
                                                                        if (IsManager && ServcieConfigured && !HaveNewPassword && IsManager != WasManager && CurrentPasswordStrength < (int)PasswordStrengths.Strong)
                                                                            return Properties.Resources.ManagerWeakPasswordMessage;
                                                                        return null;
                                                             },
                                                HasValue = () => CurrentPassword.Length > 0
                                            })},
                                            {"Password", (new FieldValidationRule
                                            {
                                                Error = () =>{
                                                                        // Counts SecureString characters; 32 is allowed and
                                                                        // 33 is rejected.
                                                                        if (Password.Length > 32)
                                                                            return Properties.Resources.PasswordProtectionView_PasswordIsTooLong;
                                                                        // Delegates the content check to PasswordProtection
                                                                        // and reports it as an invalid password.
                                                                        if (PasswordProtection.CheckSuspiciousPassword(Password))
                                                                            return Properties.Resources.PasswordProtectionView_InvalidPassword;
                                                                        // A new password for a manager must reach Strong;
                                                                        // non-managers have no strength floor here.
                                                                        if (IsManager && HaveNewPassword && PasswordStrength < (int)PasswordStrengths.Strong)
                                                                            return Properties.Resources.ManagerWeakPasswordMessage;

                                                                        return null;
                                                             },
                                                HasValue = () => Password.Length > 0
                                            })},
                                            {"PasswordConfirm", (new FieldValidationRule
                                            {
                                                Error = () =>{
                                                    // Compared in SecureString form; two empty boxes
                                                    // count as matching.
                                                    if (SecurityUtilsUnsafe.SecureStringEqual(Password , PasswordConfirm) == false)
                                                        return Properties.Resources.PasswordProtectionView_PasswordDoNotMatch;
                                                    return null;
                                                },
                                                HasValue = () => PasswordConfirm.Length > 0
                                            })},
                                            {"RemediationQuestionOne", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationQuestionOne) ? Properties.Resources.PasswordProtectionView_RemediationQuestionRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationQuestionOne)
                                            })},
                                            {"RemediationAnswerOne", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationAnswerOne) ? Properties.Resources.PasswordProtectionView_RemediationAnswerRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationAnswerOne)
                                            })},
                                            {"RemediationQuestionTwo", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationQuestionTwo) ? Properties.Resources.PasswordProtectionView_RemediationQuestionRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationQuestionTwo)
                                            })},
                                            {"RemediationAnswerTwo", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationAnswerTwo) ? Properties.Resources.PasswordProtectionView_RemediationAnswerRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationAnswerTwo)
                                            })},
                                            {"RemediationQuestionThree", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationQuestionThree) ? Properties.Resources.PasswordProtectionView_RemediationQuestionRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationQuestionThree)
                                            })},
                                            {"RemediationAnswerThree", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (EnableRemediationInfo == false) return null; return String.IsNullOrEmpty(RemediationAnswerThree) ? Properties.Resources.PasswordProtectionView_RemediationAnswerRequired : null;},
                                                HasValue = () => !String.IsNullOrEmpty(RemediationAnswerThree)
                                            })},
                                       });
            }
        }


        /// <summary>
        /// Cache for PasswordSettingsValidationRules.
        /// </summary>
        private Dictionary<string, FieldValidationRule> _passwordSettingsValidationRules;      

        /// <summary>
        /// Backing field of IsEmailSettingTabEnable, which the getter overwrites on every read.
        /// </summary>
        private bool _isEmailSettingTabEnable;

        /// <summary>
        /// The e-mail tab is enabled exactly when the service is configured. The setter only raises
        /// a notice, so the view reads the getter again.
        /// </summary>
        public bool IsEmailSettingTabEnable
        {
            get
            {
                // A value assigned through the setter is replaced here by the live state.
                _isEmailSettingTabEnable = LoginService.CheckServiceConfigured();
            return _isEmailSettingTabEnable;
        }
            set
            {
                _isEmailSettingTabEnable = value;
                NotifyPropertyChanged("IsEmailSettingTabEnable");
            }
        }

        /// <summary>
        /// An e-mail page with nothing entered is valid, so settings can stay unused.
        /// </summary>
        private bool IsEmailSettingValid
        {
            get
            {
                return IsAllEmailSettingEmpty || IsAllValid;
            }
        }
        /// <summary>
        /// True when the page holds only defaults or no e-mail rule has a value. The default case
        /// is the local machine name with empty login, host, password and port.
        /// </summary>
        public bool IsAllEmailSettingEmpty
        {
            get
            {

                // The first test accepts the machine name as a default; the second treats a
                // missing computer name and blank fields alike.
                return (ComputerName == Environment.MachineName && string.IsNullOrEmpty(Login) &&
                string.IsNullOrEmpty(HostName) && _emailPassword.Length == 0
                && string.IsNullOrEmpty(Port)) ||
                 EmailSettingsValidationRules.All(pair => !pair.Value.HasValue());
            }
        }

        /// <summary>
        /// True when no e-mail rule reports an error; once one fails, &amp;&amp; stops calling the
        /// rest.
        /// </summary>
        private bool IsAllValid
        {
            get
            {
                // The rules for host and port apply only while the manual SMTP fields are visible.
                return EmailSettingsValidationRules.Aggregate(true, (accumulator, pair) => accumulator && (pair.Value.Error() == null));
            }
        }

        /// <summary>
        /// Raises a notice for each e-mail rule key so the view fetches fresh errors from the
        /// indexer.
        /// </summary>
        private void NotifyAllEmailSettingsValidatedFields()
        {
            foreach (var prop in EmailSettingsValidationRules)
                NotifyPropertyChanged(prop.Key);
        }

        public string EmailSettingTabBorderBrush
        {
            get { return DefaultTabBorderBrush; }
        }


        /// <summary>
        /// When validation is switched off, the page counts as valid.
        /// </summary>
        private bool IsEmailPageValid
        {
            get { return (NeedToValidateFields == false || IsEmailSettingValid); }
        }

        /// <summary>
        /// Backing field of ComputerName.
        /// </summary>
        private string _computerName;
        /// <summary>
        /// Settings record edited in place by the e-mail properties and sent to the service as it
        /// stands.
        /// </summary>
        private SmtpData _smtpData;
        /// <summary>
        /// Built once and cached, with the same key-equals-property-name rule as the password
        /// table. Computer name, login and mail password are always required. Host and port are
        /// checked only while the manual SMTP group is visible, because a preset provider supplies
        /// them.
        /// </summary>
        protected Dictionary<string, FieldValidationRule> EmailSettingsValidationRules
        {
            get
            {
                // Login must be non-empty and accepted by MailValidation.IsValidEmail.
                return _emailSettingsValidationRules ?? (_emailSettingsValidationRules =
                                        new Dictionary<string, FieldValidationRule>
                                        {
                                            {"ComputerName", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (string.IsNullOrEmpty(ComputerName)) return Properties.Resources.EmailSettingsRequiredField; return null;},
                                                HasValue = () => !string.IsNullOrEmpty(ComputerName)
                                            })},
                                            {"Login", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (string.IsNullOrEmpty(Login)) return Properties.Resources.EmailSettingsRequiredField;
                                                    // Format errors are checked only after the login is
                                                    // known to be non-empty, so an empty login reports
                                                    // "required" rather than "invalid".
                                                    if(!MailValidation.IsValidEmail(Login))
                                                        return Properties.Resources.EmailSettingsInvalidField;
                                                    return null;},
                                                HasValue = () => !string.IsNullOrEmpty(Login)
                                            })},
                                            {"HostName", (new FieldValidationRule
                                            {
                                                Error = () =>{
                                                     // Hidden host fields are filled from the preset
                                                     // provider, so they are not checked.
                                                     if(IsSmtpGroupVisible) 
                                                     { 
                                                        if (string.IsNullOrEmpty(HostName)) 
                                                            return Properties.Resources.EmailSettingsRequiredField;
                                                        if(!MailValidation.IsValidHostName(HostName))
                                                            return Properties.Resources.EmailSettingsInvalidField;
                                                     }
                                                    return null;},
                                                HasValue = () => !string.IsNullOrEmpty(HostName)
                                            })},
                                            {"EmailPassword", (new FieldValidationRule
                                            {
                                                Error = () =>{ if (_emailPassword.Length == 0) return Properties.Resources.EmailSettingsRequiredField; return null;},
                                                HasValue = () => _emailPassword.Length > 0
                                            })},
                                            {"Port", (new FieldValidationRule
                                            {
                                                Error = () =>{
                                                     // Port is checked only while the manual fields are
                                                     // visible.
                                                     if(IsSmtpGroupVisible) 
                                                     {
                                                        if (string.IsNullOrEmpty(Port)) 
                                                            return Properties.Resources.EmailSettingsRequiredField;
                                                        Int32 port;                                                          
                                                        // Non-numeric text and 0 are both rejected. Example:
                                                        // "25" passes; "0" and "abc" fail.
                                                        if (!Int32.TryParse(Port, out port) || port==0)
                                                            return Properties.Resources.EmailSettingsInvalidField;
                                                     }
                                                    return null;},
                                                HasValue = () => !string.IsNullOrEmpty(Port)
                                            })},

                                       });
            }
        }
        /// <summary>
        /// Cache for EmailSettingsValidationRules.
        /// </summary>
        private Dictionary<string, FieldValidationRule> _emailSettingsValidationRules;

        /// <summary>
        /// Returns the error text for a bound property. Nothing is returned while validation is
        /// off. Otherwise only the active tab's rules are consulted, and only if that tab currently
        /// fails as a whole. Example: on tab 1 with a valid e-mail page, a Login lookup returns
        /// null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                // Turned off after a save or clear, so fields do not show errors until validation
                // is turned on again.
                if (NeedToValidateFields == false)
                    return null;

                // The tab-wide check comes first, so a valid page shows no field errors.
                if (SelectedTabIndex == (int)SelectedTab.General && !IsPasswordSettingsValid && PasswordSettingsValidationRules.ContainsKey(columnName))
                {
                    var p = PasswordSettingsValidationRules[columnName];


                    return p.Error();
                     
                }
                // An e-mail page with nothing entered counts as valid here and shows no errors.
                if (SelectedTabIndex == (int)SelectedTab.Email && !IsEmailSettingValid && EmailSettingsValidationRules.ContainsKey(columnName))
                {
                    var p = EmailSettingsValidationRules[columnName];
                    return p.Error();
                }

                return null;

            }
        }

        /// <summary>
        /// Set by the answer setters the first time they clear the other answers. The setters check
        /// it to avoid recursion and to clear only once.
        /// </summary>
        public bool RemediationAnswerChanged { get; set; }


        /// <summary>
        /// Standard dispose pattern: dispose with true, then suppress the finalizer, because the
        /// cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Prevents ~ApplicationSettingsDetailsViewModel from running again after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal state used by Dispose(bool).
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Runs only if Dispose was never called; passes false, the usual flag for finalizer-time
        /// disposal.
        /// </summary>
        ~ApplicationSettingsDetailsViewModel()
        {
            Dispose(false);
        }
    }
}
