/*
 * Downloads an installer into the temp folder on a 64-bit system, shows its progress through bound
 * properties, runs the installer when the download succeeds, and deletes the file and shuts down
 * once that process exits. WindowLoaded starts the flow, and RetryCommand restarts it after a lost
 * connection. NetworkConnectionStatus events report a lost connection, which cancels the running
 * download. Each stage is logged to a Tracker, and a report is sent when the download completes
 * and again when the application exits. AppClosed adds an end entry only if no completion was
 * logged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Cymetec.Support.Applications.ZendeDex.Events;
using Cymetec.Support.Applications.ZendeDex.Models;
using Cymetec.Support.Applications.ZendeDex.Properties;

namespace Cymetec.Support.Applications.ZendeDex.ViewModels {
  public class MainViewVM : INotifyPropertyChanged {
    #region Private Fields

    /// <summary>
    /// Bytes per mebibyte (1024 × 1024); for example, 5242880 received bytes display as 5.00.
    /// </summary>
    private const double MB_DIVIDER = 1048576.0;
    private double _dlProcess;
    private string _barColor;
    private string _totalDlSize;
    private string _currentDlInfo;
    private string _statusTextColor;
    private bool _isInternetConnected;
    private WebClient _client;
    private ICommand _retryCommand;
    private Tracker _tracker;
    private Visibility _windowVisibility;
    private Visibility _internetMessageVisibility;
    /// <summary>
    /// Set once the 50% milestone is logged, so later progress events do not log it again.
    /// </summary>
    private bool _isProgressTracked;
    private readonly string _filePath;
    /// <summary>
    /// Set when the download completes in any way, so AppClosed does not add a second end entry.
    /// </summary>
    private bool _isCompleted;
    private NetworkConnectionStatus _networkConnection;
    /// <summary>
    /// Set when the system is rejected as not 64-bit, so AppClosed reports that reason instead of
    /// the progress.
    /// </summary>
    private bool _32bit;

    #endregion Private Fields

    #region Public Events

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion Public Events

    #region Public Properties

    public ICommand RetryCommand {
      // Created lazily on first access and reused afterwards.
      get { return _retryCommand ?? (_retryCommand = new DelegateCommand(RetryAction)); }
    }

    public string TotalDlSize {
      get {
        return _totalDlSize;
      }

      set {
        this._totalDlSize = value;
        this.OnPropertyChanged("TotalDlSize");
      }
    }

    public string CurrentDlInfo {
      get {
        return _currentDlInfo;
      }

      set {
        this._currentDlInfo = value;
        this.OnPropertyChanged("CurrentDlInfo");
      }
    }

    public double DlProcess {
      get {
        return _dlProcess;
      }

      set {
        this._dlProcess = value;
        this.OnPropertyChanged("DlProcess");
      }
    }

    public string BarColor {
      get {
        return _barColor;
      }

      set {
        this._barColor = value;
        this.OnPropertyChanged("BarColor");
      }
    }

    public string StatusTextColor {
      get {
        return _statusTextColor;
      }

      set {
        this._statusTextColor = value;
        this.OnPropertyChanged("StatusTextColor");
      }
    }

    public bool IsInternetConnected {
      get {
        return _isInternetConnected;
      }

      set {
        this._isInternetConnected = value;
        this.OnPropertyChanged("IsInternetConnected");
      }
    }

    public Visibility WindowVisibility {
      get {
        return this._windowVisibility;
      }

      set {
        this._windowVisibility = value;
        this.OnPropertyChanged("WindowVisibility");
      }
    }

    public Visibility InternetMessageVisibility {
      get {
        return this._internetMessageVisibility;
      }

      set {
        this._internetMessageVisibility = value;
        this.OnPropertyChanged("InternetMessageVisibility");
      }
    }

    #endregion Public Properties

    #region Constructor

    public MainViewVM() {
      this._tracker = new Tracker();
      // Temp directory plus the file name taken from the download address; GetTempPath ends with a
      // separator, so plain concatenation gives a full file path.
      this._filePath = Path.GetTempPath() + Path.GetFileName(Resources.DownloadPath);
      CurrentDlInfo = 0.ToString();
      TotalDlSize = 0.ToString();

      // Subscribed so a report is sent however the application exits, including the 32-bit
      // shutdown below.
      Application.Current.Exit += this.AppClosed;
      this._networkConnection = new NetworkConnectionStatus();
      this._networkConnection.AvailabilityChanged += this.ConnectionAvailabilityChanged;
      IsInternetConnected = this._networkConnection.IsNetworkAvailable;
    }

    #endregion Constructor

    #region Public Method

    public void WindowLoaded() {
      if (Environment.Is64BitOperatingSystem) {
        if (IsInternetConnected) {
          this.HideInternetConnectionError();
          this.StartDownloading();
        } else {
          this.ShowInternetConnectionError();
        }
      } else {
        // The flag is set before Shutdown so that AppClosed, raised by that exit, records the
        // 32-bit reason.
        MessageBox.Show(Resources.Sys32ErrorMessage, "Not Supported", MessageBoxButton.OK,
          MessageBoxImage.Hand);
        _32bit = true;
        Application.Current.Shutdown();
      }
    }

    #endregion Public Method

    #region Private Methods

    private void StartDownloading() {
      // A new WebClient is created for every start, so a retry replaces the client of the
      // cancelled attempt.
      this._client = new WebClient();
      this._client.DownloadFileAsync(new Uri(Resources.DownloadPath), this._filePath);

      this._client.DownloadProgressChanged += this.OnDownloadProgressChanged;
      this._client.DownloadFileCompleted += this.OnDownloadFileCompleted;

      _tracker.AddTrackingAction(new ActionRecord() {ActionType = ActionTypes.DownloadStarted, Recorded = DateTime.UtcNow});
    }

    private void RetryAction() {
      if (IsInternetConnected) {
        this.HideInternetConnectionError();
        this.StartDownloading();
      }
    }

    private void ShowInternetConnectionError() {
      this.StatusTextColor = "#69FFFFFF";
      this.BarColor = "#33FFFFFF";
      this.InternetMessageVisibility = Visibility.Visible;
    }

    private void HideInternetConnectionError() {
      this.StatusTextColor = "#FFB8FA36";
      this.BarColor = "#FFB8FA36";
      this.InternetMessageVisibility = Visibility.Collapsed;
    }

    private void ConnectionAvailabilityChanged(object sender, NetworkStatusChangedEventArgs e) {
      IsInternetConnected = e.IsInternetConnected;
      // Only a loss is handled here; a regained connection just updates the flag and waits for the
      // user to retry.
      if (!IsInternetConnected) {
        if (this._client != null) {
          // Cancelling raises DownloadFileCompleted with Cancelled set, so the attempt is logged
          // as Cancelled and no installer is launched.
          this._client.CancelAsync();
        }
        this.ShowInternetConnectionError();
      }
    }
    private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
      // Both sizes are shown in megabytes with two decimals and a dot separator, whatever the
      // culture.
      TotalDlSize = (e.TotalBytesToReceive/MB_DIVIDER).ToString("0.00",CultureInfo.InvariantCulture);
      CurrentDlInfo = (e.BytesReceived / MB_DIVIDER).ToString("0.00", CultureInfo.InvariantCulture);
      DlProcess = e.ProgressPercentage;

      // Strictly above 50: a progress event at exactly 50 does not log the milestone.
      if (e.ProgressPercentage > 50 && !_isProgressTracked) {
        _tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadProgressPassed50, ExternalInfo = e.ProgressPercentage.ToString(), Recorded = DateTime.UtcNow });
        _isProgressTracked = true;
      }
    }

    private void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
      // Logged first, so the outcome is recorded whether the download failed, was cancelled or
      // succeeded.
      this.TrackingCompleted(e);
      // Cancelled downloads show no message box; in this class they only come from a lost
      // connection, which already shows its own error.
      if (e.Error != null && !e.Cancelled) {
        MessageBox.Show(e.Error.Message);
        return;
      }

      if (!e.Cancelled) {
        this.LaunchInstaller();
      }
    }

    private void TrackingCompleted(AsyncCompletedEventArgs e) {
      _isCompleted = true;
      var result = string.Empty;
      // Cancelled is checked before Error, so a cancelled download is reported as Cancelled even
      // if an error is attached.
      if (e.Cancelled) {
        result = "Cancelled";
      } else if (e.Error != null) {
        result = "Error";
      } else {
        result = "Success";
      }
      _tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadEnded, Recorded = DateTime.UtcNow, ExternalInfo = result});
      _tracker.SendReport();
    }

    private void LaunchInstaller() {
      var process = System.Diagnostics.Process.Start(this._filePath);
      // The window is hidden rather than closed, so the view model stays alive until the installer
      // exits.
      this.WindowVisibility = Visibility.Collapsed;

      if (process != null) {
        process.EnableRaisingEvents = true;
        process.Exited += this.InstallationProcessExited;
      }
    }

    private void InstallationProcessExited(object sender, EventArgs e) {
      if (File.Exists(this._filePath)) {
        File.Delete(this._filePath);
      }
      // Exited is raised on a worker thread, so Shutdown is marshalled to the UI dispatcher.
      Application.Current.Dispatcher.Invoke(new Action(() => Application.Current.Shutdown()));
    }

    private void AppClosed(object sender, ExitEventArgs e) {
      if (this._tracker != null) {
        if (!_isCompleted) {
          // For example, closing at 37 percent records "Closed [37]".
          var reason = _32bit? "32Bit Error" : string.Format("Closed [{0}]", DlProcess);
          _tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadEnded, Recorded = DateTime.UtcNow, ExternalInfo = reason });
        }
        _tracker.SendReport();
      }
    }

    private void OnPropertyChanged(string propertyName) {
      var handler = this.PropertyChanged;
      if (handler != null) {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion Private Methods
  }
}
