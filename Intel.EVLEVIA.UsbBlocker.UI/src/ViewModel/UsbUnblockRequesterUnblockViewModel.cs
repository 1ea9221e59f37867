/*
 * Drives the requester's local unblock prompt for one device. Both allow commands share a gate: a
 * user who is not logged in is first shown a password request. A second click validates the
 * password, calls the blocker service to allow the device once or always, then closes the window
 * passed as the parameter. The view model creates its own login service, blocker implementation
 * and password checker instead of receiving them.
 */
using System.Windows;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UsbBlocker.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using System.Security;
  using System.Windows.Input;

  using Intel.EVLEVIA.Common.UI.ViewModels;

  using Intel.EVLEVIA.Common.UI.Properties;

  public class UsbUnblockRequesterUnblockViewModel : ViewModelBase {
    private readonly string _deviceName;

    private readonly string _deviceId;

    private readonly LoginService _loginService;

    private readonly IUsbBlocker _service;

    private bool _showPasswordRequest;

    private PasswordCheckViewModel _passwordCheckViewModel;

    public UsbUnblockRequesterUnblockViewModel(string deviceName, string deviceId) {
      _loginService = new LoginService();
      _service = new UsbBlockerImpl();
      PasswordCheckViewModel = new PasswordCheckViewModel(null);

      _deviceName = deviceName;
      _deviceId = deviceId;
    }

    /// <summary>
    /// Also notifies LocalUnblockText, because that text is derived from this flag.
    /// </summary>
    public bool ShowPasswordRequest {
      get {
        return _showPasswordRequest;
      }
      set {
        _showPasswordRequest = value;
        NotifyPropertyChanged("ShowPasswordRequest");
        NotifyPropertyChanged("LocalUnblockText");
      }
    }

    /// <summary>
    /// Switches between the no-password and with-password unblock texts.
    /// </summary>
    public string LocalUnblockText {
      get {
        return !_showPasswordRequest ? Resources.CcfUnblock_UnblockWithNoPassword : Resources.CcfUnblock_UnblockWithPassword;
      }
    }

    public PasswordCheckViewModel PasswordCheckViewModel {
      get {
        return _passwordCheckViewModel;
      }
      set {
        _passwordCheckViewModel = value;
        NotifyPropertyChanged("PasswordCheckViewModel");
      }
    }

    public ICommand CancelCommand {
      get {
        // Closes the window passed as the command parameter; a null parameter does nothing.
        return new RelayCommand<Window>(param => {
                                          if (param != null) {
                                            param.Close();
                                          }
                                        });
      }
    }

    public ICommand AllowOnceCommand {
      get {
        return new RelayCommand<Window>(param => {
                                          // && binds tighter than ||, so the gate is (not logged
                                          // in and no prompt shown yet) or an invalid password.
                                          // For a user who is not logged in, the first click
                                          // short-circuits past ValidatePassword, shows the prompt
                                          // and returns. The second click validates: a wrong
                                          // password clears the field and keeps the prompt, a
                                          // valid one proceeds. When the user is logged in, only
                                          // ValidatePassword decides.
                                          if ((_loginService.IsLoggedIn == false) && (ShowPasswordRequest == false)
                                              || PasswordCheckViewModel.ValidatePassword() == false) {
                                            // A fresh SecureString replaces the entered password
                                            // on every rejection, so the user always has to retype
                                            // it.
                                            PasswordCheckViewModel.Password = new SecureString();
                                            ShowPasswordRequest = true;
                                            return;
                                          }

                                          // Passes the entered password along with the device id.
                                          // The window is closed only after this call returns, so
                                          // an exception here leaves it open.
                                          _service.AllowUsbOnce(PasswordCheckViewModel.Password, _deviceId);

                                          if (param != null) {
                                            param.Close();
                                          }
                                        });
      }
    }

    public ICommand AllowAlwaysCommand {
      get {
        return new RelayCommand<Window>(param => {
                                          // Same gate and reset as AllowOnceCommand; only the
                                          // service call below differs.
                                          if ((_loginService.IsLoggedIn == false) && (ShowPasswordRequest == false)
                                              || PasswordCheckViewModel.ValidatePassword() == false) {
                                            PasswordCheckViewModel.Password = new SecureString();
                                            ShowPasswordRequest = true;
                                            return;
                                          }

                                          // Allows the device permanently instead of once.
                                          _service.AllowUsbAlways(PasswordCheckViewModel.Password, _deviceId);

                                          if (param != null) {
                                            param.Close();
                                          }
                                        });
      }
    }
  }
}
