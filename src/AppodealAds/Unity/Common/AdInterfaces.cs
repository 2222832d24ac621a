/*
 * Callback contracts that receive banner ad lifecycle events and the integer results of
 * write-storage and coarse-location permission requests.
 */
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
