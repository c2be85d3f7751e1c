/*
 * Event data telling handlers whether the network is now available.
 */
using System;

namespace Cymetec.Support.Applications.ZendeDex.Events {
  public class NetworkStatusChangedEventArgs : EventArgs {
    public bool IsInternetConnected { get; set; }
  }
}
