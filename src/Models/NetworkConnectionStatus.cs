/*
 * Relays the system's network-availability changes as its own AvailabilityChanged event and
 * reports current availability on demand; subscription to the system event starts in the
 * constructor.
 */
using System;
using System.Net.NetworkInformation;
using Cymetec.Support.Applications.ZendeDex.Events;

namespace Cymetec.Support.Applications.ZendeDex.Models {
  public class NetworkConnectionStatus {
    public event EventHandler<NetworkStatusChangedEventArgs> AvailabilityChanged;

    public NetworkConnectionStatus() {
      NetworkChange.NetworkAvailabilityChanged += this.OnNetworkAvailabilityChanged;
    }

    public bool IsNetworkAvailable {
      get { return NetworkInterface.GetIsNetworkAvailable(); }
    }

    private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e) {
      // Copying the delegate first means an unsubscribe between the null check and the call can't
      // null it.
      var handler = this.AvailabilityChanged;
      if (handler != null) {
        handler(this, new NetworkStatusChangedEventArgs() { IsInternetConnected = e.IsAvailable });
      }
    }
  }
}
