// The player: it does Unity's part for the game's scripts and no more. It builds the two scenes in
// code as their scene files would hold them (art and sounds are blank placeholders named after
// their fields), runs frames on simulated time and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
	public const float FrameTime = 1 / 30f;
	const string Usage = "commands: wait S, tap NAME, key K (Escape, A, P, L), show, quit";
	readonly string[] settings;
	readonly HashSet<string> applied = new HashSet<string>();

	public static void Main(string[] args)
	{
		Player player = new Player(args, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Balofo Games", CurrentBundleVersion.name));
		Console.WriteLine(Usage);
		string line;
		while ((line = Console.ReadLine()) != null && player.Run(line)) { }
	}

	/// <summary>Starts scene 0; each argument Type.field=value sets that field on the scene's component of that type.</summary>
	public Player(string[] args, string saveFolder)
	{
		settings = args;
		Engine.Reset();
		Directory.CreateDirectory(Application.persistentDataPath = saveFolder);
		// Scene 0 builds and applies its settings before Engine.LoadScene runs Awake, so any field
		// set from the command line is in place before the component's Awake or Start. Passing
		// false here means a setting with no match in the splash scene is not reported yet.
		Engine.RegisterScene(0, () => { BuildSplash(); Apply(false); });
		Engine.RegisterScene(1, () => { BuildGame(); Apply(true); });
		Engine.LoadScene(0);
	}

	/// <summary>Runs one command; false once the game has quit.</summary>
	public bool Run(string line)
	{
		// Splits into the command and everything after the first space. A command with no
		// argument, such as "tap" alone, has no word[1], so reading it throws
		// IndexOutOfRangeException and the usage is printed.
		string[] word = line.Trim().Split(' ', 2);
		try
		{
			switch (word[0])
			{
				case "wait":
					// The seconds are rounded to whole frames, so "wait 0.5" runs 15 frames and
					// "wait 0.01" gives 0.3, which rounds to no frame at all. The loop stops early
					// once the game calls Application.Quit.
					for (int i = (int)Math.Round(float.Parse(word[1], CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Engine.quit; i--)
						Engine.Frame(FrameTime);
					break;
				case "tap": Tap(word[1]); break;
				case "key":
					// An unknown key name makes Enum.Parse throw ArgumentException. The key is
					// held for exactly one frame, because Engine.Frame clears keysDown at its end,
					// so Input.GetKeyDown sees it only during that frame.
					Engine.keysDown.Add(Enum.Parse<KeyCode>(word[1], true));
					Engine.Frame(FrameTime);
					break;
				case "show": Show(); break;
				// Leaves the command loop without calling Application.Quit, so no quit message is
				// printed.
				case "quit": return false;
				case "": break;
				default: Console.WriteLine(Usage); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			Console.WriteLine(Usage);
		}
		return !Engine.quit;
	}

	/// <summary>
	/// Each "Type.field=value" sets a public field on the first component, in root and
	/// parents-first order, whose class name matches. For example, Countdown.timeout=3 replaces the
	/// 5 that BuildSplash gives it. A setting is tried again in every scene, so one that matches in
	/// both scenes is set in both.
	/// </summary>
	void Apply(bool lastScene)
	{
		foreach (string setting in settings)
		{
			string[] part = setting.Split('=', 2);
			string[] name = part[0].Split('.', 2);
			Component target = Engine.roots.SelectMany(Engine.Tree).SelectMany(o => o.components).FirstOrDefault(c => c.GetType().Name == name[0]);
			// The field is null when the setting lacks '=' or '.', when no component has that type
			// name, or when it has no public field of that name.
			FieldInfo field = part.Length == 2 && name.Length == 2 ? target?.GetType().GetField(name[1]) : null;
			if (field != null)
			{
				try
				{
					// An enum value is parsed by its member name. Any other value uses the
					// invariant culture, so "0.5" reads with a point on every system.
					field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, part[1]) : Convert.ChangeType(part[1], field.FieldType, CultureInfo.InvariantCulture));
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
				{
					Console.WriteLine("not set, the value does not convert: " + setting);
				}
				// A setting that matched a field but failed to convert is still marked as applied,
				// so scene 1 does not also report it as a missing field.
				applied.Add(setting);
			}
			else if (lastScene && !applied.Contains(setting))
				Console.WriteLine("not set, no such component field: " + setting);
		}
	}

	/// <summary>Does what the button's onClick does in the scene.</summary>
	void Tap(string name)
	{
		// Visible yields objects in drawing order, so the last match is the topmost, which picks
		// the right one of several BackButtons. Meeting a shown bgBlocker clears any earlier
		// match, because the blocker covers everything drawn before it, such as the menu under
		// Containers.
		GameObject target = null;
		foreach (GameObject o in Visible(Engine.roots))
			if (o.name == "bgBlocker")
				target = null;
			else if (o.name == name && Tappable(o))
				target = o;
		if (target == null)
			Console.WriteLine("no button " + name + " on screen");
		else if (target.GetComponent<TouchRouter>() != null)
			target.GetComponent<TouchRouter>().OnObjectTouched();
		else if (target.GetComponent<OpenUrlOnClick>() != null)
			target.GetComponent<OpenUrlOnClick>().OnClick();
		else
			target.GetComponent<SoundButtonToggle>().OnSoundToggled();
		// One frame runs after the tap so that Start, Update, coroutines and Invoke calls can
		// react to it.
		Engine.Frame(FrameTime);
	}

	static bool Tappable(GameObject o) => o.GetComponent<TouchRouter>() != null || o.GetComponent<OpenUrlOnClick>() != null || o.GetComponent<SoundButtonToggle>() != null;

	/// <summary>What is on screen, in drawing order: active, not moved off it, not in a hidden popup.</summary>
	static IEnumerable<GameObject> Visible(IEnumerable<GameObject> level)
	{
		foreach (GameObject o in level.ToList())
		{
			Animator popup = o.GetComponent<Animator>();
			Vector3 p = o.transform.position;
			// An object is hidden, along with everything under it, when it is inactive, when its
			// Animator has IsDisplayed set to false (a popup with no such bool yet counts as
			// shown), or when it sits 5000 or more from the origin on x or y, as PersonTemplate
			// does at -10000.
			if (!o.activeSelf || (popup != null && popup.bools.TryGetValue("IsDisplayed", out bool shown) && !shown) || Math.Abs(p.x) >= 5000 || Math.Abs(p.y) >= 5000)
				continue;
			yield return o;
			foreach (GameObject c in Visible(o.transform.children.Select(t => t.gameObject)))
				yield return c;
		}
	}

	void Show()
	{
		foreach (GameObject o in Visible(Engine.roots))
		{
			Text text = o.GetComponent<Text>();
			Image image = o.GetComponent<Image>();
			Animator animator = o.GetComponent<Animator>();
			// Empty grouping nodes such as Containers are skipped, but their visible children are
			// still listed.
			if (text == null && image == null && animator == null && !Tappable(o))
				continue;
			// Each line is indented two spaces for every ancestor, so a child of Canvas's child
			// gets four spaces.
			int depth = 0;
			for (Transform t = o.transform.parent; t != null; t = t.parent)
				depth++;
			Vector3 p = o.transform.position;
			StringBuilder line = new StringBuilder($"{new string(' ', 2 * depth)}{o.name} at ({p.x:F0}, {p.y:F0})");
			Quaternion q = o.transform.localRotation;
			// Only the z part of the rotation is read, as an angle of 2·atan2(z, w). For example,
			// AngleAxis(90) about z gives z = sin 45° and w = cos 45°, which prints "turned 90
			// degrees".
			if (q.z != 0)
				line.Append($" turned {2 * Math.Atan2(q.z, q.w) * 180 / Math.PI:F0} degrees");
			if (text != null)
				line.Append(" \"" + text.text.Replace("\n", " / ") + "\"");
			if (image != null)
				line.Append(image.enabled ? " image=" + image.sprite?.name : " image hidden");
			if (image != null && image.fillAmount != 1)
				line.Append($" fill={image.fillAmount:F2}");
			if (animator != null)
				line.Append(" animator" + (animator.state == null ? "" : " " + animator.state) + string.Concat(animator.bools.Select(b => $" {b.Key}={b.Value}")));
			if (Tappable(o))
				line.Append(" [tap]");
			Console.WriteLine(line);
		}
	}

	#region scenes
	/// <summary>
	/// The new object first registers itself as a root, and SetParent moves it under the parent.
	/// The local position is set afterwards, so x and y are measured from the parent.
	/// </summary>
	static GameObject Node(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	/// <summary>Adds a component whose empty art and sound fields get placeholders named after them.</summary>
	static T Add<T>(GameObject go) where T : Component, new()
	{
		// Because components are added while the engine is building, Awake is not run here. Any
		// public Sprite or AudioClip field that is still null gets a blank object named after the
		// field; for example, SoundButtonToggle.soundOnImage becomes a sprite named
		// "soundOnImage".
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields())
			if ((f.FieldType == typeof(Sprite) || f.FieldType == typeof(AudioClip)) && f.GetValue(c) == null)
			{
				UnityEngine.Object placeholder = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
				placeholder.name = f.Name;
				f.SetValue(c, placeholder);
			}
		return c;
	}

	static GameObject Picture(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = Node(name, parent, x, y);
		Add<Image>(go).sprite = new Sprite { name = name };
		return go;
	}

	static GameObject Button(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = Picture(name, parent, x, y);
		Add<TouchRouter>(go);
		return go;
	}

	static GameObject Label(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = Node(name, parent, x, y);
		Add<Text>(go);
		return go;
	}

	/// <summary>
	/// Taking the object out of roots keeps it from running or being shown. Gameplay gets it as a
	/// field and copies it into the scene with Instantiate.
	/// </summary>
	static GameObject Prefab(string name) => Engine.Asset(Node(name, null));

	/// <summary>
	/// The Animator lets Visible hide the popup whenever its IsDisplayed bool is false.
	/// </summary>
	static GameObject Popup(string name)
	{
		GameObject go = Prefab(name);
		Add<Animator>(go);
		return go;
	}

	/// <summary>
	/// Builds a chain of nested nodes and returns the deepest, so a label can be hung at the end of
	/// ScrollView/Viewport/Content.
	/// </summary>
	static GameObject Nest(GameObject go, params string[] names)
	{
		foreach (string name in names)
			go = Node(name, go);
		return go;
	}

	static void BuildSplash()
	{
		Countdown countdown = Add<Countdown>(Node("Countdown", null));
		countdown.timeout = 5;
		// Scene 1 is the one that BuildGame fills, as registered in the constructor.
		countdown.sceneToLoad = 1;
		Add<RotateController>(Picture("Spinner", Node("Canvas", null))).speed = 100;
	}

	static void BuildGame()
	{
		// Canvas children are drawn in this order: Containers, then bgBlocker, then Popups. Tap
		// depends on that order, since a shown blocker hides the screens beneath it but not the
		// popups above it.
		GameObject canvas = Node("Canvas", null);
		GameObject containers = Node("Containers", canvas);
		GameObject blocker = Picture("bgBlocker", canvas);
		GameObject popups = Node("Popups", canvas);

		GameObject menu = Prefab("MainMenu");
		SlideController slide = Add<SlideController>(Picture("Title", menu, 0, 600));
		slide.speed = 50;
		slide.distance = 40;
		Button("PlayButton", menu, 0, 0);
		Button("ConfigButton", menu, -300, -600);
		Button("MoreGamesButton", menu, 300, -600);
		GameObject menuSound = Picture("MenuSoundButton", menu, 0, -800);
		// The button starts with the soundOnImage placeholder that Add made. It has no
		// TouchRouter, so Tap uses its SoundButtonToggle.
		menuSound.GetComponent<Image>().sprite = Add<SoundButtonToggle>(menuSound).soundOnImage;
		Add<LocalizedText>(Label("HowToPlayText", menu, 0, -300)).localizedKey = "STR_TUTORIAL";

		GameObject ingame = Prefab("Ingame");
		Node("PeoplePosition", ingame, 0, -300);
		Picture("ScannerMachineShadow", ingame, 0, 140);
		Add<Animator>(Picture("Scanner", ingame, 0, 150));
		GameObject officer = Node("Officer", ingame, 250, 150);
		Add<Animator>(officer);
		Picture("Head", officer, 0, 80);
		Picture("OfficerTalk", ingame, 250, 400);
		GameObject texts = Node("Texts", ingame, 0, 800);
		Label("TextCounter", texts);
		Label("TextBestScore", texts, 0, -80);
		GameObject bar = Node("ProgressBar", ingame, -450, 0);
		// BarFill is given a 40 by 600 size in place of the default 100 by 100.
		Picture("BarFill", bar).GetComponent<RectTransform>().sizeDelta = new Vector2(40, 600);
		Picture("BarFillGlow", bar);
		Button("LeftSideScreen", ingame, -270, 0);
		Button("RightSideScreen", ingame, 270, 0);
		Button("BackButton", ingame, -450, 850);

		GameObject people = Prefab("People");
		// At -10000 the template lies off screen, so Tap and Show ignore it. When the prefab is
		// cloned, Move.obj is remapped to the copy of the template.
		GameObject template = Picture("PersonTemplate", people, -10000, 0);
		Add<Animator>(template);
		Add<Person>(template);
		Add<Move>(template).obj = template;
		for (int i = 1; i <= 10; i++)
			Node("Person" + i, people, 0, 530 - 80 * i);
		Node("PersonOutLeft", people, -700, 450);
		Node("PersonOutRight", people, 700, 450);

		GameObject language = Popup("LanguagePopup");
		Picture("SelectedImage", language);
		Button("en", language, -200, 0);
		Button("pt", language, 200, 0);
		Button("BackButton", language, 0, -600);

		GameObject about = Popup("AboutPopup");
		Label("Text", Nest(about, "ScrollView", "Viewport", "Content"));
		GameObject link = Label("SiteLink", about, 0, -400);
		link.GetComponent<Text>().text = "www.balofogames.com.br";
		Add<OpenUrlOnClick>(link).urlToOpen = "http://www.balofogames.com.br";
		Button("BackButton", about, 0, -600);

		GameObject tutorial = Popup("TutorialPopup");
		Label("Text", Nest(tutorial, "ScrollView", "Viewport", "Content"));
		Button("OkButton", tutorial, 0, -600);

		GameObject config = Popup("ConfigPopup");
		Add<SoundButtonToggle>(Button("SoundButton", config, 0, 300));
		Button("LanguageButton", config, 0, 150);
		Button("AboutButton", config, 0, 0);
		Add<ButtonToggle>(Button("SocialLogButton", config, 0, -150));
		Button("LeaderboardButton", config, 0, -300);
		Button("BackButton", config, 0, -600);

		GameObject pause = Popup("PausePopup");
		Label("Text", pause);

		GameObject end = Popup("EndGamePopup");
		Add<Animator>(Picture("NewRecord", end, 0, 500));
		Picture("FillPlayVideo", end, 0, 200);
		Label("AnotherChanceText", end, 0, 250);
		Button("PlayVideoButton", end, 0, 150);
		Label("GameOverText", end, 0, 250);
		Button("ShareButton", Node("FillButtons", end, 0, -200));
		Button("ExitButton", end, -300, -400);
		Button("ReplayButton", end, 0, -400);
		Button("ShopButton", end, 300, -400);

		GameObject shop = Popup("ShopPopup");
		Button("LeftButton", shop, -400, 200);
		Button("RightButton", shop, 400, 200);
		Label("SkinText", shop, 0, 500);
		Label("PriceText", shop, 0, -100);
		Label("TotalText", shop, 0, -200);
		Label("AnotherChanceText", shop, 0, -300);
		Button("EquipButton", shop, 0, -450);
		Picture("SkinHead", Node("Skin", shop, 0, 200));
		Picture("FillPlayVideo", shop, 0, -350);
		Button("PlayVideoButton", shop, 0, -350);
		Button("BackButton", shop, 0, -700);

		GameObject videoAd = Popup("VideoAdPopup");
		Label("Text", videoAd);
		Button("YesButton", videoAd, -200, -300);
		Button("NoButton", videoAd, 200, -300);

		GameObject videoAdError = Popup("VideoAdErrorPopup");
		Label("Text", videoAdError);
		Button("NoButton", videoAdError, 0, -300);

		GameObject gameplayObject = Node("Gameplay", null);
		// The tag lets GameObject.FindGameObjectWithTag("Gameplay") find this object.
		gameplayObject.tag = "Gameplay";
		Gameplay gameplay = Add<Gameplay>(gameplayObject);
		Add<SoundList>(gameplayObject);
		Add<SpriteList>(gameplayObject);
		Add<DefinesList>(gameplayObject);
		// This cast works because every GameObject in this engine is given a RectTransform.
		gameplay.containerParent = (RectTransform)containers.transform;
		gameplay.popupsContainerParent = (RectTransform)popups.transform;
		gameplay.bgBlocker = blocker;
		gameplay.mainMenuPrefab = menu;
		gameplay.ingamePrefab = ingame;
		gameplay.ingamePeopleContainerPrefab = people;
		gameplay.ingamePeopleContainerPrefab2 = Prefab("People2");
		gameplay.languagePopupPrefab = language;
		gameplay.aboutPopupPrefab = about;
		gameplay.tutorialPopupPrefab = tutorial;
		gameplay.configPopupPrefab = config;
		gameplay.pausePopupPrefab = pause;
		gameplay.endGamePopupPrefab = end;
		gameplay.shopPopupPrefab = shop;
		gameplay.videoAdPopupPrefab = videoAd;
		gameplay.videoAdErrorPopupPrefab = videoAdError;

		Add<AdsHelper>(Node("AdsHelper", null));

		CaptureScreenshot capture = Add<CaptureScreenshot>(Node("CaptureScreenshot", null));
		capture.resolutions = new[] { new CaptureScreenshot.Res { width = 1920, height = 1080 }, new CaptureScreenshot.Res { width = 1080, height = 1920 } };
		capture.gameplay = gameplay;
	}
	#endregion
}
