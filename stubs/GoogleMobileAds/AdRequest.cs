// Stand-in of the ad plugin's type that src/GoogleMobileAds uses: the plugin is not served here.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
