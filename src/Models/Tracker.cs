/*
 * Collects action records in memory and posts them as one plain-text report to the tracking
 * address; records are dropped only after an upload succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Cymetec.Support.Applications.ZendeDex.Properties;

namespace Cymetec.Support.Applications.ZendeDex.Models {
  public class Tracker {
    private readonly List<ActionRecord> _records = new List<ActionRecord>();

    public void AddTrackingAction(ActionRecord record) {
      this._records.Add(record);
    }

    public void SendReport() {
      // With nothing recorded, no request is made.
      if (this._records.Count == 0) {
        return;
      }

      // One line per record: round-trip timestamp, enum name, then extra text, e.g. ending
      // "DownloadEnded Success".
      var report = string.Join(Environment.NewLine, this._records.Select(r => string.Format("{0:o} {1} {2}", r.Recorded, r.ActionType, r.ExternalInfo)));
      try {
        using (var client = new WebClient()) {
          client.UploadString(Resources.TrackingPath, report);
        }
        this._records.Clear();
      } catch (WebException) {
        // The tracking server can't be reached: the records are kept for the next report.
      }
    }
  }
}
