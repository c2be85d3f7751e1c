/*
 * A tracked action: its type, recording time and optional extra text.
 */
using System;

namespace Cymetec.Support.Applications.ZendeDex.Models {
  public class ActionRecord {
    public ActionTypes ActionType { get; set; }

    public DateTime Recorded { get; set; }

    public string ExternalInfo { get; set; }
  }
}
