namespace Cymetec.Support.Applications.ZendeDex.Properties {
  
  
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Cymetec.Support.Applications.ZendeDex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string DownloadPath {
            get {
                return ResourceManager.GetString("DownloadPath");
            }
        }
        
        internal static string Sys32ErrorMessage {
            get {
                return ResourceManager.GetString("Sys32ErrorMessage");
            }
        }
        
        internal static string TrackingPath {
            get {
                return ResourceManager.GetString("TrackingPath");
            }
        }
    }
}
