/*
 * Runs a two-button sorting game and all of its menus from one Unity component. Start creates the
 * in-game screen, the main menu and every popup, loads saved values through RMS, and shows the
 * main menu over a freshly bound play field. The private GameState field decides what each touch
 * (OnObjectTouched), the Escape key (OnBackButtonPressed) and each Update does, so a new screen
 * needs a state and a branch in each of them. During play, a tap on the side that matches the
 * random scanner light advances a queue of ten person objects, raises the score and feeds a
 * progress bar that drains over time. A wrong side or an empty bar moves to PreEndGame, which
 * Update turns into the end popup after half a second; that popup saves the best score and a
 * running scanned total, which the shop uses as an unlock threshold and finished video ads either
 * revive the round or add to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Demo;

public class Gameplay : MonoBehaviour {
	#region variables
	/// <summary>
	/// Parent of the main menu and in-game screen; popups go under popupsContainerParent instead.
	/// </summary>
	public RectTransform containerParent;
	public GameObject mainMenuPrefab;
	public GameObject languagePopupPrefab;
	public GameObject ingamePrefab;
	public GameObject aboutPopupPrefab;
	public GameObject tutorialPopupPrefab;
	public GameObject configPopupPrefab;
	public GameObject pausePopupPrefab;
	public GameObject endGamePopupPrefab;
	public GameObject shopPopupPrefab;
	public GameObject videoAdPopupPrefab;
	public GameObject videoAdErrorPopupPrefab;
	/// <summary>
	/// Toggled by ShowPopup, so switching popups must hide the old one before showing the new one,
	/// or the blocker ends up off while a popup is open.
	/// </summary>
	public GameObject bgBlocker;
	/// <summary>
	/// Container for the queued people; the second prefab holds only the person in front (slot 1),
	/// which Bind places above the scanner in draw order.
	/// </summary>
	public GameObject ingamePeopleContainerPrefab;
	public GameObject ingamePeopleContainerPrefab2;
	public RectTransform popupsContainerParent;
	/// <summary>
	/// Countdown used only by the cheat auto-play in Update; UpdatePeopleQueue resets it to
	/// delayToWait after every step.
	/// </summary>
	private float delayToWaitVar;
	/// <summary>
	/// Pool of character numbers 1 to 20 drawn by GetCharacterSprite and refilled when empty; Bind
	/// replaces it with a new empty list each round.
	/// </summary>
	private List<int> peopleList;
	private GameObject ingamePeopleContainer;
	private GameObject ingamePeopleContainer2;
	private GameObject ingameOfficer;
	private GameObject ingameScannerLight;
	private GameObject mainMenuObject;
	private GameObject levelSelectObject;
	private GameObject ingameObject;
	private GameObject aboutPopup;
	private GameObject tutorialPopup;
	private GameObject configPopup;
	private GameObject pausePopup;
	private GameObject videoAdPopup;
	private GameObject videoAdErrorPopup;
	private GameObject endGamePopup;
	private GameObject shopPopup;
	private GameObject languagePopup;
	private SoundList soundList;
	private SpriteList spriteList;
	private DefinesList definesList;
	private RMS rms;
	private SocialManager socialManager;
	private SmartLocalization.LanguageManager languageManager;
	/// <summary>
	/// Language highlighted in the language popup; it is saved to RMS only when that popup is left
	/// with its BackButton.
	/// </summary>
	private string lastLanguageSelected = string.Empty;
	
	/// <summary>
	/// 1 means the left light and 2 the right one; CheckResult compares it with touchSide, which
	/// uses the same numbers.
	/// </summary>
	private int currentScannerLight;
	private int correctCount;
	/// <summary>
	/// Number of ChangeSecurity calls the officer's speech bubble survives before being hidden.
	/// </summary>
	private int talkCount;
	private int touchSide;
	private int bestScore;
	/// <summary>
	/// Total of all round scores kept across sessions; the shop compares item prices against it and
	/// video rewards add to it.
	/// </summary>
	private int maxScanned;
	/// <summary>
	/// Seconds spent in PreEndGame; Update opens the end popup once it passes 0.5.
	/// </summary>
	private float preEndGameTimeout;

	public float delayToWait = 1.0f;
	/// <summary>
	/// Bar value kept in 0..100 by UpdateProgressBar; each round and each revive restart it at 50.
	/// </summary>
	public int progressBarCounter = 50;
	/// <summary>
	/// Seconds between drain steps of the bar; progressDelayVar counts down to the next step and is
	/// not reset between rounds.
	/// </summary>
	public float progressDelay = 0.7f;
	private float progressDelayVar = 1.0f;

	/// <summary>
	/// Only the current state's branch runs in OnObjectTouched and OnBackButtonPressed, and Update
	/// drives the bar only in Playing and the timeout only in PreEndGame.
	/// </summary>
	private enum GameState
	{
		MainMenu,
		LevelSelect,
		Playing,
		LanguagePopup, AboutPopup, ConfigPopup, TutorialPopup, PausePopup, PreEndGame, EndGamePopup, ShopPopup, VideoAdPopup, VideoAdErrorPopup
	}
	private GameState gameState;
	/// <summary>
	/// Shop item being browsed, as opposed to shopCurrentActiveIndex, the equipped head that Bind
	/// puts on the officer.
	/// </summary>
	private int shopCurrentIndex;
	private int shopCurrentActiveIndex;
	/// <summary>
	/// Replaced in InitShop by the length of ShopClass.ShopContent.
	/// </summary>
	private int shopMaxItems = 4;
	
	/// <summary>
	/// Amount added to maxScanned when a video watched from the shop finishes.
	/// </summary>
	private int kDefaultVideoReward = 200;
	#endregion
	

	#region common
	/// <summary>
	/// The order matters: InitMainMenu sets languageManager, which InitShop (through
	/// ShopUpdateObjects) and OnChangeLanguage need, and OnChangeLanguage also needs popups from
	/// both Init calls. Bind reads the shop images, so ShowIngame(true) must follow InitShop.
	/// </summary>
	public void Start()
	{
		definesList = GetComponent<DefinesList>();

		soundList = GetComponent<SoundList>();
		spriteList = GetComponent<SpriteList>();
		
		rms = new RMS();
		rms.LoadGameStateData();
		// First launch saves English so every later loadString("language") has a stored value.
		if (!rms.gameStateData.ContainsKey("language"))
			rms.saveString("language", "en");

		InitIngame();
		InitMainMenu();
		InitShop();
		
		AdsHelper ads = FindObjectOfType<AdsHelper>();
		if (ads != null)
		{
			ads.ShowAdMobBanner();
			// Video results come back through this event; see HandleOnVideoAdFinished.
			ads.OnVideoAdFinished += HandleOnVideoAdFinished;
		}

		bgBlocker.SetActive(false);

		OnChangeLanguage();
		
		// gameState is still MainMenu here, so Bind builds the queue behind the menu with the
		// score texts and bar hidden, picks no scanner light and skips the tutorial.
		ShowIngame(true);
		ShowMainMenu(true);

		// Bind turns the speech bubble on for a new round; it is hidden while the menu is up.
		ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = false;



		Social_Init();
	}
	
	/// <summary>
	/// The PreEndGame check runs before the Escape check, so a back press in the same frame as the
	/// timeout already sees EndGamePopup.
	/// </summary>
	private void Update()
	{
		if (gameState == GameState.PreEndGame)
		{
			preEndGameTimeout += Time.deltaTime;
			if (preEndGameTimeout > 0.5f)
			{
				gameState = GameState.EndGamePopup;
				UpdateAndShowEndGamePopup();
			}
		}
		

		// Escape is the Android back key in Unity, routed through the same state machine as the
		// on-screen back buttons.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackButtonPressed();
		}
		
		if (gameState == GameState.Playing)
		{
			//controller do personagem
			if (definesList.USE_CHEATS)
			{
				// Clamps at zero so the countdown doesn't keep running negative while it waits.
				if (delayToWaitVar <= 0)
					delayToWaitVar = 0.0f;
				else
					delayToWaitVar -= Time.deltaTime;

				if (delayToWaitVar <= 0)
				{
					touchSide = currentScannerLight;
					UpdatePeopleQueue(true);
					IncreaseProgressBar();
					CheckResult();
				}
			}

			// Called only while Playing, so the bar neither drains nor ends the round while a
			// popup is open.
			UpdateProgressBar();
		}
	}

	/// <summary>
	/// Callers set touchSide and run UpdatePeopleQueue and IncreaseProgressBar first, so the queue
	/// moves and the bar rises even on a wrong tap.
	/// </summary>
	private void CheckResult()
	{
		if (touchSide == currentScannerLight)
		{
			correctCount++;
			ingameObject.transform.Find("Texts").Find("TextCounter").GetComponent<Text>().text = "" + correctCount;
			

			SetScanner();
		}
		else
		{
			// Keeps the cursing bubble through two ChangeSecurity calls, so a revive does not hide
			// it at once.
			talkCount = 2;
			ingameOfficer.GetComponent<Animator>().Play("OfficerIdle");
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = true;
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().sprite = spriteList.securityTalkCurse;

			SetGameOver();
		}
	}

	private void SetGameOver()
	{
		BindGameOver();
	}

	/// <summary>
	/// Once in PreEndGame, Update stops calling UpdateProgressBar, so a bar that has hit zero
	/// triggers this only once.
	/// </summary>
	private void BindGameOver()
	{
		soundList.Play(soundList.gameOver);
		gameState = GameState.PreEndGame;
		preEndGameTimeout = 0.0f;
	}

	/// <summary>
	/// Resumes the same round: the score and the person queue stay as they were, and the bar
	/// restarts at 50.
	/// </summary>
	private void BindRevive()
	{
		gameState = GameState.Playing;
		progressBarCounter = 50;
		//the end popup has saved this count; it adds the whole count again when the round ends
		maxScanned = maxScanned - correctCount;
		ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = false;
		// Turns the officer back toward the light that was active when the round ended; no new
		// light is chosen.
		if (currentScannerLight == 1)
			ChangeSecurity(true);
		else
			ChangeSecurity(false);
		UpdateProgressBar();
	}
	
	/// <summary>
	/// true plays OfficerRight with the left-side bubble sprite and false the reverse; SetScanner
	/// passes true for the left light.
	/// </summary>
	private void ChangeSecurity(bool side)
	{
		if (!side)
		{
			ingameOfficer.GetComponent<Animator>().Play("OfficerLeft");
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().sprite = spriteList.securityTalkRight;
		}
		else
		{
			ingameOfficer.GetComponent<Animator>().Play("OfficerRight");
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().sprite = spriteList.securityTalkLeft;
		}

		// Trace after Bind, which sets talkCount to 2: Bind's SetScanner call leaves 1, the first
		// correct tap leaves 0, and the second correct tap hides the bubble.
		if (talkCount > 0)
		{
			talkCount--;
			return;
		}

		if (ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled)
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = false;
	}
	
	private void SetScanner()
	{
		// While the menu is up no light is chosen, so pressing Play must set Playing before Bind
		// runs.
		if (gameState == GameState.MainMenu)
			return;

		// The integer overload excludes the upper bound, so the result is 1 or 2.
		currentScannerLight = UnityEngine.Random.Range(1, 3);
		if (currentScannerLight == 1) // left
		{
			currentScannerLight = 1;
			soundList.Play(soundList.detectorCorrect);
			ingameScannerLight.GetComponent<Animator>().SetBool("lightLeft", true);
			ChangeSecurity(true);
		}
		else // right
		{
			currentScannerLight = 2;
			soundList.Play(soundList.detectorWrong);
			ingameScannerLight.GetComponent<Animator>().SetBool("lightLeft", false);
			ChangeSecurity(false);
		}
	}

	/// <summary>
	/// Each tap adds as much as one drain step removes: 1 below 30 points, 2 from 30, 3 from 60, so
	/// later rounds need faster tapping to keep pace with the clock.
	/// </summary>
	private void IncreaseProgressBar()
	{
		progressBarCounter++;
		if (correctCount >= 30)
			progressBarCounter++;
		if (correctCount >= 60)
			progressBarCounter++;
	}

	private void UpdateProgressBar()
	{
		// With progressDelay 0.7 and correctCount 45, the bar loses 2 every 0.7 seconds and gains
		// 2 per tap.
		progressDelayVar -= Time.deltaTime;
		if (progressDelayVar <= 0)
		{
			progressDelayVar = progressDelay;
			progressBarCounter--;
			if (correctCount >= 30)
				progressBarCounter--;
			if (correctCount >= 60)
				progressBarCounter--;
		}

		// Reaching zero ends the round, while values above 100 are cut back to keep the fill
		// amount within 0..1.
		if (progressBarCounter <= 0)
		{
			progressBarCounter = 0;
			SetGameOver();
		}
		else if (progressBarCounter > 100)
			progressBarCounter = 100;

		Image barFill = ingameObject.transform.Find("ProgressBar").Find("BarFill").GetComponent<Image>();
		barFill.fillAmount = progressBarCounter / 100.0f;

		RectTransform barGlow = (RectTransform)ingameObject.transform.Find("ProgressBar").Find("BarFillGlow");
		// Places the glow at the fill's local position, minus half its height, plus counter
		// percent of its height; for a height of 200 and a counter of 50 that is -100 + 100, the
		// fill's own position.
		barGlow.localPosition = barFill.rectTransform.localPosition - Vector3.up * barFill.rectTransform.sizeDelta.y / 2.0f + new Vector3(0, barFill.rectTransform.sizeDelta.y * progressBarCounter / 100.0f, 0);
	}
	
	/// <summary>
	/// Clones PersonTemplate as "PersonActive" plus pos; UpdatePeopleQueue finds people by these
	/// names, which never change though the Person position does.
	/// </summary>
	private void AddPerson(int pos)
	{
		//imagens dos personagens
		Sprite charSprite = GetCharacterSprite();

		GameObject copy = (GameObject)Instantiate(ingamePeopleContainer.transform.Find("PersonTemplate").gameObject, ingamePeopleContainer.transform.Find("PersonTemplate").GetComponent<RectTransform>().position, Quaternion.identity);
		copy.GetComponent<RectTransform>().SetParent(ingamePeopleContainer.transform, false);
		copy.GetComponent<RectTransform>().name = "PersonActive" + pos;
		copy.GetComponent<Image>().sprite = charSprite;
		copy.GetComponent<Image>().SetNativeSize();

		copy.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		// Slot 10 appears in place; every other person starts at slot 9 and walks to its own slot
		// over 10 seconds.
		if (pos != 10)
			copy.GetComponent<RectTransform>().position = ingamePeopleContainer.transform.Find("Person" + 9).transform.position;
		else
			copy.GetComponent<RectTransform>().position = ingamePeopleContainer.transform.Find("Person" + pos).transform.position;
		
		copy.GetComponent<Person>().position = pos;

		// Works because GetCharacterSprite sets the sprite's name to its character number, so the
		// animation names run from PersonIdle1 to PersonIdle20.
		copy.GetComponent<Animator>().Play("PersonIdle" + int.Parse(charSprite.name));

		// The front person goes to the second container so it is drawn above the scanner.
		if (pos == 1)
		{
			copy.transform.SetParent(ingamePeopleContainer2.transform, false);
		}

		if (pos != 10)
		{
			//target object
			GameObject target = ingamePeopleContainer.transform.Find("Person" + pos).gameObject;
			
			//Destination and move
			copy.GetComponent<Move>().posIni = copy.transform.position;
			copy.GetComponent<Move>().posEnd = target.transform.position;
			copy.GetComponent<Move>().moving = true;
			copy.GetComponent<Move>().duration = 10.0f;
		}
	}

	/// <summary>
	/// Draws without repeats: within each 20 draws every character appears once, and then the pool
	/// is refilled and shuffled again.
	/// </summary>
	private Sprite GetCharacterSprite()
	{
		Sprite charSprite;

		//verifica se a lista ta vazia
		if (peopleList.Count == 0)
		{
			//joga os numeros dos personagens que não sejam o player
			for (int i = 1; i < 21; i++)
				peopleList.Add(i);
			
			//embaralha os personagens (suffle algorithm or whatever)
			for (int i = 0; i < peopleList.Count; i++)
			{
				//50% de chance de embaralhar
				if (i > 0 && UnityEngine.Random.Range(0, 2) == 0)
				{
					//escolhe a posicao aleatoria
					int rnd = UnityEngine.Random.Range(0, peopleList.Count);
					// Each index after 0 has an even chance to swap with a random index, which can
					// be 0 or itself, so the order is mixed but not uniformly.
					int tmpList = peopleList[i];
					peopleList[i] = peopleList[rnd];
					peopleList[rnd] = tmpList;
				}
			}
		}
		
		//pega o primeiro da lista e apaga da pilha de holes
		int val = peopleList[0];
		// Removing from the front makes the list work as a queue of upcoming characters.
		peopleList.RemoveAt(0);
		
		//muda a imagem dos personagens gerando um personagem de forma randomica
		switch (val)
		{
		// Any value outside 1 to 20 falls back to character 1.
		default:
		case 1:
			charSprite = spriteList.character1;
			// Renames the shared sprite asset itself, and int.Parse of this name later picks the
			// matching idle animation.
			charSprite.name = "" + 1;
			break;
		case 2:
			charSprite = spriteList.character2;
			charSprite.name = "" + 2;
			break;
		case 3:
			charSprite = spriteList.character3;
			charSprite.name = "" + 3;
			break;
		case 4:
			charSprite = spriteList.character4;
			charSprite.name = "" + 4;
			break;
		case 5:
			charSprite = spriteList.character5;
			charSprite.name = "" + 5;
			break;
		case 6:
			charSprite = spriteList.character6;
			charSprite.name = "" + 6;
			break;
		case 7:
			charSprite = spriteList.character7;
			charSprite.name = "" + 7;
			break;
		case 8:
			charSprite = spriteList.character8;
			charSprite.name = "" + 8;
			break;
		case 9:
			charSprite = spriteList.character9;
			charSprite.name = "" + 9;
			break;
		case 10:
			charSprite = spriteList.character10;
			charSprite.name = "" + 10;
			break;
		case 11:
			charSprite = spriteList.character11;
			charSprite.name = "" + 11;
			break;
		case 12:
			charSprite = spriteList.character12;
			charSprite.name = "" + 12;
			break;
		case 13:
			charSprite = spriteList.character13;
			charSprite.name = "" + 13;
			break;
		case 14:
			charSprite = spriteList.character14;
			charSprite.name = "" + 14;
			break;
		case 15:
			charSprite = spriteList.character15;
			charSprite.name = "" + 15;
			break;
		case 16:
			charSprite = spriteList.character16;
			charSprite.name = "" + 16;
			break;
		case 17:
			charSprite = spriteList.character17;
			charSprite.name = "" + 17;
			break;
		case 18:
			charSprite = spriteList.character18;
			charSprite.name = "" + 18;
			break;
		case 19:
			charSprite = spriteList.character19;
			charSprite.name = "" + 19;
			break;
		case 20:
			charSprite = spriteList.character20;
			charSprite.name = "" + 20;
			break;
		}

		return charSprite;
	}

	/// <summary>
	/// Moves every person one slot forward; left picks the exit the front person walks toward.
	/// </summary>
	private void UpdatePeopleQueue(bool left)
	{
		// Restarts the cheat delay so auto-play waits a full interval after each step.
		delayToWaitVar = delayToWait;
				
		//move people between holes
		for (int i = 1; i <= 10; i++)
		{
			//pega todos os ativos
			GameObject rb = GameObject.Find("PersonActive" + i).gameObject;
			if (rb != null)
			{
				// A shorter duration than the 10 seconds used when people first enter, so the
				// queue catches up after each tap.
				rb.GetComponent<Move>().duration = 6.0f;

				int posIni = rb.GetComponent<Person>().position;
				int posEnd = posIni - 1;
				// Position 0 (the person who walked out on the previous tap) wraps to 9.
				if (posEnd < 0)
					posEnd = 9;
				
				//se chegou no 0
				if (posIni == 0 || posIni == 10)
				{
					rb.transform.SetParent(ingamePeopleContainer.transform, false);
					rb.transform.SetAsFirstSibling();
					
					rb.GetComponent<Image>().sprite = GetCharacterSprite();
					rb.GetComponent<Image>().SetNativeSize();
					
					//target object
					GameObject target = ingamePeopleContainer.transform.Find("Person" + posEnd).gameObject;
					rb.transform.position = target.transform.position;
					// Stops any leftover walk so the recycled person stays at the back slot.
					rb.GetComponent<Move>().Clear();

					rb.GetComponent<Person>().position = posEnd;

					rb.GetComponent<Animator>().Play("PersonIdle" + int.Parse(rb.GetComponent<Image>().sprite.name));
				}
				else if (posIni == 1)
				{
					// The front person leaves the queue: it walks out and takes position 0, and is
					// recycled on the next tap.
					rb.transform.SetParent(ingamePeopleContainer2.transform, false);

					//Destination and move
					rb.GetComponent<Move>().posIni = rb.transform.position;
					
					if (left)
						rb.GetComponent<Move>().posEnd = ingamePeopleContainer.transform.Find("PersonOutLeft").gameObject.transform.position;
					else
						rb.GetComponent<Move>().posEnd = ingamePeopleContainer.transform.Find("PersonOutRight").gameObject.transform.position;
					
					rb.GetComponent<Move>().moving = true;
					rb.GetComponent<Person>().position = posEnd;
				}
				else
				{
					//target object
					GameObject target = ingamePeopleContainer.transform.Find("Person" + posEnd).gameObject;

					//Destination and move
					rb.GetComponent<Move>().posIni = rb.transform.position;
					rb.GetComponent<Move>().posEnd = target.transform.position;
					rb.GetComponent<Move>().moving = true;
					
					rb.GetComponent<Person>().position = posEnd;
				}
			}
		}
	}

	/// <summary>
	/// Builds a fresh round; ShowIngame, ReplayButton and Start all call it, and it discards the
	/// old queue first.
	/// </summary>
	private void Bind()
	{
		Debind();

		RectTransform tmp = ingameObject.transform.Find("PeoplePosition").GetComponent<RectTransform>();
		ingamePeopleContainer = (GameObject)Instantiate(ingamePeopleContainerPrefab, tmp.localPosition, Quaternion.identity);
		ingamePeopleContainer.GetComponent<RectTransform>().SetParent(ingameObject.GetComponent<RectTransform>(), false);
		// The queue is drawn just above the scanner shadow and the front-person container just
		// above the scanner.
		ingamePeopleContainer.transform.SetSiblingIndex(ingameObject.transform.Find("ScannerMachineShadow").GetSiblingIndex() + 1);

		ingamePeopleContainer2 = (GameObject)Instantiate(ingamePeopleContainerPrefab2, tmp.localPosition, Quaternion.identity);
		ingamePeopleContainer2.GetComponent<RectTransform>().SetParent(ingameObject.GetComponent<RectTransform>(), false);
		ingamePeopleContainer2.transform.SetSiblingIndex(ingameObject.transform.Find("Scanner").GetSiblingIndex() + 1);

		bestScore = rms.loadInt("bestScore", 0);
		// The first load of maxScanned falls back to the best score.
		maxScanned = rms.loadInt("maxScanned", bestScore);
		
		if (peopleList != null)
			peopleList.Clear();
		peopleList = new List<int>();

		delayToWaitVar = delayToWait;
		correctCount = 0;
		progressBarCounter = 50;
		
		talkCount = 2;
		ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = true;
		// Needs InitShop to have filled the ShopContent images; the equipped head takes effect
		// only here, at the start of a round.
		ingameObject.transform.Find("Officer").Find("Head").GetComponent<Image>().sprite = ShopClass.ShopContent[shopCurrentActiveIndex].image;
		
		ingameObject.transform.Find("Texts").Find("TextCounter").GetComponent<Text>().text = "" + correctCount;
		ingameObject.transform.Find("Texts").Find("TextBestScore").GetComponent<Text>().text = "Top " + bestScore;
		
		//adiciona os 10 primeiros
		for (int i = 10; i >= 1; i--)
			AddPerson(i);
		
		//escolhe a primeira luz
		SetScanner();

		// The score texts and bar show only for a round that is being played, not for the field
		// behind the main menu.
		if (gameState != GameState.Playing)
		{
			ingameObject.transform.Find("Texts").gameObject.SetActive(false);
			ingameObject.transform.Find("ProgressBar").gameObject.SetActive(false);
		}
		else
		{
			ingameObject.transform.Find("Texts").gameObject.SetActive(true);
			ingameObject.transform.Find("ProgressBar").gameObject.SetActive(true);
		}
	}

	private void Debind()
	{
		Destroy(ingamePeopleContainer);
		Destroy(ingamePeopleContainer2);
	}

	/// <summary>
	/// Disables both tap areas while a video ad plays; HandleOnVideoAdFinished turns them back on.
	/// </summary>
	private void TouchScreenActive(bool active)
	{
		ingameObject.transform.Find("LeftSideScreen").gameObject.SetActive(active);
		ingameObject.transform.Find("RightSideScreen").gameObject.SetActive(active);
	}
	#endregion
	
	#region language manager
	/// <summary>
	/// Popup buttons are named by language code, and that name is passed in as language; the marker
	/// moves by half the button's size from its local position.
	/// </summary>
	private void SelectLanguageInPopup(string language)
	{
		//seleciona
		RectTransform selectedImage = (RectTransform)languagePopup.transform.Find("SelectedImage");
		RectTransform tmp = (RectTransform)languagePopup.transform.Find(language);
		if (selectedImage != null && tmp != null)
			selectedImage.localPosition = new Vector2(tmp.localPosition.x, tmp.localPosition.y) + tmp.sizeDelta * 0.5f;

		// Stored even if no button was found; the BackButton handler saves this value.
		lastLanguageSelected = language;
	}

	/// <summary>
	/// Applies the saved code, "en" by default, to the SmartLocalization singleton and keeps the
	/// reference that every GetTextValue call here uses.
	/// </summary>
	private void UpdateLanguageSelected()
	{
		//pega a linguagem
		languageManager = SmartLocalization.LanguageManager.Instance;
		//seleciona a linguagem
		languageManager.ChangeLanguage(rms.loadString("language", "en"));
		//seleciona na massa
		SelectLanguageInPopup(rms.loadString("language", "en"));
	}

	/// <summary>
	/// Refreshes only these fixed popup texts; the tutorial, end game and shop texts are fetched
	/// each time those screens are filled.
	/// </summary>
	public void OnChangeLanguage()
	{
		aboutPopup.transform.Find("ScrollView").Find("Viewport").Find("Content").Find("Text").GetComponent<Text>().text = string.Format(languageManager.GetTextValue("STR_ABOUT_TEXT"), CurrentBundleVersion.name, CurrentBundleVersion.version);
		pausePopup.transform.Find("Text").GetComponent<Text>().text = languageManager.GetTextValue("STR_PAUSE_POPUP_GIVE_UP");
		videoAdPopup.transform.Find("Text").GetComponent<Text>().text = languageManager.GetTextValue("STR_AD_POPUP_WATCH_AD");
		videoAdErrorPopup.transform.Find("Text").GetComponent<Text>().text = languageManager.GetTextValue("STR_AD_POPUP_NO_INTERNET");
	}
	#endregion

	#region ingame update functions
	private void ShowMainMenu(bool show)
	{
		// Hides by moving 10000 units up instead of deactivating, so the object and its children
		// stay active.
		mainMenuObject.transform.localPosition = Vector3.up * (show ? 0.0f : 10000.0f);
	}

	private void ShowIngame(bool show)
	{
		ingameObject.transform.localPosition = Vector3.up * (show ? 0.0f : 10000.0f);
		if (show)
		{
			// Every show starts a new round; the tutorial opens only on the first play ever, when
			// the state is already Playing.
			Bind();
			if (rms.loadBool("firstPlay", true) && gameState == GameState.Playing)
			{
				tutorialPopup.transform.Find("ScrollView").Find("Viewport").Find("Content").Find("Text").GetComponent<Text>().text = languageManager.GetTextValue("STR_TUTORIAL");
				gameState = GameState.TutorialPopup;
				ShowPopup(tutorialPopup, true);
				// Saved at once, so the tutorial never opens again, even if the app closes while
				// it is showing.
				rms.saveBool("firstPlay", false);
			}
		}
	}
	#endregion

	#region popups
	private void ShowPopup(GameObject popup, bool show)
	{
		bgBlocker.SetActive(show);
		// Showing and hiding is driven by the animator's IsDisplayed flag, so popups stay active
		// while hidden.
		popup.GetComponent<Animator>().SetBool("IsDisplayed", show);
	}
	#endregion

	#region inits
	private void InitMainMenu()
	{
		mainMenuObject = Instantiate(mainMenuPrefab);
		RectTransform rtMainMenu = mainMenuObject.GetComponent<RectTransform>();
		rtMainMenu.SetParent(containerParent, false);
		
		configPopup = Instantiate(configPopupPrefab);
		configPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		configPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);

		aboutPopup = Instantiate(aboutPopupPrefab);
		aboutPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		aboutPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);

		languagePopup = Instantiate(languagePopupPrefab);
		languagePopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		languagePopup.GetComponent<Animator>().SetBool("IsDisplayed", false);

		// Sets languageManager, which later text lookups use.
		UpdateLanguageSelected();

		if (rms.loadBool("SoundEnabled", true))
			soundList.SetMasterVolume(1.0f);
		else
			soundList.SetMasterVolume(0.0f);

		// These store builds remove the more-games button from the menu.
		if (definesList.SLIDEME_BUILD || definesList.AMAZON_BUILD)
		{
			Transform tmp = mainMenuObject.transform.Find("MoreGamesButton");
			if (tmp != null)
				Destroy(tmp.gameObject);
		}

		soundList.PlayStreaming(soundList.backgroundMusic);

		ShowMainMenu(true);
	}
	
	private void InitIngame()
	{
		ingameObject = Instantiate(ingamePrefab);
		RectTransform rtIngameMenu = ingameObject.GetComponent<RectTransform>();
		rtIngameMenu.SetParent(containerParent, false);
		
		pausePopup = Instantiate(pausePopupPrefab);
		videoAdPopup = Instantiate(videoAdPopupPrefab);
		videoAdErrorPopup = Instantiate(videoAdErrorPopupPrefab);
		endGamePopup = Instantiate(endGamePopupPrefab);
		shopPopup = Instantiate(shopPopupPrefab);
		
		tutorialPopup = Instantiate(tutorialPopupPrefab);
		tutorialPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		tutorialPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);

		ingameOfficer = ingameObject.transform.Find("Officer").gameObject;
		ingameScannerLight = ingameObject.transform.Find("Scanner").gameObject;

		pausePopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		videoAdPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		videoAdErrorPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		endGamePopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		shopPopup.GetComponent<RectTransform>().SetParent(popupsContainerParent, false);
		pausePopup.GetComponent<Animator>().SetBool("IsDisplayed", false);
		videoAdPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);
		videoAdErrorPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);
		endGamePopup.GetComponent<Animator>().SetBool("IsDisplayed", false);
		shopPopup.GetComponent<Animator>().SetBool("IsDisplayed", false);


		// Moves the screen off view without binding; the first Bind happens in Start.
		ShowIngame(false);
	}

	private void InitShop()
	{
		// The images below need at least 18 entries in ShopContent, or the indexing throws.
		shopMaxItems = ShopClass.ShopContent.Length;
		
		shopCurrentActiveIndex = rms.loadInt("shopCurrentActiveIndex", 0);
		shopCurrentIndex = shopCurrentActiveIndex;
		
		ShopClass.ShopContent[0].image = spriteList.securityHead0;
		ShopClass.ShopContent[1].image = spriteList.securityHead1;
		ShopClass.ShopContent[2].image = spriteList.securityHead2;
		ShopClass.ShopContent[3].image = spriteList.securityHead3;
		ShopClass.ShopContent[4].image = spriteList.securityHead4;
		ShopClass.ShopContent[5].image = spriteList.securityHead5;
		ShopClass.ShopContent[6].image = spriteList.securityHead6;
		ShopClass.ShopContent[7].image = spriteList.securityHead7;
		ShopClass.ShopContent[8].image = spriteList.securityHead8;
		ShopClass.ShopContent[9].image = spriteList.securityHead9;
		ShopClass.ShopContent[10].image = spriteList.securityHead10;
		ShopClass.ShopContent[11].image = spriteList.securityHead11;
		ShopClass.ShopContent[12].image = spriteList.securityHead12;
		ShopClass.ShopContent[13].image = spriteList.securityHead13;
		ShopClass.ShopContent[14].image = spriteList.securityHead14;
		ShopClass.ShopContent[15].image = spriteList.securityHead15;
		ShopClass.ShopContent[16].image = spriteList.securityHead16;
		ShopClass.ShopContent[17].image = spriteList.securityHead17;

		// Needs shopPopup from InitIngame and languageManager from InitMainMenu.
		ShopUpdateObjects();
	}

	private void InitLevelSelect()
	{
	}
	#endregion

	#region callbacks
	/// <summary>
	/// Dispatches first on gameState and then on the sender's name; a name with no branch in the
	/// current state does nothing beyond the click sound some states play.
	/// </summary>
	public void OnObjectTouched(GameObject sender)
	{
		//menu
		if (gameState == GameState.MainMenu)
		{
			soundList.Play(soundList.buttonClick);
			
			if (sender.name == "ConfigButton")
			{
				gameState = GameState.ConfigPopup;
				ShowPopup(configPopup, true);

				SoundButtonToggle tmp = configPopup.transform.Find("SoundButton").GetComponent<SoundButtonToggle>();
				if (rms.loadBool("SoundEnabled", true))
					tmp.SetSoundOn();
				else
					tmp.SetSoundOff();

				//update social buttons


				if (definesList.SLIDEME_BUILD || definesList.AMAZON_BUILD || !definesList.USE_G_PLUS)
				{
					configPopup.transform.Find("SocialLogButton").gameObject.SetActive(false);
					configPopup.transform.Find("LeaderboardButton").gameObject.SetActive(false);
				}
				else
				{
					if (socialManager.IsConnected())
						configPopup.transform.Find("SocialLogButton").GetComponent<ButtonToggle>().SetImage(configPopup.transform.Find("SocialLogButton").GetComponent<ButtonToggle>().g_plus_loginImage);
					else
						configPopup.transform.Find("SocialLogButton").GetComponent<ButtonToggle>().SetImage(configPopup.transform.Find("SocialLogButton").GetComponent<ButtonToggle>().g_plus_logoutImage);
				}
			}
			else if (sender.name == "PlayButton")
			{
				// Must be set before ShowIngame so Bind shows the score texts and bar, picks a
				// light and lets the tutorial check pass.
				gameState = GameState.Playing;

				ShowMainMenu(false);
				ShowIngame(true);
			}
			else if (sender.name == "MoreGamesButton")
			{
				AdsHelper ads = FindObjectOfType<AdsHelper>();
				if (ads != null)
					ads.ShowInterstitial();
			}
		}
		//about popup - return to config popup
		else if (gameState == GameState.AboutPopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.ConfigPopup;
			ShowPopup(aboutPopup, false);
			ShowPopup(configPopup, true);
		}
		//config popup
		else if (gameState == GameState.ConfigPopup)
		{
			if (sender.name == "BackButton")
			{
				soundList.Play(soundList.buttonClick);
				
				gameState = GameState.MainMenu;
				ShowPopup(configPopup, false);
			}
			else if (sender.name == "LanguageButton")
			{
				soundList.Play(soundList.buttonClick);
				
				gameState = GameState.LanguagePopup;
				ShowPopup(configPopup, false);
				ShowPopup(languagePopup, true);
			}
			else if (sender.name == "SoundButton")
			{
				soundList.Play(soundList.buttonClick);
				
				SoundButtonToggle si = configPopup.transform.Find("SoundButton").GetComponent<SoundButtonToggle>();
				// Flips the saved sound flag, then reads it back to set the button's look.
				OnSoundChanged(!rms.loadBool("SoundEnabled", true));
				if (rms.loadBool("SoundEnabled", true))
					si.SetSoundOn();
				else
					si.SetSoundOff();
			}
			else if (sender.name == "AboutButton")
			{
				soundList.Play(soundList.buttonClick);
				
				gameState = GameState.AboutPopup;
				ShowPopup(configPopup, false);
				ShowPopup(aboutPopup, true);
			}
			else if (sender.name == "SocialLogButton")
			{
				soundList.Play(soundList.buttonClick);
				
				Social_Log();
			}
			else if (sender.name == "LeaderboardButton")
			{
				soundList.Play(soundList.buttonClick);
				
				Social_ShowLeaderbaord();
			}
		}
		//language popup
		else if (gameState == GameState.LanguagePopup)
		{
			soundList.Play(soundList.buttonClick);

			if (sender.name == "BackButton")
			{
				gameState = GameState.ConfigPopup;
				ShowPopup(languagePopup, false);
				ShowPopup(configPopup, true);

				//atualiza textos
				if (!lastLanguageSelected.Equals(rms.loadString("language", "en")))
				{
					rms.saveString("language", lastLanguageSelected);
					UpdateLanguageSelected();
					OnChangeLanguage();
				}
			}
			else
			{
				// Any other button in this popup is taken as a language choice.
				SelectLanguageInPopup(sender.name);
			}
		}
		//tutorial popup
		else if (gameState == GameState.TutorialPopup)
		{
			// Any touch closes the tutorial and play starts.
			gameState = GameState.Playing;
			ShowPopup(tutorialPopup, false);
		}
		//playing
		else if (gameState == GameState.Playing)
		{
			//clicou no botao pausa
			if (sender.name == "BackButton")
			{
				soundList.Play(soundList.buttonClick);
				
				gameState = GameState.PausePopup;
				ShowPopup(pausePopup, true);
			}
			//verifica o clique no personagem
			else if (sender.name == "LeftSideScreen")
			{
				// touchSide uses the same numbers as currentScannerLight: 1 left, 2 right.
				touchSide = 1;
				UpdatePeopleQueue(true);
				IncreaseProgressBar();
				CheckResult();
			}
			else if (sender.name == "RightSideScreen")
			{
				touchSide = 2;
				UpdatePeopleQueue(false);
				IncreaseProgressBar();
				CheckResult();
			}
		}
		//end popup - gameover
		else if (gameState == GameState.EndGamePopup)
		{
			soundList.Play(soundList.buttonClick);

			if (sender.name == "ExitButton")
			{
				// MainMenu is set before ShowIngame, so the new Bind leaves the HUD hidden and
				// picks no light.
				gameState = GameState.MainMenu;
				ShowPopup(endGamePopup, false);
				ShowIngame(true);
				ShowMainMenu(true);
				ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = false;
			}
			else if (sender.name == "PlayVideoButton")
			{
				// The state stays EndGamePopup, which AdsVideoPlayed reads to revive the round
				// when the video finishes.
				ShowPopup(endGamePopup, false);

				TouchScreenActive(false);

				AdsHelper ads = FindObjectOfType<AdsHelper>();
				if (ads != null)
					ads.ShowVideoAd();

			}
			else if (sender.name == "ReplayButton")
			{
				gameState = GameState.Playing;
				ShowPopup(endGamePopup, false);

				// Starts a new round directly, without the tutorial check in ShowIngame.
				Bind();
			}
			else if (sender.name == "ShareButton")
			{
				// Type 1 takes the timed screenshot path in ActionShare.
				ActionShare(string.Format(languageManager.GetTextValue("STR_SHARE"), "" + correctCount, "http://www.balofogames.com.br"), 1);
			}
			else if (sender.name == "ShopButton")
			{
				gameState = GameState.ShopPopup;
				ShowPopup(endGamePopup, false);
				ShowPopup(shopPopup, true);

				// The shop opens on the equipped item.
				shopCurrentIndex = shopCurrentActiveIndex;
				ShopUpdateObjects();
			}
		}
		//end popup - shop
		else if (gameState == GameState.ShopPopup)
		{
			soundList.Play(soundList.buttonClick);

			if (sender.name == "BackButton")
			{
				gameState = GameState.EndGamePopup;
				ShowPopup(shopPopup, false);
				ShowPopup(endGamePopup, true);
			}
			else if (sender.name == "LeftButton")
			{
				ShopUpdate(true);
			}
			else if (sender.name == "RightButton")
			{
				ShopUpdate(false);
			}
			else if (sender.name == "BuyButton")
			{
				ShopBuyEquip(true);
			}
			else if (sender.name == "EquipButton")
			{
				ShopBuyEquip(false);
			}
			else if (sender.name == "PlayVideoButton")
			{
				// The state stays ShopPopup, so a finished video adds the reward instead of
				// reviving.
				TouchScreenActive(false);

				AdsHelper ads = FindObjectOfType<AdsHelper>();
				if (ads != null)
					ads.ShowVideoAd();
			}
		}
		//video admobs popup
		else if (gameState == GameState.VideoAdPopup)
		{
			soundList.Play(soundList.buttonClick);
			
			if (sender.name == "YesButton")
			{
				ShowPopup(videoAdPopup, false);
				
				AdsHelper ads = FindObjectOfType<AdsHelper>();
				if (ads != null)
					ads.ShowVideoAd();
			}
			else if (sender.name == "NoButton")
			{
				ShowPopup(videoAdPopup, false);
				
				// Declining goes back through PreEndGame, so the end popup returns after the
				// half-second delay.
				BindGameOver();
			}
		}
		//video admobs error popup
		else if (gameState == GameState.VideoAdErrorPopup)
		{
			soundList.Play(soundList.buttonClick);
			
			if (sender.name == "NoButton")
			{
				gameState = GameState.Playing;
				ShowPopup(videoAdErrorPopup, false);
			}
		}
	}

	/// <summary>
	/// Mirrors the Back buttons of each screen; Playing and PreEndGame have no branch, so the back
	/// key is ignored during play.
	/// </summary>
	public void OnBackButtonPressed()
	{
		//main menu
		if (gameState == GameState.MainMenu)
		{
			// From the main menu the back key quits the application.
			Application.Quit();
		}
		//config popup
		else if (gameState == GameState.ConfigPopup)
		{
			soundList.Play(soundList.buttonClick);
				
			gameState = GameState.MainMenu;
			ShowPopup(configPopup, false);
		}
		//about popup - return to config popup
		else if (gameState == GameState.AboutPopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.ConfigPopup;
			ShowPopup(aboutPopup, false);
			ShowPopup(configPopup, true);
		}
		//language popup - return to config popup
		else if (gameState == GameState.LanguagePopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.ConfigPopup;
			ShowPopup(languagePopup, false);
			ShowPopup(configPopup, true);
		}
		//end popup
		else if (gameState == GameState.EndGamePopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.MainMenu;
			ShowPopup(endGamePopup, false);
			ShowIngame(true);
			ShowMainMenu(true);
			ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().enabled = false;
		}
		//shop popup
		else if (gameState == GameState.ShopPopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.EndGamePopup;
			ShowPopup(shopPopup, false);
			ShowPopup(endGamePopup, true);
		}
		//tutorial popup - return to ingame
		else if (gameState == GameState.TutorialPopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.Playing;
			ShowPopup(tutorialPopup, false);
		}
		//pause popup - return to ingame
		else if (gameState == GameState.PausePopup)
		{
			soundList.Play(soundList.buttonClick);

			gameState = GameState.Playing;
			ShowPopup(pausePopup, false);
		}
		//video admobs error popup - return to ingame
		else if (gameState == GameState.VideoAdErrorPopup)
		{
			soundList.Play(soundList.buttonClick);
			
			gameState = GameState.Playing;
			ShowPopup(videoAdErrorPopup, false);
		}
		//video admobs popup - return to ingame
		else if (gameState == GameState.VideoAdPopup)
		{
			soundList.Play(soundList.buttonClick);
			
			gameState = GameState.Playing;
			ShowPopup(videoAdPopup, false);
		}
	}

	/// <summary>
	/// Applies the volume and saves the flag that InitMainMenu and the config popup read.
	/// </summary>
	public void OnSoundChanged(bool enabled)
	{
		if (enabled)
			soundList.SetMasterVolume(1.0f);
		else
			soundList.SetMasterVolume(0.0f);
		
		rms.saveBool("SoundEnabled", enabled);
	}
	#endregion

	#region final stages of game
	/// <summary>
	/// Called once per round end from Update; a revived round that ends again calls it again.
	/// </summary>
	private void UpdateAndShowEndGamePopup()
	{
		ShowPopup(endGamePopup, true);
		// Hidden here and shown a second later by ActionNewRecord when a record is set.
		endGamePopup.transform.Find("NewRecord").gameObject.SetActive(false);

		AdsHelper ads = FindObjectOfType<AdsHelper>();
		if (ads != null)
		{
			if (ads.CanShowVideoAd())
			{
				endGamePopup.transform.Find("FillPlayVideo").gameObject.SetActive(true);
				endGamePopup.transform.Find("AnotherChanceText").GetComponent<Text>().text = languageManager.GetTextValue("STR_ANOTHER_CHANCE");
				endGamePopup.transform.Find("AnotherChanceText").gameObject.SetActive(true);
				endGamePopup.transform.Find("PlayVideoButton").gameObject.SetActive(true);
				endGamePopup.transform.Find("GameOverText").gameObject.SetActive(false);
			}
			else
			{
				endGamePopup.transform.Find("FillPlayVideo").gameObject.SetActive(true);
				endGamePopup.transform.Find("AnotherChanceText").gameObject.SetActive(false);
				endGamePopup.transform.Find("PlayVideoButton").gameObject.SetActive(false);
				endGamePopup.transform.Find("GameOverText").GetComponent<Text>().text = languageManager.GetTextValue("STR_TRY_AGAIN");
				endGamePopup.transform.Find("GameOverText").gameObject.SetActive(true);
			}
		}
		else
		{
			endGamePopup.transform.Find("FillPlayVideo").gameObject.SetActive(true);
			endGamePopup.transform.Find("AnotherChanceText").gameObject.SetActive(false);
			endGamePopup.transform.Find("PlayVideoButton").gameObject.SetActive(false);
			endGamePopup.transform.Find("GameOverText").GetComponent<Text>().text = languageManager.GetTextValue("STR_TRY_AGAIN");
			endGamePopup.transform.Find("GameOverText").gameObject.SetActive(true);
		}

		// Adds the whole round score; BindRevive subtracts it again. Trace: total 100, round ends
		// at 12 → 112, revive → 100, ends at 20 → 120.
		maxScanned = maxScanned + correctCount;
		rms.saveInt("maxScanned", maxScanned);

		//new record
		if (correctCount > bestScore)
		{
			//action
			bestScore = correctCount;

			// Called by method name through Invoke, so renaming ActionNewRecord breaks this
			// silently.
			Invoke("ActionNewRecord", 1.0f);

			rms.saveInt("bestScore", bestScore);
		}

		//slideme wont allow
		if (definesList.SLIDEME_BUILD)
			endGamePopup.transform.Find("FillButtons").Find("ShareButton").gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays the record animation and posts the new best score to the leaderboard.
	/// </summary>
	private void ActionNewRecord()
	{
		soundList.Play(soundList.newRecord);

		endGamePopup.transform.Find("NewRecord").gameObject.SetActive(true);
		endGamePopup.transform.Find("NewRecord").GetComponent<Animator>().Play("MoveInLeftMoveOutRight");

		Social_PostScore(bestScore, "SCORE", "YOUR_LEADERBOARD_ID");
	}
	#endregion

	#region social
	/// <summary>
	/// socialManager is created only here and only under this condition; otherwise it stays null.
	/// </summary>
	private void Social_Init()
	{
		if (!definesList.SLIDEME_BUILD && !definesList.AMAZON_BUILD && definesList.USE_G_PLUS)
		{
			//init
			socialManager = new SocialManager();

			socialManager.SignIn();
		}
	}

	private void Social_PostScore(int score, string gamecenterID, string gID)
	{
		// Same guard as Social_Init, so the post is skipped whenever no manager was created.
		if (!definesList.SLIDEME_BUILD && !definesList.AMAZON_BUILD && definesList.USE_G_PLUS)
		{
			socialManager.PostScore(score, gamecenterID, gID);
		}
	}

	/// <summary>
	/// No guard; it is reached only from the config popup's leaderboard button, which is hidden
	/// when no manager exists.
	/// </summary>
	private void Social_ShowLeaderbaord()
	{
		socialManager.ShowLeaderboard();
	}

	/// <summary>
	/// Toggles the sign-in state; it is reached only from the config popup's log button.
	/// </summary>
	private void Social_Log()
	{
		if (socialManager.IsConnected())
		{
			socialManager.SignOut();
		}
		else
		{
			socialManager.SignIn();
		}
	}
	#endregion

	#region shop
	/// <summary>
	/// Clamps at both ends instead of wrapping, matching the arrows that ShopUpdateObjects hides.
	/// </summary>
	private void ShopUpdate(bool left)
	{
		if (left)
		{
			shopCurrentIndex--;
			if (shopCurrentIndex < 0)
				shopCurrentIndex = 0;
		}
		else
		{
			shopCurrentIndex++;
			if (shopCurrentIndex >= shopMaxItems)
			{
				shopCurrentIndex = shopMaxItems - 1;
			}
		}

		ShopUpdateObjects();
	}
	
	private void ShopUpdateObjects()
	{
		// The arrows are hidden at the first and last items.
		if (shopCurrentIndex == 0)
			shopPopup.transform.Find("LeftButton").gameObject.SetActive(false);
		else
			shopPopup.transform.Find("LeftButton").gameObject.SetActive(true);

		if (shopCurrentIndex == shopMaxItems - 1)
			shopPopup.transform.Find("RightButton").gameObject.SetActive(false);
		else
			shopPopup.transform.Find("RightButton").gameObject.SetActive(true);
		shopPopup.transform.Find("SkinText").GetComponent<Text>().text = ShopClass.ShopContent[shopCurrentIndex].name;
		shopPopup.transform.Find("PriceText").GetComponent<Text>().text = string.Format(languageManager.GetTextValue("STR_SHOP_DESC"), ShopClass.ShopContent[shopCurrentIndex].price);
		shopPopup.transform.Find("TotalText").GetComponent<Text>().text = string.Format(languageManager.GetTextValue("STR_TOTAL_SCANNED"), maxScanned);
		shopPopup.transform.Find("AnotherChanceText").GetComponent<Text>().text = string.Format(languageManager.GetTextValue("STR_SHOP_VIDEO"), kDefaultVideoReward);
		// An item unlocks only when its price is strictly below the total; price 100 with total
		// 100 stays locked. The price is never subtracted from the total.
		if (ShopClass.ShopContent[shopCurrentIndex].price >= maxScanned)
		{
			shopPopup.transform.Find("EquipButton").gameObject.SetActive(false);
		}
		else
		{
			shopPopup.transform.Find("EquipButton").gameObject.SetActive(true);
			// An unlocked item shows no price text.
			shopPopup.transform.Find("PriceText").GetComponent<Text>().text = "";
		}

		//SKIN
		shopPopup.transform.Find("Skin").Find("SkinHead").GetComponent<Image>().sprite = ShopClass.ShopContent[shopCurrentIndex].image;

		AdsHelper ads = FindObjectOfType<AdsHelper>();
		if (ads != null)
		{
			if (ads.CanShowVideoAd())
			{
				shopPopup.transform.Find("FillPlayVideo").gameObject.SetActive(true);
				shopPopup.transform.Find("AnotherChanceText").gameObject.SetActive(true);
				shopPopup.transform.Find("PlayVideoButton").gameObject.SetActive(true);
			}
			else
			{
				shopPopup.transform.Find("FillPlayVideo").gameObject.SetActive(false);
				shopPopup.transform.Find("AnotherChanceText").gameObject.SetActive(false);
				shopPopup.transform.Find("PlayVideoButton").gameObject.SetActive(false);
			}
		}
		else
		{
			shopPopup.transform.Find("FillPlayVideo").gameObject.SetActive(false);
			shopPopup.transform.Find("AnotherChanceText").gameObject.SetActive(false);
			shopPopup.transform.Find("PlayVideoButton").gameObject.SetActive(false);
		}
	}

	private void ShopBuyEquip(bool buy)
	{
		if (buy)
		{

		}
		else
		{
			// The same strict check as the shop display, so a locked item cannot be equipped.
			if (ShopClass.ShopContent[shopCurrentIndex].price >= maxScanned)
				return;
			shopCurrentActiveIndex = shopCurrentIndex;
			rms.saveInt("shopCurrentActiveIndex", shopCurrentActiveIndex);

			//continue flow (game)
			gameState = GameState.EndGamePopup;
			ShowPopup(shopPopup, false);
			ShowPopup(endGamePopup, true);
		}
	}
	
	/// <summary>
	/// The first branch changes the state to Playing, so one finished video never both revives and
	/// rewards.
	/// </summary>
	private void AdsVideoPlayed()
	{
		//continue from last play position
		if (gameState == GameState.EndGamePopup)
		{
			gameState = GameState.Playing;
			// The end popup was hidden before the ad, so play resumes directly.
			BindRevive();
		}

		//reward user with skins
		if (gameState == GameState.ShopPopup)
		{
			maxScanned = maxScanned + kDefaultVideoReward;
			rms.saveInt("maxScanned", maxScanned);
			ShopUpdateObjects();
		}
	}

	/// <summary>
	/// Any result other than Skipped counts as watched.
	/// </summary>
	private void HandleOnVideoAdFinished(AdsHelper.VideoAdReturnValue val)
	{
		//skip play
		if (val != AdsHelper.VideoAdReturnValue.Skipped)
		{
			AdsVideoPlayed();
		}
		else if (gameState == GameState.EndGamePopup)
		{
			// A skipped revive video brings back the end popup that PlayVideoButton hid.
			ShowPopup(endGamePopup, true);
		}
		// Runs on every result to undo the TouchScreenActive(false) done before the ad.
		TouchScreenActive(true);
	}
	#endregion

	/// <summary>
	/// Type 0 opens a text-only share sheet; type 1 hides the banner and popup first so the
	/// screenshot shows only the play field.
	/// </summary>
	private void ActionShare(string text, int type)
	{
		if (type == 0)
		{
			ShareSheet shareSheet = new ShareSheet();
			shareSheet.Text = text;
			NPBinding.UI.SetPopoverPointAtLastTouchPosition();
			NPBinding.Sharing.ShowView(shareSheet, null);
		}
		else if (type == 1)
		{
			shareText = text;
			StartScreenshotFlow();
			// Both steps are called by name through Invoke: the sheet opens after 0.7 seconds,
			// once the popup and banner are gone, and the view is restored at 1.2 seconds.
			Invoke("MiddleScreenshotFlow", 0.7f);
			Invoke("EndScreenshotFlow", 1.2f);
		}
	}
	/// <summary>
	/// Holds the text between ActionShare and the delayed MiddleScreenshotFlow.
	/// </summary>
	string shareText = string.Empty;
	
	private void StartScreenshotFlow()
	{
		AdsHelper ads = FindObjectOfType<AdsHelper>();
		if (ads != null)
			ads.HideAdMobBanner();
		
		ShowPopup(endGamePopup, false);
		// Shows the share bubble in the screenshot in place of the cursing one.
		ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().sprite = spriteList.securityTalkShare;
	}
	
	private void MiddleScreenshotFlow()
	{
		ShareSheet shareSheet = new ShareSheet();
		shareSheet.Text = shareText;
		// Attaches a screenshot of the screen as it is at this moment, after the popup and banner
		// were hidden.
		shareSheet.AttachScreenShot();
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();
		NPBinding.Sharing.ShowView(shareSheet, null);
	}
	
	private void EndScreenshotFlow()
	{
		AdsHelper ads = FindObjectOfType<AdsHelper>();
		if (ads != null)
			ads.ShowAdMobBanner();
		
		ShowPopup(endGamePopup, true);
		// Puts back the cursing bubble that CheckResult shows when a round is lost.
		ingameObject.transform.Find("OfficerTalk").GetComponent<Image>().sprite = spriteList.securityTalkCurse;

	}
}
