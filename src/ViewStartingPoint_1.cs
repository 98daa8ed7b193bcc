/*
 * Drives the hub scene shown between mini-games. Start sets up the gift animation, shows the
 * preview for the stage in Progress.miniGames.CurentMiniGames and starts looping music. On a first
 * visit a free gift plays. After that, stages 2, 3 and 5 check whether the needed item is owned,
 * can be bought with stars, or must come from a real purchase or a rewarded ad offered on a
 * projector panel. Audio end events chain the steps through the shared tmpSound field, and
 * once-only flags guard the gift, purchase and projector steps. Most paths end in
 * AfterBtnPlayClick or ReplayScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenveFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ViewStartingPoint_1: MonoBehaviour {
	public MessageView messageView;
	public GameObject Background1;
	public GameObject Background2;
	public GameObject PreviewMiniGame1;
	public GameObject PreviewMiniGame2;
	public GameObject PreviewMiniGame3;
	public GameObject PreviewMiniGame4;
	public GameObject PreviewMiniGame5;
	public GameObject PreviewFinish;
	/// <summary>
	/// Matched against Progress.game.thief by GameObject name; in stage 2 only the first match is
	/// activated.
	/// </summary>
	public List<GameObject> fanElemens = new List<GameObject>();
	/// <summary>
	/// Thief-specific backdrops, also matched by name to Progress.game.thief; OffPreView hides all
	/// of them first.
	/// </summary>
	public List<GameObject> backs = new List<GameObject> ();
	public OnObject Gift;
	public Spine.Unity.SkeletonGraphic animGift;
	[Header ("Proector")]
	public OnObject proector;
	public Button YesProector;
	public Button NoProector;

	AudioClip music;
	AudioClip soundStartMiniGame1;
	AudioClip soundStartMiniGame2;
	AudioClip soundStartMiniGame3;
	AudioClip soundStartMiniGame4;
	AudioClip soundStartMiniGame5;
	AudioClip sGift;
	AudioClip sFire;
	AudioClip sTakeLype;

	/// <summary>
	/// Skin chosen for the gift skeleton by OpenGift or BuyMega before the OpenBox animation plays.
	/// </summary>
	Spine.Skin skin;

	/// <summary>
	/// Set while the free first-visit gift is open; State_Event uses it to award one silver item
	/// when the box animation signals its end.
	/// </summary>
	bool ShowLypeGift;
	/// <summary>
	/// Last one-shot sound started here; its AudioPlayEnded handlers advance the flow, and the
	/// projector buttons stop it early.
	/// </summary>
	private SFXManagerItemBase_PlayOnce tmpSound;

	/// <summary>
	/// Static, so it keeps its value across scene reloads: true once stage 1 has picked a thief,
	/// which stops stage 1 from picking again until stage 6 clears it.
	/// </summary>
	public static bool catchCheat = false;
	/// <summary>
	/// Starts with an empty delegate so invoking it with no subscribers does not throw.
	/// </summary>
	public static Action OnShowPreviewMiniGame = delegate {

     };


	/// <summary>
	/// Each subscription here is undone in OnDisable; billing events are added later, only when a
	/// real purchase starts.
	/// </summary>
	void OnEnable(){
		ViewStartingPoint_1.OnShowPreviewMiniGame += ShowMiniGamesPreview;
		Character.OnCharacterReady += LoadNextScene;
		MessageView.OnBtnPlayClick += AfterBtnPlayClick;
		YesProector.onClick.AddListener (OnBtnYesProectorClick);
		NoProector.onClick.AddListener (OnBtnNoProectorClick);
		MessageView.OnNoShopReal += NoShopReal;
		MessageView.OnYesShopReal += YesShopReal;
	}



	void OnDisable(){
		ViewStartingPoint_1.OnShowPreviewMiniGame -= ShowMiniGamesPreview;
		Character.OnCharacterReady -= LoadNextScene;
		MessageView.OnBtnPlayClick -= AfterBtnPlayClick;
		YesProector.onClick.RemoveAllListeners ();
		NoProector.onClick.RemoveAllListeners ();
		MessageView.OnNoShopReal -= NoShopReal;
		MessageView.OnYesShopReal -= YesShopReal;
		// Billing handlers are removed only if YesShopReal added them.
		if (billing_subscribed) {
			BillingManager.OnPurchaseSucceded -= this.OnPurchaseScceded;
			BillingManager.OnPurchaseFailure -= this.NoBuyMega;
			BillingManager.OnPurchaseCancelled -= this.OnPurchaseCancelled;
			billing_subscribed = false;
		}
		animGift.AnimationState.Event -= State_Event;
	}

	/// <summary>
	/// Prevents a double subscription when the purchase offer is accepted more than once.
	/// </summary>
	bool billing_subscribed = false;
	/// <summary>
	/// Only SKU_ADMOB is handled here; results for other products are ignored.
	/// </summary>
	private void OnPurchaseScceded(BillingManager.Products prod, bool is_consumable) {
		if (prod == BillingManager.Products.SKU_ADMOB) {
			BuyMega ();
		}
	}
	private void OnPurchaseCancelled(BillingManager.Products prod, bool is_consumable) {
		if (prod == BillingManager.Products.SKU_ADMOB) {
			NoBuyMega ();
		}
	}

	/// <summary>
	/// Gift is activated around the subscription to animGift's event and hidden again before the
	/// preview logic decides whether to show it.
	/// </summary>
	IEnumerator Start(){
		ShowGift (true);
		animGift.AnimationState.Event += State_Event;
		ShowGift (false);
		// Runs before the clips below are loaded, so sGift and sFire are still null at this point.
		// ShowMiniGamesPreview fetches its gift sound directly, and State_Event checks sFire for
		// null.
		ShowMiniGamesPreview ();

		sGift = AudioConfig.instance.GetGameSound ("Gif");
		sFire = AudioConfig.instance.GetGameSound ("Р_27");
		sTakeLype = AudioConfig.instance.GetSound ("p-132");

		music = AudioConfig.instance.GetMusic ("Loop 5 song_5");


		soundStartMiniGame1 = AudioConfig.instance.GetSound ("p-88");
		soundStartMiniGame2 = AudioConfig.instance.GetSound ("p-96");

		// Looping music started at 70 percent volume.
		SFXManagerItemBase_PlayLoop tmpm = SFXManager.Instance.PlayLoopAudio (PlayAudioType.Music, music);
		tmpm.SetVolumePercentage (70);

		yield return null;
	}

	/// <summary>
	/// Decides whether the next mini-game needs an item: stages 2 and 3 need the silver item, stage
	/// 5 the current thief's object, and other stages go straight to AfterBtnPlayClick. An owned
	/// item skips ahead, and a star purchase plays a sound and then opens the gift. With no item
	/// and too few stars, a prompt plays and then the real-money shop is offered.
	/// </summary>
	void ShopLypeObject(){
		if (Progress.miniGames.CurentMiniGames == 2 || Progress.miniGames.CurentMiniGames == 3) {
			switch (IsPlayForLype ()) {
			case ObjectShop.None:
				tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-123"));
				tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded3;
				break;
			case ObjectShop.Buy:
				tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-121"));
				tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded2;
				break;
			case ObjectShop.Is:
				AfterBtnPlayClick (3);
				break;
			default:
				break;
			}



		} else if (Progress.miniGames.CurentMiniGames == 5) {
			switch (IsThiefsObject ()) {
			case ObjectShop.None:
				tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-124"));
				tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded3;
				break;
			case ObjectShop.Buy:
				tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-122"));
				tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded2;
				break;
			case ObjectShop.Is:
				AfterBtnPlayClick (3);
				break;
			default:
				break;
			}
		} else {
			AfterBtnPlayClick (3);
		}
	}


	/// <summary>
	/// Rewarded ad finished: both ad handlers are removed so a later close event cannot trigger
	/// ReplayScene, and the reward is the gift.
	/// </summary>
	void AdsInterop_OnRewardedCompleted(){
		RewardComplite = true;
		ManagerGoogle.OnRewardedClosed -= RewardedClosed;
		ManagerGoogle.OnRewardedComplete -= AdsInterop_OnRewardedCompleted;
		OpenGift ();
	}

	bool RewardComplite;
	/// <summary>
	/// Closing the ad without completing it replays the scene; after completion this handler has
	/// already been removed.
	/// </summary>
	void RewardedClosed(){
		if (!RewardComplite) {
			ManagerGoogle.OnRewardedClosed -= RewardedClosed;
			ManagerGoogle.OnRewardedComplete -= AdsInterop_OnRewardedCompleted;
			ReplayScene ();
		}
	}

	/// <summary>
	/// Player accepted the real-money offer; the result arrives through the three billing handlers.
	/// </summary>
	void YesShopReal(){

		if(!billing_subscribed) {
			BillingManager.OnPurchaseSucceded += this.OnPurchaseScceded;
			BillingManager.OnPurchaseFailure += this.NoBuyMega;
			BillingManager.OnPurchaseCancelled += this.OnPurchaseCancelled;
			billing_subscribed = true;
		}

		BillingManager.Instance.Purchase(BillingManager.Products.SKU_ADMOB);
	}

	void ShowShopReal(){
		messageView.ShowShopReal ();
	}

	bool OneBuyMega;
	/// <summary>
	/// Runs at most once per scene instance, since OneBuyMega is never reset here. It shows the
	/// all-items gift, turns off ads, unlocks everything through BuyALL and continues the flow
	/// after CloseBox.
	/// </summary>
	void BuyMega(){
		if (!OneBuyMega) {
			OneBuyMega = true;
		} else {
			return;
		}
		ShowGift (true);
		if (ManagerGoogle.Instance != null) {
			ManagerGoogle.Instance.DisableAdmob ();
			ManagerGoogle.Instance.HideSmallBanner (true);
		}
		tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-135"));
		skin = animGift.Skeleton.data.FindSkin ("AllGifts");
		animGift.Skeleton.SetSkin (skin);

		SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, sGift);

		animGift.AnimationState.SetAnimation (0, "OpenBox", false);
		StartCoroutine (CloseBox ());
		BuyALL ();
	}

	/// <summary>
	/// Failure and cancellation both fall back to the rewarded-ad offer.
	/// </summary>
	void NoBuyMega(){
		ProectorShow ();
	}

	/// <summary>
	/// Declining the purchase shows the projector offer if the ad manager has an ad ready, or if
	/// there is no ad manager at all. If a manager exists but no ad is ready, the scene is
	/// replayed.
	/// </summary>
	void NoShopReal(){
		if (ManagerGoogle.Instance != null) {
			if (ManagerGoogle.Instance.IsRewardedReady ()) {
				ProectorShow ();
			} else {
				ReplayScene ();
			}
		} else {
			ProectorShow ();
		}


	}

	/// <summary>
	/// Marks all five thief items bought, their objects available, and Gold bought; Gold.Bought
	/// makes IsPlayForLype return Is on every later check.
	/// </summary>
	void BuyALL(){
		Progress.shop.Batman.Bought = true;
		Progress.shop.Clown.Bought = true;
		Progress.shop.Dog.Bought = true;
		Progress.shop.Giraffe.Bought = true;
		Progress.shop.Raccoon.Bought = true;
		Progress.thiefs.Batman.ObjectAvailable = true;
		Progress.thiefs.Clown.ObjectAvailable = true;
		Progress.thiefs.Dog.ObjectAvailable = true;
		Progress.thiefs.Giraffe.ObjectAvailable = true;
		Progress.thiefs.Raccoon.ObjectAvailable = true;
		Progress.shop.Gold.Bought = true;
		PanelLype.OnUpdateStars ();
	}

	bool oneGift;
	/// <summary>
	/// Guarded by oneGift so repeated triggers award at most once per scene instance.
	/// </summary>
	void OpenGift(){
		if (!oneGift) {
			oneGift = true;
		} else {
			return;
		}

		// Stage 5 gives the current thief's object with a matching skin; other stages add one
		// silver item.
		if (Progress.miniGames.CurentMiniGames == 5) {
			switch (Utils.GetCurrentThiefs ()) {
			case Thief.Clown:
				skin = animGift.Skeleton.data.FindSkin ("Mask");
				break;
			case Thief.Raccoon:
				skin = animGift.Skeleton.data.FindSkin ("HandCuffs");
				break;
			case Thief.Batman:
				skin = animGift.Skeleton.data.FindSkin ("Grid");
				break;
			case Thief.Giraffe:
				skin = animGift.Skeleton.data.FindSkin ("Mirror");
				break;
			case Thief.Dog:
				skin = animGift.Skeleton.data.FindSkin ("Awl");
				break;
			// For Thief.None the skin keeps whatever value it last had.
			case Thief.None:
				break;
			default:
				break;
			}

			// Unlocks the item for Progress.game.thief whichever skin was chosen above.
			Progress.shop.GetShopItem (Progress.game.thief).Bought = true;
			Progress.thiefs.GetThief (Progress.game.thief).ObjectAvailable = true;
			if (sGift != null) {
				SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, sGift);
			}
			ShowGift (true);

			animGift.Skeleton.SetSkin (skin);
			animGift.AnimationState.SetAnimation (0, "OpenBox", false);
		} else {
			ShowGift (true);
			Progress.shop.Silver.count++;
			PanelLype.OnUpdateStars ();
			skin = animGift.Skeleton.data.FindSkin ("SimpleMagnify");
			animGift.Skeleton.SetSkin (skin);
			SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, sGift);
			SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, sTakeLype);
			animGift.AnimationState.SetAnimation (0, "OpenBox", false);
		}
		StartCoroutine (CloseBox ());
	}

	/// <summary>
	/// Keeps the opened box on screen for 4.16 seconds, then hides it and starts the stage's
	/// lead-in.
	/// </summary>
	IEnumerator CloseBox(){
		yield return new WaitForSeconds (4.16f);
		ShowGift (false);
		AfterBtnPlayClick (3);
	}

	bool oneProector;
	/// <summary>
	/// Shows the rewarded-ad projector once per scene instance. On its first ever showing, Yes
	/// stays disabled until the intro sound ends; TmpSound_AudioPlayEnded12 then plays a hint,
	/// blinks the button and records the tutorial as seen.
	/// </summary>
	void ProectorShow(){
		if (!oneProector) {
			oneProector = true;
		} else {
			return;
		}
		// Stops the shop dialog's sound so the projector prompt does not overlap it.
		if (messageView.tmpSound != null) {
			messageView.tmpSound.Dectivate ();
		}
		tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-126"));
		ShowProject (true);
		if (!Progress.tutorial.isTutorialPlayVideo) {
			tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded12;
			YesProector.enabled = false;
		} else {
			YesProector.enabled = true;
		}
	}

	/// <summary>
	/// Declining the ad plays a stage-specific line; ReplayScene runs when it ends.
	/// </summary>
	void OnBtnNoProectorClick(){
		ShowProject (false);
		if (tmpSound != null) {
			tmpSound.Dectivate ();
		}
		if (Progress.miniGames.CurentMiniGames == 5) {
			tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-134"));
		} else {
			tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-133"));
		}
		tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded4;
	}

	void OnBtnYesProectorClick(){
		if (tmpSound != null) {
			tmpSound.Dectivate ();
		}
		ShowProject (false);
		// Without an ad manager the reward is skipped and the stage starts directly.
		if (ManagerGoogle.Instance != null) {
			ManagerGoogle.OnRewardedClosed += RewardedClosed;
			ManagerGoogle.OnRewardedComplete += AdsInterop_OnRewardedCompleted;
			ManagerGoogle.Instance.ShowRewardedVideoAd (false);
		} else {
			AfterBtnPlayClick (3);
		}
	}

	/// <summary>
	/// OpenBoxAnimStop awards the free silver only while ShowLypeGift is set and the gift flag is
	/// still false; LightAnimSound plays the fire sound.
	/// </summary>
	void State_Event (Spine.TrackEntry trackEntry, Spine.Event e) {
		if (e.data.name == "OpenBoxAnimStop") {
			if (ShowLypeGift && !Progress.game.isGift) {
				Progress.shop.Silver.count++;
				PanelLype.OnUpdateStars ();
				ShowGift (false);
				ShowLypeGift = false;
			}
		}else if(e.data.name == "LightAnimSound"){
			if (sFire != null) {
				SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, sFire);
			} else {
				Debug.Log ("Null!!!!!!!!!!!!!!!!");
			}
		}
	}


	void ShowGift(bool visible){
		Gift.gameObject.SetActive (visible);
	}
	void ShowProject(bool visible){
		proector.gameObject.SetActive (visible);
	}

	void TmpSound_AudioPlayEnded4 ()
	{
		tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded4;
		ReplayScene ();
	}


	/// <summary>
	/// Final step of the free gift: marks it received so ShowMiniGamesPreview skips it on later
	/// visits, then runs the item check.
	/// </summary>
	private void TmpSound_AudioPlayEnded ()
	{
		tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded;
		Progress.game.isGift = true;

		ShopLypeObject ();
	}

	/// <summary>
	/// First step after the gift sound: plays a follow-up line whose end leads to
	/// TmpSound_AudioPlayEnded.
	/// </summary>
	private void TmpSound_AudioPlayEnded1 ()
	{
		tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-119"));
		tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded;
	}

	/// <summary>
	/// The prompt for a missing item has ended, so the real-money shop is offered.
	/// </summary>
	private void TmpSound_AudioPlayEnded3 ()
	{
		tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded3;
		ShowShopReal ();
	}

	/// <summary>
	/// The star purchase sound has ended, so the gift opens.
	/// </summary>
	private void TmpSound_AudioPlayEnded2 ()
	{
		tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded2;
		OpenGift ();
	}
	private void TmpSound_AudioPlayEnded12(){
		tmpSound.AudioPlayEnded -= TmpSound_AudioPlayEnded12;
		tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetSound ("p-127"));
		StartCoroutine (messageView.Blick (YesProector.transform, messageView.curve));
		Progress.tutorial.isTutorialPlayVideo = true;
		YesProector.enabled = true;
	}
		

	/// <summary>
	/// In stage 1, unless a thief was already chosen, picks Progress.game.thief; it then activates
	/// the preview and background for the current stage.
	/// </summary>
	void ShowBackTotal(){
		if (Progress.miniGames.CurentMiniGames == 1 && !catchCheat) {
			List<string> tmpThief = new List<string> { "Dog", "Batman", "Clown", "Giraffe", "Raccoon" };
			int noThief = 0;
			foreach (var item in tmpThief) {
				if (Progress.thiefs.GetThief (item).Caught) {
					noThief++;
				}
			}
			// If all five are caught, any of them is picked at random, and catchCheat stays false.
			if (noThief == tmpThief.Count) {
				Progress.game.thief = tmpThief [UnityEngine.Random.Range (0, tmpThief.Count)];
			} else {
				// Walks forward from the last index and stops at the first uncaught thief,
				// wrapping to -1 so the pre-increment gives 0. Example: InxThiefs 4 (Raccoon)
				// resets to -1, so Dog at index 0 is checked next. Fifteen steps cover the five
				// names three times.
				for (int i = 0; i < 15; i++) {
					if (Progress.game.InxThiefs + 1 > tmpThief.Count - 1) {
						Progress.game.InxThiefs = -1;
					}
					if (Progress.thiefs.GetThief (tmpThief [++Progress.game.InxThiefs]).Caught) {
					} else {
						break;
					}
				}
				catchCheat = true;
				Progress.game.thief = tmpThief [Progress.game.InxThiefs];
			}
		}
		switch (Progress.miniGames.CurentMiniGames) {
		case 1:
			Background1.SetActive (true);
			PreviewMiniGame1.SetActive (true);
			ShowBack ();
			break;
		case 2:
			Background2.SetActive (true);
			// Only the fan element named after the chosen thief is shown.
			for (int i = 0; i < fanElemens.Count; i++) {
				if(fanElemens[i].gameObject.name == Progress.game.thief){
					fanElemens[i].gameObject.SetActive (true);
					break;
				}
			}
			PreviewMiniGame2.SetActive (true);
			break;
		case 3:
			PreviewMiniGame3.SetActive (true);
			Background1.SetActive (true);
			ShowBack ();
			break;
		case 4:
			PreviewMiniGame4.SetActive (true);
			Background1.SetActive (true);
			ShowBack ();
			break;
		case 5:
			PreviewMiniGame5.SetActive (true);
			Background1.SetActive (true);
			ShowBack ();
			break;
		case 6:
			PreviewFinish.SetActive (true);
			Background1.SetActive (true);
			ShowBack ();
			// Clearing the flag lets stage 1 pick a new thief in the next round.
			catchCheat = false;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Stage 5 continues to its mini-game instead. Other stages set the stage to 4 and reload the
	/// starting-point scene, using SceneManager when no SceneLoader exists. Stage 4 has no item
	/// check in ShopLypeObject, so the reloaded scene moves straight on.
	/// </summary>
	void ReplayScene(){
		if (Progress.miniGames.CurentMiniGames == 5) {
			AfterBtnPlayClick (3);
		} else {
			Progress.miniGames.CurentMiniGames = 4;
			if (SceneLoader.Instance == null) {
				SceneManager.LoadScene (Scenes.startingPoint_1.ToString ());
			} else {
				SceneLoader.Instance.SwitchToScene (Scenes.startingPoint_1);
			}
		}
	}

	/// <summary>
	/// Called from Start and through OnShowPreviewMiniGame: resets the previews and shows the
	/// current one. It then either runs the free first-visit gift chain or, except in stage 6, the
	/// item check.
	/// </summary>
	void ShowMiniGamesPreview(){
		OffPreView ();
		ShowBackTotal ();
		if (!Progress.game.isGift) {
			ShowLypeGift = true;
			ShowGift (true);
			animGift.AnimationState.SetAnimation (0, "OpenBox", false);
			tmpSound = SFXManager.Instance.PlayOnceAudio (PlayAudioType.Sound, AudioConfig.instance.GetGameSound ("Gif"));
			tmpSound.AudioPlayEnded += TmpSound_AudioPlayEnded1;
		} else {

			if (Progress.miniGames.CurentMiniGames != 6) {
				ShopLypeObject ();
			}
		}
	}
	void OffPreView(){
		foreach (var item in backs) {
			item.SetActive (false);
		}
		Background2.SetActive (false);
		PreviewMiniGame1.SetActive (false);
		PreviewMiniGame2.SetActive (false);
		PreviewMiniGame3.SetActive (false);
		PreviewMiniGame4.SetActive (false);
		PreviewMiniGame5.SetActive (false);
	}

	void ShowBack(){
		if (Progress.miniGames.CurentMiniGames == 5 || Progress.miniGames.CurentMiniGames == 6) {
			foreach (var item in backs) {
				if (item.name == Progress.game.thief) {
					item.SetActive (true);
				}
			}
		} else {
			foreach (var item in backs) {
				if (item.name == Progress.game.thief) {
					item.SetActive (true);
				}
			}
		}

	}

	void Show(){
		messageView.ShowPanelMiniGames (Progress.miniGames.CurentMiniGames);
	}

	/// <summary>
	/// Runs when Character.OnCharacterReady fires; stages outside 1 to 5 load Scenes.Sample.
	/// </summary>
	void LoadNextScene(){
		Scenes nextScene = Scenes.Sample;
		switch (Progress.miniGames.CurentMiniGames) {
		case 1:
			nextScene = Scenes.MiniGame_1;
			break;
		case 2:
			nextScene = Scenes.MiniGame_2;
			break;
		case 3:
			nextScene = Scenes.MiniGame_3;
			break;
		case 4:
			nextScene = Scenes.MiniGame_4;
			break;
		case 5:
			nextScene = Scenes.MiniGame_5;
			break;
		default:
			break;
		}
		if (SceneLoader.Instance == null) {
			SceneManager.LoadScene (nextScene.ToString ());
		} else {
			SceneLoader.Instance.SwitchToScene (nextScene);
		}
	}

	/// <summary>
	/// Starts the stage's lead-in: in stage 1 the character talks with the witness, in stages 2 to
	/// 4 the character's state changes, and in stage 5 the thief-choice animation plays.
	/// </summary>
	public void AfterBtnPlayClick(int miniCames = 3){
		switch (Progress.miniGames.CurentMiniGames) {
		case 1:
			ShowPreviewMiniGame1 ();
			break;
		case 2:
			Character.OnСhangeStanCharacter (StanCharacter.IdleToLook);
			break;
		case 3:
			Character.OnСhangeStanCharacter (StanCharacter.IdleToWalkMagn);
			break;
		case 4:
			Character.OnСhangeStanCharacter (StanCharacter.IdleToPhoto);
			break;
		case 5:
			ChoseThief.OnPlayAnim ();
			break;
		default:
			break;
		}

	}

	void ShowPreviewMiniGame1(bool active=true){
		Character.OnСhangeStanCharacter (StanCharacter.IdleToTalk);
		WhitnessPreviw.OnWhitnessTalk ();

	}

	enum ObjectShop{
		None,
		Buy,
		Is
	}

	/// <summary>
	/// Silver item check for stages 2 and 3. Example: with a silver count of 0, 10 stars and a
	/// Silver price of 7, stars drop to 3 and Buy is returned; with 5 stars the result is None. A
	/// negative count also gives None.
	/// </summary>
	ObjectShop IsPlayForLype(){
		if (Progress.shop.Gold.Bought) {
			return ObjectShop.Is;
		}
		if (Progress.shop.Silver.count > 0) {
			PanelLype.OnUpdateStars ();
			return ObjectShop.Is;
		} else if (Progress.shop.Silver.count == 0) {

			if (Progress.game.stars - PriceConfic.instance.ShopPrise.Find (i=>i.Name=="Silver").price >= 0) {
				Progress.game.stars -= PriceConfic.instance.ShopPrise.Find (i=>i.Name=="Silver").price;
				PanelStars.OnUpdateStars ();
				return ObjectShop.Buy;
			} else {
				return ObjectShop.None;
			}
		} else {
			return ObjectShop.None;
		}
	}

	/// <summary>
	/// Same check for the current thief's object, but a star purchase also marks the item bought
	/// and the object available right away.
	/// </summary>
	ObjectShop IsThiefsObject(){
		if (Progress.shop.GetShopItem (Progress.game.thief).Bought) {
			return ObjectShop.Is;
		}

		if (Progress.game.stars - PriceConfic.instance.ShopPrise.Find (i=>i.Name==Progress.game.thief).price >= 0) {
			Progress.game.stars -= PriceConfic.instance.ShopPrise.Find (i=>i.Name==Progress.game.thief).price;
			Progress.shop.GetShopItem (Progress.game.thief).Bought = true;
			Progress.thiefs.GetThief (Progress.game.thief).ObjectAvailable = true;
			PanelStars.OnUpdateStars ();
			return ObjectShop.Buy;
		} else {
			return ObjectShop.None;
		}
	}
}
