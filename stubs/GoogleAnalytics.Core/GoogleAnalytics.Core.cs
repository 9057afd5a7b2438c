// Stand-in for the Google Analytics SDK (GoogleAnalytics.Core), which no package registry here serves.
// It holds only the members Chrono calls and sends nothing over the network: a view hit becomes one
// System.Diagnostics.Trace line.
using System.Diagnostics;

namespace GoogleAnalytics.Core
{
    public class Dimensions
    {
        public Dimensions(int width, int height)
        {
        }
    }

    public class PlatformInfoProvider
    {
        public string UserLanguage { get; set; }
        public Dimensions ScreenResolution { get; set; }
        public Dimensions ViewPortResolution { get; set; }
        public string AnonymousClientId { get; set; }
    }

    public class Tracker
    {
        private readonly string _trackerId;

        internal Tracker(string trackerId)
        {
            _trackerId = trackerId;
        }

        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string UserId { get; set; }

        public void SendView(string viewName)
        {
            Trace.WriteLine($"GoogleAnalytics stand-in: tracker {_trackerId}, app {AppName} {AppVersion}, user {UserId}, view {viewName}");
        }
    }

    public class TrackerManager
    {
        public TrackerManager(PlatformInfoProvider platformInfoProvider)
        {
        }

        public Tracker GetTracker(string trackerId)
        {
            return new Tracker(trackerId);
        }

        // Nothing is held open, so there is nothing to close.
        public void CloseTracker(Tracker tracker)
        {
        }
    }
}
