// Stand-ins for the phone's ad service (IMyadmobinter) and analytics service (IGAService): each
// call prints one line on the phone's log. Nothing here buys the app.
using Myapp;
using Xamarin.Forms;

[assembly: Dependency(typeof(Host.AdService))]
[assembly: Dependency(typeof(Host.AnalyticsService))]

namespace Host
{
    public class AdService : IMyadmobinter
    {
        public void Show() { Phone.Log("[ad] interstitial"); }
        public void ShowMe() { Phone.Log("[ad] ShowMe"); }
    }

    public class AnalyticsService : IGAService
    {
        public void Track_App_Page(string PageNameToTrack) { Phone.Log("[analytics] page " + PageNameToTrack); }
        public void Track_App_Event(string GAEventCategory, string EventToTrack) { Phone.Log("[analytics] event " + GAEventCategory + ": " + EventToTrack); }
        public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException) { Phone.Log("[analytics] exception " + ExceptionMessageToTrack); }
    }
}
