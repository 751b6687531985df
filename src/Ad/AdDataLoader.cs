/*
 * Requests a batch of data ads over JSON-RPC and turns the reply into AdData objects. Callers add
 * frames with AddFrame, may set StartIndex, subscribe to the two events, then call LoadAd.
 * StartIndex and the frame count are read when the request is built. Results arrive only through
 * the client's success or error callback, which raises OnReceiveAds or OnFailedToReceiveAds.
 */
using Ixdalor.Core.Base.Bridge;
using Ixdalor.Core.Base.Common;
using Ixdalor.Core.Base.Net;
using Ixdalor.Core.Base.Util;
using Ixdalor.Core.SDK;
using System.Collections.Generic;
using System.Collections;


namespace Ixdalor.Ad
{
    /// <summary>
    /// アドデータを取得し、AdDataのリストを返すクラス
    /// </summary>
    public class AdDataLoader
    {
        /// <summary>
        /// アドデータの取得に成功した時に呼び出されるデリゲート
        /// </summary>
        public delegate void ReceiveAds(AdDataLoader loader, List<AdData> dataList);
        public event ReceiveAds OnReceiveAds;

        /// <summary>
        /// アドデータの取得に失敗したときに呼び出されるデリゲート
        /// </summary>
        public delegate void FailedToReceiveAds(AdDataLoader loader, AdError error);
        public event FailedToReceiveAds OnFailedToReceiveAds;
        
        /// <summary>
        /// Holds frame ids as decimal strings of the enum's integer values, in the order they were
        /// added. Duplicates are kept, and every entry adds one to the requested count.
        /// </summary>
        List<string> frameIds = new List<string>();

        /// <summary>
        /// プロモーション取得位置を指定する変数。
        /// たとえば3を代入すると、１件のみデータ取得要求を行った場合でもindex = 3のプロモーションが
        /// 取得（スポットが指定されているwebページが開く）される。
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// デフォルトコンストラクタ。
        /// startIndex = 1で初期化される。
        /// </summary>
        public AdDataLoader()
        {
            StartIndex = 1;
        }

        /// <summary>
        /// フレーム情報をローダーに追加するメソッド。
        /// </summary>
        public void AddFrame(FrameId frameId)
        {
            frameIds.Add(((int)frameId).ToString());
        }

        /// <summary>
        /// 追加されたフレーム情報からアドデータを取得するメソッド
        /// 取得に成功した場合は、OnReceiveAdsが、失敗した場合は、OnFailedToReceiveAdsが呼び出される。
        /// </summary>
        public void LoadAd()
        {
            // Example: with two frames added and StartIndex left at 1, frameId holds both id
            // strings, startIndex is 1 and count is 2. Each read of Platform.Instance runs its
            // lazy initialization first.
            SortedDictionary<string, object> options = new SortedDictionary<string, object> {
                {"appId", Platform.Instance.AppId},
                {"duid", Platform.Instance.DUID},
				{"deviceType", Platform.Instance.DeviceType},
                {"adType", "data"},
                {"frameId", frameIds},
                {"startIndex", StartIndex},
                {"count", frameIds.Count},
                {"analytics", AnalyticsEvent.GetDefaultAnalyticsFields()},
            };
            // Only iOS builds send idfa and bundleVersion.
            if (Runtime.IsIOS())
            {
                options.Add("idfa", Platform.Instance.IDFA);
                options.Add("bundleVersion", Platform.Instance.BundleVersion);
            }

            IxdalorJsonRpcClient client = new IxdalorJsonRpcClient ();
			client.OnSuccess += delegate(Dictionary<string, object> response) {
				List<AdData> dataList = GetAdDataList(response);
                // An empty filtered list is reported as NO_FILL only when a failure handler
                // exists. With no failure handler, control falls to the next branch and
                // OnReceiveAds receives the empty list.
                if (dataList.Count == 0 && OnFailedToReceiveAds != null) {
                    OnFailedToReceiveAds(this, new AdError(){ErrorType=ErrorType.NO_FILL});
                } else if (OnReceiveAds != null) {
                    OnReceiveAds(this, dataList);
                }
			};

			client.OnError += delegate(HttpError error) {
                // CreateAdError maps the HTTP failure onto an AdError type and code.
                if (OnFailedToReceiveAds != null)
            	    OnFailedToReceiveAds(this, AdError.CreateAdError(error));
			};
			
			// A new client is created on every call, so overlapping LoadAd calls each raise their
			// own events.
			client.CallMethod(URLConfig.PF_API_DOMAIN_SSL_URL_v203, "promotion.get", options);
			
        }

        /// <summary>
        /// Entries that are not dictionaries, whose "id" is missing or empty, or whose frameId is
        /// not a FrameId, are skipped silently.
        /// </summary>
        List<AdData> GetAdDataList(IDictionary response)
        {
            IDictionary result = DicUtil.GetDic(response, "result");
            IList entry = DicUtil.GetList(result, "entry");
            // The result keeps the server's entry order.
            List<AdData> dataList = new List<AdData>();
			foreach (var data in entry) {
                // These checks must run before construction, because the AdData constructor parses
                // frameId with Enum.Parse and would throw on an empty or unknown value.
                if (data is IDictionary && 
                    !string.IsNullOrEmpty(DicUtil.GetStr((IDictionary)data, "id", string.Empty)) &&
                    System.Enum.TryParse(DicUtil.GetStr((IDictionary)data, "frameId", string.Empty), out FrameId _)) {
					dataList.Add(new AdData((IDictionary)data));
				}
			}
            return dataList;
        }
    }
}
