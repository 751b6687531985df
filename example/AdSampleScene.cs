/*
 * Builds a test screen whose buttons each start one ad request for the frame number typed in the
 * text field, and shows each result or error as a message. Pending goes up when a request starts
 * and down in that request's success or failure callback, so it is back at zero once every counted
 * request has answered; Failures only grows. The offerwall, wall, popup, icon banner and privacy
 * policy buttons are not counted.
 */
using Ixdalor.Ad;
using Ixdalor.Core.Base.Ui;
using Ixdalor.Core.Base.Util;

/// <summary>
/// A game's sample scene: one button per ad call, a text field for the frame id, and each result
/// or error toasted. Pending counts the requests still waiting for an answer.
/// </summary>
public class AdSampleScene : TestUi
{
    public int Pending;

    public int Failures;

    private AdIconListView banner;

    private FrameId Frame
    {
        // Parses the field text, defaulting to "1"; the cast does not check the enum range, so "7"
        // gives (FrameId)7, and text that is not a number makes int.Parse throw.
        get { return (FrameId)int.Parse(DicUtil.GetStr(textValues, "frameId", "1")); }
    }

    private void Awake()
    {
        // Seeded before the field is added, so the field starts at 1.
        DicUtil.AddStr(textValues, "frameId", "1");
        AddLabel("Frame id");
        AddTextField("frameId");
        AddLabel("Ads");
        AddAction("Load ad data", LoadAdData);
        AddAction("Text dialog", ShowTextDialog);
        AddAction("Offerwall count", CountOffers);
        AddAction("Offerwall", () => new AdOfferwall(Frame).Show());
        AddAction("Wall", () => new AdWall(Frame).Show());
        AddAction("Popup", ShowPopup);
        AddAction("Icon banner", ShowBanner);
        AddAction("Privacy policy", () => new AdPrivacyPolicyDialog().Show());
    }

    /// <summary>
    /// Closes one counted request as failed, so call it only from a callback of a request that
    /// raised Pending.
    /// </summary>
    private void Failed(string what, AdError error)
    {
        Pending--;
        Failures++;
        showMessage(what + " failed: " + error);
    }

    private void LoadAdData()
    {
        var loader = new AdDataLoader();
        loader.AddFrame(Frame);
        loader.OnReceiveAds += (l, ads) =>
        {
            Pending--;
            ads.ForEach(ad => showMessage("Ad: " + ad));
        };
        loader.OnFailedToReceiveAds += (l, error) => Failed("Ad data", error);
        // Raised after the handlers are attached and before LoadAd, so even an answer delivered
        // during LoadAd finds the count already up.
        Pending++;
        loader.LoadAd();
    }

    private void ShowTextDialog()
    {
        var dialog = new AdTextDialog(Frame);
        dialog.OnReceiveAd += ad =>
        {
            Pending--;
            // The dialog is shown only once its ad has arrived; after a failure it is never shown.
            dialog.Show();
        };
        dialog.OnFailedToReceiveAd += (ad, error) => Failed("Text dialog", error);
        dialog.OnDismissScreen += ad => showMessage("Text dialog dismissed");
        dialog.OnLeaveApplication += ad => showMessage("Leaving the game for the ad");
        Pending++;
        dialog.LoadAd();
    }

    private void CountOffers()
    {
        // Counted before the call, so a callback that runs at once still brings the count back to
        // zero.
        Pending++;
        new AdOfferwall(Frame).GetNumberOfAds(count =>
        {
            Pending--;
            showMessage("Offers: " + count);
        }, error => Failed("Offerwall count", error));
    }

    private void ShowPopup()
    {
        var popup = new AdPopupDialog(Frame);
        popup.LoadAd();
        popup.Show();
    }

    private void ShowBanner()
    {
        // One banner is kept and reused, so its handler is attached once and its frame is fixed at
        // the first click; later edits to the frame id do not reach it.
        if (banner == null)
        {
            banner = new AdIconListView(Frame);
            banner.OnReceiveAd += ad => showMessage("Icon banner received");
        }
        banner.LoadAd();
        banner.Show(AdIconListView.BannerPosition.Bottom);
    }
}
