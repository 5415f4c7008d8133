/*
 * Drives the support screen: each section method sets the title for App.language, records the
 * shown panel in index, and slides that panel in through its animator's "isin" bool while sliding
 * the main panel out through "isout". Back reverses whichever panel index names, returns to main
 * and restores the title. When the main panel is already showing, Back instead opens the Loading
 * overlay and loads the menu scene asynchronously. The static self is assigned in Awake so other
 * objects can reach the instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awoken instance.
	/// </summary>
	public static SupportController self;
	public AudioSource audioSource;
	public Animator mainAnimator;
	public Animator feedbackAnimator, gameSupportAnimator, firstPageAnimator, faqAnimator;
	public Animator privacyAgreementAnimator, paymentTutorialAnimator;
	public Text title;

	private const int INDEX_MAIN = 0;
	private const int INDEX_FEEDBACK = 1;
	private const int INDEX_GAME_SUPPORT = 2;
	private const int INDEX_FIRST_PAGE = 3;
	private const int INDEX_FAQ = 4;
	private const int INDEX_PRIVACY_AGREEMENT = 5;
	private const int INDEX_PAYMENT_TUTORIAL = 6;

	/// <summary>
	/// Holds one of the INDEX_ constants; an int field starts at zero, which is INDEX_MAIN, so Back
	/// on a freshly opened screen leaves the scene.
	/// </summary>
	int index;

	// Use this for initialization
	void Awake () {
		self = this;
	}

	/// <summary>
	/// The parameter shadows the index field and is a scene index, not a panel index; the single
	/// yield gives the overlay opened by Loading one frame before the asynchronous load is
	/// requested.
	/// </summary>
	System.Collections.IEnumerator ChangeScene (int index) {
		Loading.self.Open ();
		yield return null;

		Application.LoadLevelAsync (index);
	}

	public void Back () {
		// The click sound plays on every Back, including the one that leaves the scene.
		audioSource.Play ();

		if (index == INDEX_MAIN) {
			StartCoroutine(ChangeScene(App.SCENE_MENU));
			return;
		}

		// Only the active panel's "isin" is cleared; a value outside 1 to 6 matches no case, and
		// the method still falls through to restore the main panel.
		switch (index) {
		case INDEX_FEEDBACK:
			feedbackAnimator.SetBool ("isin", false);
			break;
		case INDEX_GAME_SUPPORT:
			gameSupportAnimator.SetBool ("isin", false);
			break;
		case INDEX_FIRST_PAGE:
			firstPageAnimator.SetBool ("isin", false);
			break;
		case INDEX_FAQ:
			faqAnimator.SetBool ("isin", false);
			break;
		case INDEX_PRIVACY_AGREEMENT:
			privacyAgreementAnimator.SetBool ("isin", false);
			break;
		case INDEX_PAYMENT_TUTORIAL:
			paymentTutorialAnimator.SetBool ("isin", false);
			break;
		}

		index = INDEX_MAIN;
		mainAnimator.SetBool ("isout", false);

		// If App.language matches none of these cases, the title keeps the closed section's text.
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "SUPPORT";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "BANTUAN";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CING CONG";
			break;	
		}
	}

	public void PaymentTutorial () {
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "PAYMENT TUTORIAL";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "ARAHAN PEMBAYARAN";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CANG CONG";
			break;	
		}
		// Setting index before the animators lets a later Back know which panel's "isin" to clear.
		index = INDEX_PAYMENT_TUTORIAL;
		paymentTutorialAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}

	public void PrivacyAgreement () {
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "PRIVACY AGREEMENT";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "PERJANJIAN KERAHASIAAN";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CANG CONG";
			break;	
		}
		index = INDEX_PRIVACY_AGREEMENT;
		privacyAgreementAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}

	/// <summary>
	/// The same title is used for every language, so there is no language switch here.
	/// </summary>
	public void FAQ () {
		title.text = "FAQ";
		index = INDEX_FAQ;
		faqAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}

	public void FirstPage () {
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "FIRST PAGE";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "HALAMAN UTAMA";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CANG CONG";
			break;	
		}
		index = INDEX_FIRST_PAGE;
		firstPageAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}

	public void GameSupport () {
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "GAME SUPPORT";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "BANTUAN PERMAINAN";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CANG CONG";
			break;	
		}
		index = INDEX_GAME_SUPPORT;
		gameSupportAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}

	public void Feedback () {
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			title.text = "FEEDBACK";
			break;
		case App.LANGUAGE_BAHASA:
			title.text = "UMPAN BALIK";
			break;
		case App.LANGUAGE_CHINESE:
			title.text = "CANG CONG";
			break;	
		}
		index = INDEX_FEEDBACK;
		feedbackAnimator.SetBool ("isin", true);
		mainAnimator.SetBool ("isout", true);
	}
}
