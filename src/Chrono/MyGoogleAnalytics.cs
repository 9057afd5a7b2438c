/*
 * Reports app usage to Google Analytics in two ways. SendToGoogleAnalytics builds a form-encoded
 * event hit with category, action, optional value, work-area size, UI culture, app version and
 * screen name, and posts it with HttpClient. SendView uses the GoogleAnalytics.Core tracker, with
 * the first active network adapter's physical address as client and user id, and skips reporting
 * when zenlelia.txt sits in the working directory. GetRunningVersion supplies the version string
 * used in both paths and in the main window's title.
 */
using GoogleAnalytics.Core;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Chrono
{
    public enum ScreenName
    {
        Main
    }

    public enum CategoryEvent
    {
        AppEvent,
        UserAction
    }

    public class MyGoogleAnalytics
    {
        private const string AppName = "Chrono";
        private const string TrackerId = "UA-XXXXXXXX-X";
        private const string ClientId = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Any failure, including a network error, is swallowed and "" is returned. The dictionary
        /// keys are the service's short parameter names; ec, ea and el carry the category, action
        /// and value.
        /// </summary>
        public static async Task<String> SendToGoogleAnalytics(CategoryEvent categoryEvent, string actionName, ScreenName screenName, string value = null, bool isException = false)
        {
            String responseString = "";
            try
            {
                using (var client = new HttpClient())
                {
                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "v", "1" },
                        { "t", "event" },
                        { "tid", TrackerId },
                        { "cid", ClientId },
                        { "ec", categoryEvent.ToString() },
                        { "ea", actionName },
                        { "el", value },
                        {  "sr", SystemParameters.WorkArea.Width + "x" + SystemParameters.WorkArea.Height },
                        {  "ul", CultureInfo.InstalledUICulture.Name },
                        {  "av", GetRunningVersion() },
                        { "an", AppName },
                        { "cd", screenName.ToString() }
                    };

                    if (isException)
                    {
                        // For exceptions, the same value is sent again as the description field.
                        values.Add("exd", value);
                    }

                    var content = new FormUrlEncodedContent(values);

                    var response = await client.PostAsync("https://www.google-analytics.com/debug/collect", content);
                    responseString = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
            }
            return responseString;
        }
        /// <summary>
        /// Works synchronously and returns an already completed task, and exceptions go to the
        /// console instead of being thrown. Each call builds a new TrackerManager and closes its
        /// tracker after one view.
        /// </summary>
        public static Task SendView(string viewName)
        {
            try
            {
                if (!IsZenleliaComputer())
                {

                    var platformInfo = new PlatformInfoProvider();

                    platformInfo.UserLanguage = CultureInfo.CurrentCulture.Name;
                    // The casts drop fractional work-area sizes, and the same size serves as both
                    // screen and viewport.
                    var dim = new Dimensions((int)SystemParameters.WorkArea.Width, (int)SystemParameters.WorkArea.Height);
                    platformInfo.ScreenResolution = dim;
                    platformInfo.ViewPortResolution = dim;
                    // Both ids come from GetMacAddress, which gives null when no adapter is up.
                    platformInfo.AnonymousClientId = GetMacAddress();
                    var tm = new TrackerManager(platformInfo);
                    var tracker = tm.GetTracker(TrackerId);
                    tracker.AppName = AppName;
                    tracker.AppVersion = "Chrono " + GetRunningVersion();
                    tracker.UserId = GetMacAddress();
                    tracker.SendView(viewName);
                    tm.CloseTracker(tracker);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when zenlelia.txt exists in the process's working directory, which need not be the
        /// program folder.
        /// </summary>
        public static bool IsZenleliaComputer()
        {
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, "zenlelia.txt")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes adapters in the order the system lists them. It returns the first one that is Up
        /// as hex digits without separators, or null when none is up.
        /// </summary>
        public static string GetMacAddress()
        {
            return (from nic in NetworkInterface.GetAllNetworkInterfaces()
                    where nic.OperationalStatus == OperationalStatus.Up
                    select nic.GetPhysicalAddress().ToString()
                ).FirstOrDefault();
        }
        public static string GetRunningVersion()
        {
            try
            {
                var v = Assembly.GetExecutingAssembly().GetName().Version;
                return $"{v.Major}.{v.Minor}";
            }
            catch (Exception)
            {
            }
            return "Unknown";
        }
    }
}
