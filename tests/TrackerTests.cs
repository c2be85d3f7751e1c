/*
 * Checks the tracker's reporting against an in-process HttpListener bound to the tracking address:
 * reports must reach it once, and records must survive a failed upload.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Cymetec.Support.Applications.ZendeDex.Models;
using Cymetec.Support.Applications.ZendeDex.Properties;
using Xunit;

namespace Cymetec.Support.Applications.ZendeDex.Tests {
  public class TrackerTests {
    [Fact]
    public void SendReportPostsEachRecordOnce() {
      var tracker = new Tracker();
      tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadStarted });
      tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadEnded, ExternalInfo = "Success" });

      using (var listener = Listen()) {
        var report = Receive(listener, tracker);
        Assert.Contains("DownloadStarted", report);
        Assert.Contains("DownloadEnded Success", report);
        // The first send cleared the records, so this send makes no request and the wait times
        // out.
        Assert.Null(Receive(listener, tracker));
      }
    }

    [Fact]
    public void SendReportKeepsRecordsWhileServerIsDown() {
      var tracker = new Tracker();
      tracker.AddTrackingAction(new ActionRecord() { ActionType = ActionTypes.DownloadEnded, ExternalInfo = "Cancelled" });
      // No listener exists yet, so the upload fails and the record stays for the later send.
      tracker.SendReport();

      using (var listener = Listen()) {
        Assert.Contains("DownloadEnded Cancelled", Receive(listener, tracker));
      }
    }

    private static HttpListener Listen() {
      var listener = new HttpListener();
      // HttpListener prefixes must end with a slash.
      listener.Prefixes.Add(Resources.TrackingPath + "/");
      listener.Start();
      return listener;
    }

    // Sends the tracker's report and returns the body that reached the listener, or null when none came.
    private static string Receive(HttpListener listener, Tracker tracker) {
      // SendReport blocks until answered, so it runs on another task while this thread takes the
      // request.
      var sending = Task.Run(() => tracker.SendReport());
      var context = listener.GetContextAsync();
      if (!context.Wait(2000)) {
        return null;
      }
      using (var reader = new StreamReader(context.Result.Request.InputStream)) {
        var body = reader.ReadToEnd();
        // Closing the response first lets the upload return; waiting before it would hang.
        context.Result.Response.Close();
        sending.Wait();
        return body;
      }
    }
  }
}
