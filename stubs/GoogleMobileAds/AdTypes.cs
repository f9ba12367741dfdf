// Stand-in for the ad plug-in's request and size types: the interfaces in src/GoogleMobileAds/Common
// name them; nothing calls their members.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
    }
}
