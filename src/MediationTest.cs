/*
 * Drives a test screen for ad mediation: a dropdown lists named ad networks, and choosing one
 * passes that network's banner, interstitial and rewarded IDs to a GoogleAdsProvider through Init.
 * Start resets the button labels, subscribes to the provider's events and builds the dropdown, in
 * that order. Provider events flow back to update the interstitial and rewarded button labels,
 * reapply the stored banner visibility and append to an on-screen log. UI buttons call the public
 * Show and Hide methods, and named navigation buttons move the banner to a screen corner or edge.
 */
using FenveFen;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class MediationTest : MonoBehaviour
{
    public Text inter_btn_lbl;
    public Text rewarded_btn_lbl;
    public Text banner_lbl;
    public Text logger;

    private Dropdown dropdown;
    public UnityEngine.UI.Button[] navi_buttons;    

    /// <summary>
    /// Desired banner state. ShowBanner flips it, and it is reapplied whenever the provider reports
    /// a banner event with true.
    /// </summary>
    private bool banner_visible = false;

    IAdProvider ad_provider = new GoogleAdsProvider();
    const string admob_test_banner = "ca-app-pub-3940256099942544/6300978111";
    const string admob_test_interstitial = "ca-app-pub-3940256099942544/4411468910";
    const string admob_test_rewarded = "ca-app-pub-3940256099942544/5224354917";
    //for test purpose only! never post this ID in published app!!!
    const string leadbolt_interstitial = "LEADBOLT_INTERSTITIAL_ID";
    //for test purpose only! never post this ID in published app!!!
    const string leadbolt_rewarded = "LEADBOLT_REWARDED_ID";
    /// <summary>
    /// Maps each dropdown label to its ad unit IDs. SetOptions fills empty banner and interstitial
    /// IDs in place with the AdMob test constants, so the "AdMob" entry ends up with all three test
    /// IDs, while empty rewarded IDs stay empty.
    /// </summary>
    Dictionary<string, AdID> AdNetworkParams = new Dictionary<string, AdID> {
        { "AdMob", new AdID(string.Empty,string.Empty, admob_test_rewarded) },
        { "MobFoxSDK", new AdID("MOBFOXSDK_BANNER_ID","MOBFOXSDK_INTERSTITIAL_ID") },
        { "MobFox_c", new AdID("MOBFOX_C_BANNER_ID","MOBFOX_C_INTERSTITIAL_ID") },
        { "InMobi_p", new AdID("INMOBI_P_BANNER_ID", "INMOBI_P_INTERSTITIAL_ID") },
        { "InMobi_c", new AdID("INMOBI_C_BANNER_ID", "INMOBI_C_BANNER_ID") },
        { "InMobi_c_test", new AdID("INMOBI_C_BANNER_ID", "INMOBI_C_TEST_INTERSTITIAL_ID",
         "INMOBI_C_TEST_REWARDED_ID") },        
        { "InMobi_c_live", new AdID("INMOBI_C_LIVE_BANNER_ID", "INMOBI_C_LIVE_INTERSTITIAL_ID",
         "INMOBI_C_LIVE_REWARDED_ID") },
        { "InMobi_git", new AdID("INMOBI_GIT_BANNER_ID", "INMOBI_GIT_INTERSTITIAL_ID") },
        { "ChartBoost", new AdID(string.Empty, "CHARTBOOST_INTERSTITIAL_ID") },
        { "ChartBoost_Live", new AdID(string.Empty, "CHARTBOOST_LIVE_INTERSTITIAL_ID") },
        { "ChartBoost_p", new AdID(string.Empty, "CHARTBOOST_P_INTERSTITIAL_ID") },
        { "UnityAds_c", new AdID(string.Empty, "UNITYADS_C_INTERSTITIAL_ID") },
        { "Vungle_p", new AdID(string.Empty, "VUNGLE_P_INTERSTITIAL_ID") },
        { "Vungle_c", new AdID(string.Empty, "VUNGLE_C_INTERSTITIAL_ID", "VUNGLE_C_REWARDED_ID") },
        { "Vungle_p2", new AdID(string.Empty, "VUNGLE_P2_INTERSTITIAL_ID") },
        { "Vungle_c2", new AdID(string.Empty, "VUNGLE_C2_INTERSTITIAL_ID") },
		{ "AdColonySDK", new AdID(string.Empty, "ADCOLONYSDK_INTERSTITIAL_ID") },
		{ "FB_c", new AdID("FB_C_BANNER_ID","FB_C_INTERSTITIAL_ID","FB_C_REWARDED_ID") },
        { "FB_Test", new AdID("FB_TEST_BANNER_ID","FB_TEST_INTERSTITIAL_ID","FB_TEST_REWARDED_ID") },
        { "Kidoz", new AdID("KIDOZ_BANNER_ID","KIDOZ_INTERSTITIAL_ID","KIDOZ_REWARDED_ID") },
        { "Kidoz Fishing", new AdID("KIDOZ_FISHING_BANNER_ID","KIDOZ_FISHING_INTERSTITIAL_ID") },
    };

    public static string[] vungle_placements = new string[] { "VUNGLE_PLACEMENT_ID_1", "VUNGLE_PLACEMENT_ID_2", "VUNGLE_PLACEMENT_ID_3" };

    private void Awake()
    {
        // Takes the first Dropdown found on this object or its children. If none exists,
        // SetOptions and OnDropdownChange do nothing.
        dropdown = GetComponentInChildren<Dropdown>();
        if (navi_buttons != null)
        {
            for (int i = 0; i < navi_buttons.Length; i++)
            {
                UnityEngine.UI.Button btn = navi_buttons[i];
                // Buttons are matched by GameObject name, and a name outside these six gets no
                // listener.
                switch (btn.name)
                {
                    case "TopLeft":
                        btn.onClick.AddListener(ToTopLeft);
                        break;
                    case "TopCenter":
                        btn.onClick.AddListener(ToTopCenter);
                        break;
                    case "TopRight":
                        btn.onClick.AddListener(ToTopRoght);
                        break;
                    case "BottomLeft":
                        btn.onClick.AddListener(ToBottomLeft);
                        break;
                    case "BottomCenter":
                        btn.onClick.AddListener(ToBottomCenter);
                        break;
                    case "BottomRight":
                        btn.onClick.AddListener(ToBottomRoght);
                        break;
                }
            }
        }
    }

    void OnEnable()
    {
        // Ensures a DelayedCallHandler exists, attaching one to this object only when no instance
        // is registered yet.
        if (DelayedCallHandler.Instance == null)
        {
            gameObject.AddComponent<DelayedCallHandler>();
        }
    }

    private void InitProvider()
    {
        if (ad_provider != null)
        {
            ad_provider.OnInterstitialEvent += OnInterstitialEvent;
            ad_provider.OnRewardedEvent += OnRewardedEvent;
            ad_provider.OnMessageLogged += OnMessageLogged;
            ad_provider.OnBannerEvent += Ad_provider_OnBannerEvent;
        }
    }

    private void Ad_provider_OnBannerEvent(AdNetwork arg1, bool arg2)
    {
        // Reapplies the stored visibility when the event reports true, so a banner that arrives
        // while banner_visible is false is hidden again.
        if (arg2 && ad_provider != null)
        {
            ad_provider.ShowBannerAd(banner_visible);
        }
    }

    private void OnInterstitialEvent(AdNetwork arg1, bool arg2)
    {
        EnableInterButton(arg2);
    }

    private void OnRewardedEvent(AdNetwork arg1, bool arg2)
    {
        EnableRewardedButton(arg2);
    }
    
    private void SetOptions()
    {
        if (dropdown != null)
        {
            var list = new List<Dropdown.OptionData>
            {
                new Dropdown.OptionData("None")
            };

            // Each entry is patched before its key becomes an option, so index 0 is always "None"
            // and every later index holds one dictionary key.
            foreach (var item in AdNetworkParams)
            {
                if (String.IsNullOrEmpty(item.Value.banner_id)) { item.Value.banner_id = MediationTest.admob_test_banner; }
                if (String.IsNullOrEmpty(item.Value.inter_id)) { item.Value.inter_id = MediationTest.admob_test_interstitial; }
                list.Add(new Dropdown.OptionData(item.Key));
            }

            dropdown.ClearOptions();
            dropdown.AddOptions(list);
        }
    }

    void Start()
    {
        // Labels start in the loading state and switch only when the provider raises interstitial
        // or rewarded events.
        EnableInterButton(false);
        EnableRewardedButton(false);
        InitProvider();
        SetOptions();
    }

    private void OnMessageLogged(string message, bool error = false)
    {
        if (logger != null)
        {
            CheckLoggerLength();
            // Trimming happens before appending, so the text can exceed 16000 characters by the
            // newest line.
            logger.text += DateTime.Now.ToLongTimeString() + " " + message + '\n';
        }
        Debug.Log(message);
    }

    private void CheckLoggerLength()
    {
        // Example: at 16001 characters the first 6000 are dropped, leaving 10001, so trimming runs
        // again only after several thousand more characters of log.
        if (logger.text.Length > 16000)
        {
            logger.text = logger.text.Remove(0, 6000);
        }
    }

    public void ShowInter()
    {
        if (ad_provider != null)
        {
            ad_provider.ShowInterstitialAd();
        }
    }

    public void ShowRewarded()
    {
        if (ad_provider != null)
        {
            ad_provider.ShowRewardedAd();
        }
    }

    public void ShowBanner()
    {
        if (ad_provider != null)
        {
            // Each call flips the state, so the same button alternates between show and hide, and
            // the label then offers the opposite action.
            banner_visible = !banner_visible;
            ad_provider.ShowBannerAd(banner_visible);
            UpdateBannerLabel(banner_visible);
        }
    }

    void ToTopLeft()
    {
        RepositionBanner(AdsInterop.AdPosition.Top_Left);
    }

    void ToTopCenter()
    {
        RepositionBanner(AdsInterop.AdPosition.Top_Centered);
    }

    void ToTopRoght()
    {
        RepositionBanner(AdsInterop.AdPosition.Top_Right);
    }

    void ToBottomLeft()
    {
        RepositionBanner(AdsInterop.AdPosition.Bottom_Left);
    }

    void ToBottomCenter()
    {
        RepositionBanner(AdsInterop.AdPosition.Bottom_Centered);
    }

    void ToBottomRoght()
    {
        RepositionBanner(AdsInterop.AdPosition.Bottom_Right);
    }

    void RepositionBanner(AdsInterop.AdPosition pos)
    {
        if (ad_provider != null)
        {
            // Every position button requests the same standard 320x50 size, and only the position
            // differs.
            ad_provider.RefreshBannerAd(pos, AdsInterop.AdSize.Standard_banner_320x50);
        }
    }

    void UpdateBannerLabel(bool ad_visible)
    {
        if (banner_lbl != null)
        {
            banner_lbl.text = (ad_visible ? "Hide" : "Show") + " banner";
        }
    }

    public void HideBanner()
    {
        if (ad_provider != null)
        {
            ad_provider.ShowBannerAd(false);
        }
    }

    void EnableInterButton(bool param)
    {
        // Unity's implicit bool check is false for an unassigned or destroyed Text, so the label
        // update is skipped.
        if (inter_btn_lbl)
        {
            inter_btn_lbl.text = param ? "Show inter" : "Inter is loading";
        }
    }

    void EnableRewardedButton(bool param)
    {
        if (rewarded_btn_lbl)
        {
            rewarded_btn_lbl.text = param ? "Show rewarded" : "Rewarded is loading";
        }
    }

    public void OnDropdownChange(int val)
    {
        // Index 0 is the "None" option and is ignored. Any other in-range index is resolved by its
        // label text to a key of AdNetworkParams.
        if (dropdown != null && val > 0 && val < dropdown.options.Count)
        {
            SetProviderParams(dropdown.options[val].text);
        }
    }

    private void SetProviderParams(string net)
    {
        Debug.Log("SetAdmobParams for " + net);

        // A label with no matching entry is ignored, so the provider is not reinitialised and the
        // labels keep their state.
        if (ad_provider != null && AdNetworkParams.ContainsKey(net))
        {
            EnableInterButton(false);
            EnableRewardedButton(false);
            // The provider lists the parameters it needs. Each one is matched to an ID by whether
            // its enum name contains BANNER_ID, INTERSTITIAL_ID or REWARDED_ID.
            ProviderParams[] pars = ad_provider.GetNecessaryParams();
            AdID pars_values = AdNetworkParams[net];
            Dictionary<ProviderParams, string> par_table = new Dictionary<ProviderParams, string>();
            bool inter_added = false;
            bool bann_added = false;
            bool rewarded_added = false;

            for (int i = 0; i < pars.Length; i++)
            {
                ProviderParams par = pars[i];
                string pr_name = par.ToString();
                string banner = pars_values.banner_id;
                // Each ID kind goes only to the first matching parameter, and an empty ID adds
                // nothing. For example, a network built with two arguments sends no rewarded
                // parameter.
                if (!bann_added && pr_name.Contains("BANNER_ID") && !String.IsNullOrEmpty(banner))
                {
                    par_table.Add(par, banner);
                    bann_added = true;
                }
                string inter = pars_values.inter_id;
                if (!inter_added && pr_name.Contains("INTERSTITIAL_ID") && !String.IsNullOrEmpty(inter))
                {
                    par_table.Add(par, inter);
                    inter_added = true;
                }
                string rewarded = pars_values.rewarded_id;
                if (!rewarded_added && pr_name.Contains("REWARDED_ID") && !String.IsNullOrEmpty(rewarded))
                {
                    par_table.Add(par, rewarded);
                    rewarded_added = true;
                }
            }

            // The buttons were reset to loading above, so they show ready again only after the
            // reinitialised provider raises its events.
            ad_provider.Init(true, true, false, par_table);
        }
    }

    public void GoToGame()
    {
        // Hides the banner first, then removes this test object and loads the scene named by
        // Scenes.InitScene.
        HideBanner();
        Destroy(gameObject);
        SceneManager.LoadScene(Scenes.InitScene.ToString());
    }

    public class AdID
    {
        public string banner_id;
        public string inter_id;
        public string rewarded_id;

        /// <summary>
        /// rewarded defaults to an empty string, so entries built with two arguments carry no
        /// rewarded ID.
        /// </summary>
        public AdID(string banner, string inter, string rewarded = "")
        {
            this.banner_id = banner;
            this.inter_id = inter;
            this.rewarded_id = rewarded;
        }
    }
}
