/*
 * Key and value strings for the ad JSON-RPC requests and replies, shared by the text dialog and
 * the offerwall count query. Request builders use appId, duid, deviceType, frameId, adType and
 * analytics, and add idfa and bundleVersion on iOS. Readers use result, entry and count, plus
 * entry fields such as id, title, description and the button labels.
 */
using Ixdalor.Core.SDK;

namespace Ixdalor.Ad
{
    class AdStrConst
    {
        public AdStrConst()
        {

        }

        /// <summary>
        /// These camelCase names are for JSON-RPC only; the web page URLs use the snake_case keys
        /// frame_id and tracking_id from AdUi and AdWebViewDialog.
        /// </summary>
        public const string promotion_get = "promotion.get";
        public const string promotion_fireClick = "promotion.fireClick";
        public const string promotionCount_get = "promotionCount.get";
        public const string textDialog = "textDialog";
        public const string data = "data";
        public const string offerWall = "offerWall";
        public const string appId = "appId";
        public const string duid = "duid";
        public const string idfa = "idfa";
        public const string deviceType = "deviceType";
        public const string adType = "adType";
        public const string bundleVersion = "bundleVersion";
        public const string analytics = "analytics";
        public const string trackingId = "trackingId";
        public const string campaignId = "campaignId";
        public const string id = "id";
        public const string adId = "adId";
        public const string frameId = "frameId";
        public const string title = "title";
        public const string description = "description";
        public const string index = "index";
        public const string iconUrl = "iconUrl";
        public const string iconSize = "iconSize";
        public const string width = "width";
        public const string height = "height";
        public const string proceedButtonLabel = "proceedButtonLabel";
        public const string cancelButtonLabel = "cancelButtonLabel";
        public const string result = "result";
        public const string entry = "entry";
        public const string startIndex = "startIndex";
        public const string count = "count";
    }

}
