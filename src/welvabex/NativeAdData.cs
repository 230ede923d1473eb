/*
 * A native ad: title, description and image URLs, plus exposure, click and destroy methods.
 */
using UnityEngine;
using AOT;

namespace welvabex{
    public interface NativeAdData
    {
        string getTitle();
        string getDesc();
        string getIconUrl();
        string getImgUrl();
        string getLogoUrl();
        void onExposured();
        void onClicked();
        void destroy();
    }
}
