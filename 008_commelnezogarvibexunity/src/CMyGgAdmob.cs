/*
 * Wraps the Google Mobile Ads Unity plugin for one rewarded video slot, one interstitial and one
 * top banner, and forwards load, failure, close and reward events to the public Action fields.
 * InitAds must run first. When _bIsSupportedPlatform is set, it initializes MobileAds, subscribes
 * to the shared rewarded video instance and starts a 12-second repeating timer. Each tick requests
 * a rewarded video, subject to the guards in RequestRewardBasedVideo. It also rebuilds, hides and
 * re-requests the top banner once five minutes have passed since its last rebuild or load.
 * Rewarded video and banner events append short timestamped entries to RewardVideo_strbdDebug,
 * which is cleared when it has reached 1200 characters and a load or failure event is logged.
 */
using System.Text;
using com.melnezo.garvibex.core.share;
using System;
using GoogleMobileAds.Api;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;

#pragma warning disable CS0436

/// <summary>
/// On a supported platform InitAds must be called before the rewarded video members, because
/// RewardVideo_rbvAd is assigned only there.
/// </summary>
public class CMyGgAdmob
{
    /// <summary>
    /// Optional listeners: every handler checks for null before invoking, so any of these may be
    /// left unset.
    /// </summary>
    public Action _actcbRewardVideoLoaded;
    public Action<string> _actcbRewardVideoLoadFailed;
    public Action _actcbRewardVideoClosed;
    public Action<string, double> _actcbRewardVideoRewarded;
    public Action _actcbInterstitialLoaded;
    public Action<string> _actcbInterstitialLoadFailed;

    /// <summary>
    /// When false, InitAds stops before initializing anything, so no timer runs, and the rewarded
    /// video and interstitial queries return false.
    /// </summary>
    public bool _bIsSupportedPlatform;
    public string _strAdAppId;
    public string _strAdUnitId_RewardVideo;
    /// <summary>
    /// Backup rewarded video unit: used for the next request after the main unit fails to load, and
    /// dropped again after any success or after its own failure.
    /// </summary>
    public string _strAdUnitId_RewardVideoBk;
    public string _strAdUnitId_Interstitial;
    public string _strAdUnitId_Banner;

    /// <summary>
    /// Request quality control
    /// </summary>
    public UnityTimer _timerLoadAd = new UnityTimer("TimerLoadAd");
    /// <summary>
    /// All three timestamps start at the same fixed past date. This means started &lt;= closed
    /// holds, so the slot counts as not showing, and the first request is not throttled.
    /// </summary>
    DateTime RewardVideo_dtimeLastReq = new DateTime(2000, 1, 1);
    DateTime RewardVideo_dtimeLastStarted = new DateTime(2000, 1, 1);
    public DateTime RewardVideo_dtimeLastClosed = new DateTime(2000, 1, 1);
    /// <summary>
    /// Incremented on each close and set to -1 on each reward. Example: from 1, a close without
    /// reward gives 2; a reward gives -1 and the following close makes it 0.
    /// </summary>
    public int RewardVideo_nHeuristicClosedCount = 1;
    public static int RewardVideo_nMaxBonus = 25000;
    /// <summary>
    /// Minimum seconds between rewarded video requests. With the 12-second timer, after a request
    /// the next eligible tick comes at about 108 seconds, because 96 is still under 99.
    /// </summary>
    public static int RewardVideo_nLoadAdsIntervalRequirement = 99;
    /// <summary>
    /// Shared log for the rewarded video and banner paths. Only the load and failure handlers reset
    /// it at 1200 characters, so other events can push it past that until the next reset.
    /// </summary>
    public StringBuilder RewardVideo_strbdDebug = new StringBuilder(1024);

    /// <summary>
    /// Set by BannerTop_ReInit and by each banner load. Starting at the fixed past date makes the
    /// first timer tick rebuild the banner.
    /// </summary>
    DateTime BannerTop_dtimeLastManualReqHeuristic = new DateTime(2000, 1, 1);

    public void InitAds()
    {
        // When true, the platform flag and every unit id are overwritten before the platform
        // check; otherwise callers must set those fields before calling InitAds.
        bool IsTestMode = false; // false on release !!!!!!

        if (IsTestMode)
        {
            _bIsSupportedPlatform = true;
            _strAdAppId = "ca-app-pub-3940256099942544~3347511713";
            _strAdUnitId_RewardVideo = "ca-app-pub-3940256099942544/5224354917";
            _strAdUnitId_RewardVideoBk = "ca-app-pub-3940256099942544/5224354917";
            _strAdUnitId_Interstitial = "ca-app-pub-3940256099942544/1033173712";
            _strAdUnitId_Banner = "ca-app-pub-3940256099942544/6300978111";
        }

        // Unsupported platforms get no initialization, no event subscriptions and no timer.
        if (!_bIsSupportedPlatform)
            return;

        // RewardVideo Init
        MobileAds.Initialize(_strAdAppId);

        // Requests start on the main unit; the failure handler switches between main and backup.
        RewardVideo_strAdUnitIdCurrent = _strAdUnitId_RewardVideo;

        // Handlers are added with +=, so calling InitAds twice would register each one twice and
        // fire every callback twice.
        RewardVideo_rbvAd = RewardBasedVideoAd.Instance;
        RewardVideo_rbvAd.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RewardVideo_rbvAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        RewardVideo_rbvAd.OnAdOpening += HandleRewardBasedVideoOpened;
        RewardVideo_rbvAd.OnAdStarted += HandleRewardBasedVideoStarted;
        RewardVideo_rbvAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RewardVideo_rbvAd.OnAdClosed += HandleRewardBasedVideoClosed;
        RewardVideo_rbvAd.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // Start "Timer"
        _timerLoadAd.Cancel(false);
        // Repeats every 12000 ms, that is 12 seconds, calling _timerLoadAd_OnTimer on each tick.
        _timerLoadAd.Repeat(12000, _timerLoadAd_OnTimer);
    }

    /// <summary>
    /// Timer tick: a missing or cancelled token ends the tick. Any exception is passed to
    /// ExceptionManager, so it does not leave the callback.
    /// </summary>
    void _timerLoadAd_OnTimer(MyCancellationToken token)
    {
        try
        {
            if (token == null || token.IsCancellationRequested)
                return;

            this.RequestRewardBasedVideo();

            // Because BannerTop_ReInit stamps the time, a refresh happens at most once per five
            // minutes. Order matters: Hide and Request return early when BannerTop_inst is null,
            // so ReInit must create the new view first.
            if ((DateTime.Now - BannerTop_dtimeLastManualReqHeuristic).TotalMinutes >= 5)
            {
                this.BannerTop_ReInit();
                this.BannerTop_Hide();
                this.BannerTop_Request();
            }
        }
        catch (Exception e)
        {
            ExceptionManager.ProcessException(e);
        }
    }

    /// <summary>
    /// RewardVideo
    /// </summary>
    private RewardBasedVideoAd RewardVideo_rbvAd;
    private string RewardVideo_strAdUnitIdCurrent;

    bool IsRewardVideoLoaded()
    {
        // Short-circuits, so RewardVideo_rbvAd is never touched when the platform flag is false.
        bool bIsLoaded = this._bIsSupportedPlatform && this.RewardVideo_rbvAd.IsLoaded();
        return bIsLoaded;
    }

    public bool IsRewardVideoEnableToShow()
    {
        // Opening or starting a video stamps the start time and closing stamps the close time.
        // Example: opened at 10:00 and not yet closed means started > closed, so showing is
        // refused until the close arrives.
        bool boohEnabledToShow = this.IsRewardVideoLoaded() && RewardVideo_dtimeLastStarted <= RewardVideo_dtimeLastClosed;
        return boohEnabledToShow;
    }

    /// <summary>
    /// True only means Show was called; the reward itself arrives later through
    /// HandleRewardBasedVideoRewarded.
    /// </summary>
    public bool ShowRewardVideoAd()
    {
        if (!this.IsRewardVideoEnableToShow())
            return false;

        this.RewardVideo_rbvAd.Show();
        return true;
    }

    /// <summary>
    /// Four guards in order: the platform flag, an ad already loaded, a video currently open, and
    /// the request throttle.
    /// </summary>
    public void RequestRewardBasedVideo()
    {
        if (!this._bIsSupportedPlatform)
            return;

        if (RewardVideo_rbvAd.IsLoaded())
            return;

        if (RewardVideo_dtimeLastStarted > RewardVideo_dtimeLastClosed)
            return;

        // Example: last request at 10:00:00, now 10:01:30, so 90 seconds < 99 and the tick is
        // skipped.
        if (((TimeSpan)(DateTime.Now - RewardVideo_dtimeLastReq)).TotalSeconds < RewardVideo_nLoadAdsIntervalRequirement)
            return;

        // Stamped before LoadAd, so a request that later fails still counts toward the throttle.
        RewardVideo_dtimeLastReq = DateTime.Now;

        AdRequest request = new AdRequest.Builder().Build();

        RewardVideo_strbdDebug.Append("VReq: " + DateTime.Now.ToString("mm:ss") + ", ");
        // Uses whichever unit the failure handler last selected.
        this.RewardVideo_rbvAd.LoadAd(request, this.RewardVideo_strAdUnitIdCurrent);
    }

    /// <summary>
    /// Logs which unit succeeded, then restarts the throttle clock from the load time.
    /// </summary>
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        if (RewardVideo_strbdDebug.Length >= 1200)
            RewardVideo_strbdDebug.Length = 0;

        if (string.Equals(this._strAdUnitId_RewardVideo, RewardVideo_strAdUnitIdCurrent))
            RewardVideo_strbdDebug.Append("VLOkMain: " + DateTime.Now.ToString("mm:ss") + ", ");
        else
            RewardVideo_strbdDebug.Append("VLOkBk: " + DateTime.Now.ToString("mm:ss") + ", ");

        RewardVideo_dtimeLastReq = DateTime.Now;
        // After any success, the next request goes back to the main unit.
        RewardVideo_strAdUnitIdCurrent = this._strAdUnitId_RewardVideo;

        if (this._actcbRewardVideoLoaded != null)
            this._actcbRewardVideoLoaded();
    }

    /// <summary>
    /// Alternates units on each failure. Example: main fails, so the next request uses the backup;
    /// the backup fails, so the one after uses main again.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (RewardVideo_strbdDebug.Length >= 1200)
            RewardVideo_strbdDebug.Length = 0;

        if (string.Equals(this._strAdUnitId_RewardVideo, RewardVideo_strAdUnitIdCurrent))
        {
            RewardVideo_strbdDebug.Append("VLFailedMain: " + args.Message + ": " + DateTime.Now.ToString("mm:ss") + ", ");
            RewardVideo_strAdUnitIdCurrent = this._strAdUnitId_RewardVideoBk;
        }
        else
        {
            RewardVideo_strbdDebug.Append("VLFailedBk: " + args.Message + ": " + DateTime.Now.ToString("mm:ss") + ", ");
            RewardVideo_strAdUnitIdCurrent = this._strAdUnitId_RewardVideo;
        }

        // The listener gets the plugin's failure message unchanged.
        if (this._actcbRewardVideoLoadFailed != null)
            this._actcbRewardVideoLoadFailed(args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append("VOpen: " + DateTime.Now.ToString("mm:ss") + ", ");
        // Both the opened and the started event stamp this time, so either one alone blocks
        // showing and requesting until the close.
        RewardVideo_dtimeLastStarted = DateTime.Now;
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append("VStart: " + DateTime.Now.ToString("mm:ss") + ", ");
        RewardVideo_dtimeLastStarted = DateTime.Now;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append("VClose: " + DateTime.Now.ToString("mm:ss") + ", ");
        // This close time reopens IsRewardVideoEnableToShow and RequestRewardBasedVideo once it is
        // later than the start time.
        RewardVideo_dtimeLastClosed = DateTime.Now;
        ++RewardVideo_nHeuristicClosedCount;// positive means one time consecutive close

        if (this._actcbRewardVideoClosed != null)
            this._actcbRewardVideoClosed();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        RewardVideo_strbdDebug.Append("VRwOk: " + DateTime.Now.ToString("mm:ss") + ", ");
        // The Amount is passed on as a double exactly as the plugin reports it, together with the
        // Type string.
        RewardVideo_nHeuristicClosedCount = -1; // negative means Rewarded

        string type = args.Type;
        double amount = args.Amount;
        if (this._actcbRewardVideoRewarded != null)
            this._actcbRewardVideoRewarded(type, amount);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        // Only logged; the rewarded video state is not changed.
        RewardVideo_strbdDebug.Append("VLeftApp: " + DateTime.Now.ToString("mm:ss") + ", ");
    }

    /// <summary>
    /// Interstial
    /// </summary>
    public InterstitialAd _interstitial = null;// strict (not direct but via call) !!!!!!!!!!!!!!

    /// <summary>
    /// On a supported platform, RequestInterstitialAd must have run first, because _interstitial is
    /// null until then.
    /// </summary>
    public bool IsInterstitalLoaded()
    {
        bool bIsLoaded = this._bIsSupportedPlatform && this._interstitial.IsLoaded();
        return bIsLoaded;
    }

    public void ShowInterstitalAd()
    {
        // Only the platform flag is checked here; whether an ad is ready is reported by
        // IsInterstitalLoaded.
        if (!this._bIsSupportedPlatform)
            return;

        this._interstitial.Show();
    }

    /// <summary>
    /// Each call destroys any previous interstitial, including one loaded but not yet shown, and
    /// builds a new one with fresh handlers. Unlike ShowInterstitalAd, it does not check the
    /// platform flag.
    /// </summary>
    public void RequestInterstitialAd()
    {
        // Clean up before reusing
        if (_interstitial != null)
        {
            _interstitial.Destroy();
            _interstitial = null;
        }

        if (_interstitial == null)
        {
            _interstitial = new InterstitialAd(this._strAdUnitId_Interstitial);
            _interstitial.OnAdLoaded += InterstitialAd_HandleOnAdLoaded;
            _interstitial.OnAdFailedToLoad += InterstitialAd_HandleOnAdFailedToLoad;
            _interstitial.OnAdOpening += InterstitialAd_HandleOnAdOpened;
            _interstitial.OnAdClosed += InterstitialAd_HandleOnAdClosed;
            _interstitial.OnAdLeavingApplication += InterstitialAd_HandleOnAdLeavingApplication;
        }

        AdRequest request = new AdRequest.Builder().Build();
        // The outcome arrives later through InterstitialAd_HandleOnAdLoaded or
        // InterstitialAd_HandleOnAdFailedToLoad.
        _interstitial.LoadAd(request);
    }

    /// <summary>
    /// InterstitialAd
    /// </summary>
    public void InterstitialAd_HandleOnAdLoaded(object sender, EventArgs args)
    {
        if (this._actcbInterstitialLoaded != null)
            this._actcbInterstitialLoaded();
    }

    public void InterstitialAd_HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (this._actcbInterstitialLoadFailed != null)
            this._actcbInterstitialLoadFailed(args.Message);
    }

    /// <summary>
    /// Opened, closed and leaving events are subscribed but have no effect.
    /// </summary>
    public void InterstitialAd_HandleOnAdOpened(object sender, EventArgs args)
    {
    }

    public void InterstitialAd_HandleOnAdClosed(object sender, EventArgs args)
    {
    }

    public void InterstitialAd_HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Banner : https://developers.google.com/admob/unity/quick-start
    /// Banner : https://developers.google.com/admob/unity/banner
    /// </summary>
    private BannerView BannerTop_inst;

    /// <summary>
    /// Takes the field by ref so it can null the caller's field. With a null view it does nothing
    /// and logs nothing.
    /// </summary>
    private void Banner_SmartDestroy(ref BannerView bn, string strPrefix)
    {
        if (bn != null)
        {
            CMyGlobalData.GgAdmob_Handler.RewardVideo_strbdDebug.Append(strPrefix + ".Destroy: " + DateTime.Now.ToString("mm:ss") + ", ");
            bn.Destroy(); // This hasZombie in backend, but can not help, as we have to re-create due to global config, Position/Size are not settable here.
            bn = null;
        }
    }

    public void BannerTop_SmartDestroy()
    {
        this.Banner_SmartDestroy(ref this.BannerTop_inst, "BnTop");
    }

    /// <summary>
    /// Stamps the time first so the timer waits another five minutes. It then replaces any old view
    /// with a new top-positioned, standard-size banner. Nothing is loaded until BannerTop_Request
    /// is called.
    /// </summary>
    public void BannerTop_ReInit()
    {
        this.BannerTop_dtimeLastManualReqHeuristic = DateTime.Now;
        this.BannerTop_SmartDestroy();

        AdPosition newAdPos = AdPosition.Top;
        RewardVideo_strbdDebug.Append("BnTop.ReInit (Top): " + DateTime.Now.ToString("mm:ss") + ", ");

        this.BannerTop_inst = new BannerView(this._strAdUnitId_Banner, AdSize.Banner, newAdPos);
        this.BannerTop_inst.OnAdLoaded += this.BannerTop_HandleOnAdLoaded;
        this.BannerTop_inst.OnAdFailedToLoad += this.BannerTop_HandleOnAdFailedToLoad;
        this.BannerTop_inst.OnAdOpening += this.BannerTop_HandleOnAdOpened;
        this.BannerTop_inst.OnAdClosed += this.BannerTop_HandleOnAdClosed;
        this.BannerTop_inst.OnAdLeavingApplication += this.BannerTop_HandleOnAdLeavingApplication;
    }

    /// <summary>
    /// Hide, Show and both SetPos overloads follow the same pattern: they return when no view
    /// exists, otherwise they log and forward to the plugin.
    /// </summary>
    public void BannerTop_Request()
    {
        if (this.BannerTop_inst == null)
            return;

        AdRequest request = new AdRequest.Builder().Build();
        RewardVideo_strbdDebug.Append("BnTop.Req: " + DateTime.Now.ToString("mm:ss") + ", ");
        this.BannerTop_inst.LoadAd(request);
    }

    public void BannerTop_Hide()
    {
        if (this.BannerTop_inst == null)
            return;

        RewardVideo_strbdDebug.Append("BnTop.Hide: " + DateTime.Now.ToString("mm:ss") + ", ");
        this.BannerTop_inst.Hide();
    }

    public void BannerTop_Show()
    {
        if (this.BannerTop_inst == null)
            return;

        RewardVideo_strbdDebug.Append("BnTop.Show: " + DateTime.Now.ToString("mm:ss") + ", ");
        this.BannerTop_inst.Show();
    }

    public void BannerTop_SetPos(int nPos_x, int nPos_y)
    {
        if (this.BannerTop_inst == null)
            return;

        RewardVideo_strbdDebug.Append("BnTop.SPos (" + nPos_x + "," + nPos_y + "): " + DateTime.Now.ToString("mm:ss") + ", ");
        this.BannerTop_inst.SetPosition(nPos_x, nPos_y);
    }

    /// <summary>
    /// Preset-position overload; the other overload takes explicit x and y values.
    /// </summary>
    public void BannerTop_SetPos(AdPosition adPos)
    {
        if (this.BannerTop_inst == null)
            return;

        RewardVideo_strbdDebug.Append("BnTop.SPos (" + adPos.ToString() + "): " + DateTime.Now.ToString("mm:ss") + ", ");
        this.BannerTop_inst.SetPosition(adPos);
    }

    /// <summary>
    /// BannerTop
    /// </summary>
    public void Banner_HandleOnAdLoaded(ref BannerView bn, string strPrefix, object sender, EventArgs args)
    {
        if (RewardVideo_strbdDebug.Length >= 1200)
            RewardVideo_strbdDebug.Length = 0;

        RewardVideo_strbdDebug.Append(strPrefix + ".LoadOk: " + DateTime.Now.ToString("mm:ss") + ", ");
        // A successful load also pushes the timer's next rebuild five minutes past the load time.
        this.BannerTop_dtimeLastManualReqHeuristic = DateTime.Now; // Timer won't clean this first one
    }

    /// <summary>
    /// Each BannerTop_Handle* wrapper forwards to a shared Banner_* helper with the top banner
    /// field and the "BnTop" log prefix.
    /// </summary>
    public void BannerTop_HandleOnAdLoaded(object sender, EventArgs args)
    {
        this.Banner_HandleOnAdLoaded(ref this.BannerTop_inst, "BnTop", sender, args);
    }

    public void Banner_HandleOnAdFailedToLoad(ref BannerView bn, string strPrefix, object sender, AdFailedToLoadEventArgs args)
    {
        if (RewardVideo_strbdDebug.Length >= 1200)
            RewardVideo_strbdDebug.Length = 0;

        // A failure only logs. No retry happens here; the next attempt comes from the timer's
        // rebuild five minutes after the last BannerTop_ReInit.
        RewardVideo_strbdDebug.Append(strPrefix + ".LoadFailed: " + args.Message + ": " + DateTime.Now.ToString("mm:ss") + ", ");
    }

    public void BannerTop_HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        this.Banner_HandleOnAdFailedToLoad(ref this.BannerTop_inst, "BnTop", sender, args);
    }

    public void Banner_HandleOnAdOpened(ref BannerView bn, string strPrefix, object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append(strPrefix + ".Open: " + DateTime.Now.ToString("mm:ss") + ", ");
    }

    public void BannerTop_HandleOnAdOpened(object sender, EventArgs args)
    {
        this.Banner_HandleOnAdOpened(ref this.BannerTop_inst, "BnTop", sender, args);
    }

    public void Banner_HandleOnAdClosed(ref BannerView bn, string strPrefix, object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append(strPrefix + ".Close: " + DateTime.Now.ToString("mm:ss") + ", ");
    }

    public void BannerTop_HandleOnAdClosed(object sender, EventArgs args)
    {
        this.Banner_HandleOnAdClosed(ref this.BannerTop_inst, "BnTop", sender, args);
    }

    public void Banner_HandleOnAdLeavingApplication(ref BannerView bn, string strPrefix, object sender, EventArgs args)
    {
        RewardVideo_strbdDebug.Append(strPrefix + ".LeftApp: " + DateTime.Now.ToString("mm:ss") + ", ");
    }

    public void BannerTop_HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        this.Banner_HandleOnAdLeavingApplication(ref this.BannerTop_inst, "BnTop", sender, args);
    }
}
