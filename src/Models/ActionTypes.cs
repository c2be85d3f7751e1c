/*
 * Download milestones recorded as actions; reports print the member names.
 */
namespace Cymetec.Support.Applications.ZendeDex.Models {
  public enum ActionTypes {
    DownloadStarted,
    DownloadProgressPassed50,
    DownloadEnded
  }
}
