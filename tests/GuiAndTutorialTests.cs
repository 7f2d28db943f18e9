// Tests of the tutorial's state tree (TutorialController over hfsm.CompositeState), the SG
// easing equations, bitmap fonts read from a descriptor (SGFonts, SpriteFont) and SGLabel's layout,
// through the project's classes on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuScene;

public class GuiAndTutorialTests : IDisposable
{
	// A font of three glyphs in a 128x64 texture: A, V and the space, with A-V kerned by -3.
	const string FontDescriptor =
		"info face=\"Gui Test\" size=32 bold=0 italic=0 padding=0,0,0,0\n" +
		"common lineHeight=30 base=24 scaleW=128 scaleH=64 pages=1\n" +
		"page id=0 file=\"GuiTestFont.png\"\n" +
		"chars count=3\n" +
		"char id=65 x=10 y=4 width=20 height=24 xoffset=1 yoffset=3 xadvance=22 page=0 chnl=15\n" +
		"char id=86 x=40 y=4 width=18 height=24 xoffset=0 yoffset=3 xadvance=19 page=0 chnl=15\n" +
		"char id=32 x=0 y=0 width=0 height=0 xoffset=0 yoffset=24 xadvance=8 page=0 chnl=15\n" +
		"kernings count=1\n" +
		"kerning first=65 second=86 amount=-3\n";

	readonly string resourcesPath = EngineHost.ResourcesPath;
	readonly string folder = Path.Combine(Path.GetTempPath(), "guitests-" + Guid.NewGuid().ToString("N"));

	public GuiAndTutorialTests()
	{
		FreshEngine(Path.Combine(folder, "data"));
		TutorialController.Instance.Reset();
		// The tutorial's arrows outlive a scene; the ones an earlier test's scene dropped go.
		TutorialGUIFactory.DestroyTutorialArrow();
	}

	public void Dispose()
	{
		Close(folder, resourcesPath);
	}

	// The descriptor as a text asset of a Resources folder (the texture, Fonts/GuiTestFont, is
	// missing art: a blank placeholder).
	TextAsset FontAsset()
	{
		EngineHost.ResourcesPath = Path.Combine(folder, "Resources");
		Directory.CreateDirectory(Path.Combine(EngineHost.ResourcesPath, "FontData"));
		File.WriteAllText(Path.Combine(EngineHost.ResourcesPath, "FontData", "GuiTestFont.txt"), FontDescriptor);
		return (TextAsset)Resources.Load("FontData/GuiTestFont");
	}

	static ITutorialState Step(string path)
	{
		return (ITutorialState)TutorialController.Instance.RootState.GetConcatenated(path);
	}

	[Fact]
	public void TutorialTreeIsBuiltEnteredByPathAndItsFlagsComeBackAfterPersistAndLoad()
	{
		TutorialController tutorial = TutorialController.Instance;
		tutorial.GameSlot = 3;
		tutorial.Init();

		// Every composite builds its steps when it is added, down to the fourth level.
		Assert.NotNull(Step("gameTutorial:level01Tutorial:tutorialStep2:subStep4"));
		Assert.Equal("NoTutorial", tutorial.RootState.CurrentState.Id);
		Assert.Null(tutorial.SetTutorialState("noSuchTutorial"));

		// A composite is completed once all its steps are.
		Step("gameTutorial:level01Tutorial:tutorialStep1").Completed = true;
		Step("gameTutorial:level01Tutorial:tutorialStep3").Completed = true;
		Step("gameTutorial:level01Tutorial:tutorialStep4").Completed = true;
		Assert.False(tutorial.IsTutorialCompleted("gameTutorial:level01Tutorial"));
		Step("gameTutorial:level01Tutorial:tutorialStep2").Completed = true;
		Assert.True(tutorial.IsTutorialCompleted("gameTutorial:level01Tutorial"));
		tutorial.Persist();

		tutorial.Reset();
		tutorial = TutorialController.Instance;
		tutorial.Init();
		Assert.False(tutorial.IsTutorialCompleted("gameTutorial:level01Tutorial:tutorialStep2:subStep3"));
		tutorial.Load(3);
		Assert.True(tutorial.IsTutorialCompleted("gameTutorial:level01Tutorial:tutorialStep2:subStep3"));
		Assert.True(tutorial.IsTutorialCompleted("gameTutorial:level01Tutorial"));
		Assert.False(tutorial.IsTutorialCompleted("gameTutorial:level02Tutorial"));

		Assert.Same(tutorial.RootState.Get("NoTutorial"), tutorial.SetTutorialState("NoTutorial"));
		Assert.True(tutorial.RootState.Get("NoTutorial").Active);
	}

	// The menu's first two steps as ScreenControllerGUI enters them: an arrow each; leaving the
	// first completes it and saves the slot.
	[Fact]
	public void TutorialStepsAreEnteredByPathAndALeftStepIsCompletedAndSaved()
	{
		// The shipped views: the panels and arrows TutorialGUIFactory loads from Resources.
		EngineHost.SetScreen(1136, 640);
		new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		TutorialController tutorial = TutorialController.Instance;
		tutorial.GameSlot = 2;
		tutorial.Init();

		ITutorialState first = tutorial.SetTutorialState("menuTutorial:menuTutorialStep1");
		Assert.Same(Step("menuTutorial:menuTutorialStep1"), first);
		TutorialArrow arrow = GameObject.Find("TutorialArrow_Tutorial0").GetComponent<TutorialArrow>();
		Assert.True(arrow.gameObject.activeInHierarchy && arrow.downArrowImg.gameObject.activeSelf);
		Assert.False(arrow.upArrowImg.gameObject.activeSelf);
		EngineHost.Frames(5, 0.02f);

		// Entering the same step again changes nothing.
		Assert.Same(first, tutorial.SetTutorialState("menuTutorial:menuTutorialStep1"));
		Assert.False(first.Completed);

		ITutorialState second = tutorial.SetTutorialState("menuTutorial:menuTutorialStep2");
		Assert.True(first.Completed);
		Assert.False(second.Completed);
		Assert.True(arrow.gameObject.activeInHierarchy);
		Assert.Empty(EngineHost.Errors);

		tutorial.Reset();
		PersistenceManager.ResetPersistenceManager();
		tutorial = TutorialController.Instance;
		tutorial.Init();
		tutorial.Load(2);
		Assert.True(tutorial.IsTutorialCompleted("menuTutorial:menuTutorialStep1"));
		Assert.False(tutorial.IsTutorialCompleted("menuTutorial:menuTutorialStep3"));
	}

	// Every message of the tutorial tree, the menu's, the shop's and the levels' alike, shows its
	// text from the shipped pack in its panel (the message or the sandwich panel); a sandwich
	// panel, like the message panel, closes on a tap and completes its step. (No level runs here:
	// the waves a level's step starts when it closes are off.)
	[Fact]
	public void EveryTutorialMessageShowsItsText()
	{
		TutorialController tutorial = TutorialWithItsViews();

		List<string> steps = new List<string>();
		MessageSteps(tutorial.RootState, "", steps);
		Assert.Equal(20, steps.Count);
		bool sandwichClosed = false;
		foreach (string path in steps) {
			string[] before = PanelTexts();
			tutorial.SetTutorialState(path);
			string[] after = PanelTexts();
			int shown = after[0] != before[0] ? 0 : 1;
			Assert.True(after[shown] != before[shown], path + " shows no text");
			Assert.Matches("^[^!]", after[shown]);
			if (shown == 1 && !sandwichClosed) {
				SandwichPanel sandwich = GameObject.Find("SandwichPanel_Tutorial").GetComponent<SandwichPanel>();
				TapUntil(sandwich, () => Step(path).Completed);
				Assert.False(sandwich.gameObject.activeSelf);
				sandwichClosed = true;
			}
		}
		Assert.True(sandwichClosed);
		Assert.Empty(EngineHost.Errors);
	}

	// The first level's opening message has two pages in the sandwich panel: a second tap while
	// the first page fades out closes it and completes its step without an error.
	[Fact]
	public void ADoubleTapOnTheTwoPageSandwichPanelClosesIt()
	{
		TutorialController tutorial = TutorialWithItsViews();

		string path = "gameTutorial:level01Tutorial:tutorialStep1";
		tutorial.SetTutorialState(path);
		SandwichPanel sandwich = GameObject.Find("SandwichPanel_Tutorial").GetComponent<SandwichPanel>();
		Assert.Equal(2, Lang.getTextArray("TUTORIAL_LEVEL01_MESSAGE01").Length);
		SGAnimation moveIn = SGAnimation.GetAnimation(sandwich.FindChild("0_box_Sandwich").gameObject, "movein");
		RunUntil(() => !moveIn.IsPlaying());

		sandwich.OnClickAction(null, null);
		sandwich.OnClickAction(null, null);
		RunUntil(() => Step(path).Completed);
		Assert.False(sandwich.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// The tutorial of slot 2 over the SG GUI and the shipped texts, in a stage with no waves.
	static TutorialController TutorialWithItsViews()
	{
		EngineHost.SetScreen(1136, 640);
		new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		Lang.initialize(Resources.Load("LangPack", typeof(TextAsset)) as TextAsset, "eng");
		TutorialController tutorial = TutorialController.Instance;
		tutorial.GameSlot = 2;
		tutorial.Init();
		StageInfo stage = Make<StageInfo>("StageInfo");
		stage.autogenerateEnemies = false;
		tutorial.CurrentStageInfo = stage;
		TutorialGUIFactory.Init();
		return tutorial;
	}

	// The paths of the message steps under the state, in the order the tree holds them.
	static void MessageSteps(hfsm.State state, string path, List<string> steps)
	{
		if (state is MessageTutorialStep) {
			steps.Add(path);
		} else if (state is hfsm.CompositeState) {
			((hfsm.CompositeState)state).ApplyActionToSubStates(sub => MessageSteps(sub, path == "" ? sub.Id : path + ":" + sub.Id, steps));
		}
	}

	// The texts of the tutorial's message and sandwich panels' labels.
	static string[] PanelTexts()
	{
		return new[] { "MessagePanel_Tutorial/0_box_Message/0_label_Text", "SandwichPanel_Tutorial/0_box_Sandwich/0_label_Text" }.Select(label => {
			GameObject found = GameObject.Find(label);
			return found == null ? "" : found.GetComponent<SGLabel>().text;
		}).ToArray();
	}

	// The steps of a tree as the tutorial builds it: entering, leaving and skipping them.
	[Fact]
	public void SettingAPathLeavesTheCurrentStepAndEntersTheNewOneOnce()
	{
		TutorialController controller = TutorialController.Instance;
		TutorialCompositeState root = new TutorialCompositeState("root", controller);
		TutorialCompositeState menu = new TutorialCompositeState("menu", controller);
		TutorialStep first = new TutorialStep("first", controller);
		TutorialStep second = new TutorialStep("second", controller);
		root.Add(menu);
		root.Add(new TutorialState("idle", controller));
		menu.Add(first);
		menu.Add(second);
		Assert.False(menu.Add(new TutorialStep("first", controller)));

		string log = "";
		first.TutorialStepEvent += () => log += "+first ";
		first.TutorialStepQuitEvent += () => log += "-first ";
		second.TutorialStepEvent += () => log += "+second ";
		second.TutorialStepQuitEvent += () => log += "-second ";

		Assert.Same(first, root.SetStates("menu:first"));
		Assert.True(root.Active && menu.Active && first.Active);
		// Asked again, the active step is neither left nor entered again.
		root.SetStates("menu:first");
		root.SetStates("menu:second");
		Assert.Equal("+first -first +second ", log);
		Assert.Same(second, root.CurrentState);

		// Leaving the composite leaves its current step.
		root.SetStates("idle");
		Assert.Equal("+first -first +second -second ", log);
		Assert.False(menu.Active);

		// A completed step is still reached, but not entered.
		first.Completed = true;
		Assert.Same(first, root.SetStates("menu:first"));
		Assert.False(first.Active);
		Assert.Equal("+first -first +second -second ", log);
		Assert.Null(root.SetStates("menu:first:deeper"));

		second.Completed = true;
		Assert.True(root.IsCompleted("menu"));
		root.Reset();
		Assert.False(first.Completed || second.Completed);
	}

	// A message step hides its arrow only when its message hides: left by the start button
	// (ArmorSelectionGUI.cs:159) while up, as the menu's step 3 can be, the arrow goes with the
	// menu's controller when the level loads, and the next scene's arrow step needs a new one.
	[Fact]
	public void AnArrowLeftUpWhenTheSceneChangesIsMadeAgainForTheNextScene()
	{
		EngineHost.SetScreen(1136, 640);
		EngineHost.LoadLevelHook = level => new GameObject("SGController").AddComponent<SGController>();
		new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		TutorialController tutorial = TutorialController.Instance;
		tutorial.GameSlot = 2;
		tutorial.Init();
		GUIMessageData message = GUIMessageData.Create(0.2f, 0.2f, false);
		message.forceText = "Equip it";
		MessageTutorialStep step = new MessageTutorialStep("arrowStep", tutorial, message);
		step.AddArrow(GUIArrowData.Create(0, 0f, 0.1f, 0.5f));
		tutorial.RootState.Get("menuTutorial").Add(step);

		tutorial.SetTutorialState("menuTutorial:arrowStep");
		EngineHost.Frames(5, 0.02f);
		tutorial.SetNoTutorial();
		Application.LoadLevel("Cap01_Level");
		EngineHost.Frame(0.02f);

		tutorial.SetTutorialState("menuTutorial:menuTutorialStep1");
		TutorialArrow arrow = GameObject.Find("TutorialArrow_Tutorial0").GetComponent<TutorialArrow>();
		Assert.Same(UnityEngine.Object.FindObjectOfType(typeof(SGController)), arrow.transform.parent.GetComponent<SGController>());
		Assert.Empty(EngineHost.Errors);
	}

	// Init finds no SGController yet and sets nothing up; once one is in the scene, away from the
	// origin, the next Init puts the message panel under it, and the narrator keeps the world place
	// it was made at.
	[Fact]
	public void TutorialViewsInitedBeforeTheSGControllerIsInTheSceneAreSetUpUnderItOnceItIsAndTheNarratorKeepsItsWorldPlace()
	{
		EngineHost.SetScreen(1136, 640);
		TutorialGUIFactory.Init();
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		controller.transform.position = new Vector3(40, -25, 0);
		EngineHost.Frame(0.02f);
		TutorialGUIFactory.Init();

		GUIMessageData message = GUIMessageData.Create(0.2f, 0.2f, false);
		message.forceText = "Tap to go on";
		TutorialGUIFactory.ShowMessage(message);
		MessagePanel panel = TutorialMessage();
		Assert.Same(controller.transform, panel.transform.parent);
		Assert.True(panel.properties.initialized);
		Assert.Equal("Tap to go on", Text(panel));

		GameObject prefab = (GameObject)Resources.Load(TutorialGUIFactory.narratorPrefabPath);
		TutorialGUIFactory.CreateNarrator();
		Transform narrator = controller.transform.Cast<Transform>().Single(child => child.GetComponent<TutorialNarratorController>() != null);
		Assert.Equal(prefab.transform.position.x, narrator.position.x);
		Assert.Equal(prefab.transform.position.y, narrator.position.y);
		Assert.Empty(EngineHost.Errors);
	}

	// DestroyTutorialArrow takes the arrow objects away, and the next Init makes new ones to show.
	[Fact]
	public void DestroyedTutorialArrowsLeaveTheSceneAndTheNextInitMakesNewOnes()
	{
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		TutorialGUIFactory.Init();
		TutorialArrow old = TutorialGUIFactory.ShowTutorialArrow(GUIArrowData.Create(0, 0f, 0.1f, 0.5f));

		TutorialGUIFactory.DestroyTutorialArrow();
		EngineHost.Frame(0.02f);
		Assert.Null(GameObject.Find("TutorialArrow_Tutorial0"));

		TutorialGUIFactory.Init();
		TutorialArrow arrow = TutorialGUIFactory.ShowTutorialArrow(GUIArrowData.Create(0, 0f, 0.1f, 0.5f));
		Assert.NotSame(old, arrow);
		Assert.Same(controller.transform, arrow.transform.parent);
		Assert.True(arrow.gameObject.activeInHierarchy);
		EngineHost.Frames(5, 0.02f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AnEaseStartsAtBeginAndEndsExactlyAtBeginPlusChange()
	{
		foreach (SGEquations.Ease ease in Enum.GetValues(typeof(SGEquations.Ease))) {
			Assert.Equal(2f, SGEquations.ChangeFloat(0f, 2f, 3f, 0.7f, ease));
			float middle = SGEquations.ChangeFloat(0.35f, 2f, 3f, 0.7f, ease);
			Assert.True(middle > 2f && middle < 5f, ease + " " + middle);
			// SGScroll's glide ends only when the value reaches the end.
			Assert.Equal(5f, SGEquations.ChangeFloat(0.7f, 2f, 3f, 0.7f, ease));
			Assert.Equal(5f, SGEquations.ChangeFloat(0.705f, 2f, 3f, 0.7f, ease));

			Vector2 end = SGEquations.ChangeVector(1f, new Vector2(10, 20), new Vector2(-10, 5), 1, ease);
			Assert.Equal(0f, end.x);
			Assert.Equal(25f, end.y);
		}
		// An ease-out covers most of the way in the first half, an in-out exactly half.
		Assert.True(SGEquations.ChangeFloat(0.5f, 0f, 1f, 1f, SGEquations.Ease.EaseOutExpo) > 0.9f);
		Assert.Equal(0.5f, SGEquations.ChangeFloat(0.5f, 0f, 1f, 1f, SGEquations.Ease.EaseInOutQuart), 4);
	}

	[Fact]
	public void AFontReadFromItsDescriptorGivesGlyphsAndAWordsWidthWithKerning()
	{
		TextAsset asset = FontAsset();
		SpriteFont font = SGFonts.GetFont(asset);
		Assert.Same(font, SGFonts.GetFont(asset));

		Assert.Equal(30f, font.LineHeight);
		// The kerning belongs to the pair A then V only.
		Assert.Equal(22f + 19f - 3f, font.GetWidth("AV"));
		Assert.Equal(19f + 22f, font.GetWidth("VA"));
		// Characters the font lacks add nothing and give no glyph.
		Assert.Equal(22f + 8f, font.GetWidth("A z"));
		Assert.Null(font.GetSpriteChar('z'));

		SpriteChar a = font.GetSpriteChar('A');
		Assert.Equal(65, a.id);
		Assert.Equal(new Rect(10f / 128, 1 - 28f / 64, 20f / 128, 24f / 64), a.UVs);
		Assert.Equal(20f, a.Raw.width);
		Assert.Equal(24f, a.Raw.height);
		Assert.Equal(1f, a.xOffset);
		Assert.Equal(-3f, a.yOffset);
	}

	[Fact]
	public void ALabelLaysOutItsTextAndWrapsAWordThatDoesNotFitItsBox()
	{
		TextAsset asset = FontAsset();
		// A 1136x640 screen draws the font at its own size.
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);

		SGLabel label = NewLabel(controller, asset, 100);
		label.SetText("AV AV");
		Assert.Equal("AV AV", label.text);
		Assert.Equal(new Vector2(100, 30), label.guiSize);
		// One quad a glyph, combined into the label's mesh.
		Assert.Equal(5 * 4, label.GetComponent<MeshFilter>().mesh.vertices.Length);

		// "AV" is 38 wide with its kerning: after "AV " it no longer fits a 60 box.
		label = NewLabel(controller, asset, 60);
		label.SetText("AV AV");
		Assert.Equal("AV \\nAV", label.text);
		Assert.Equal(new Vector2(60, 60), label.guiSize);
		Vector3[] vertices = label.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Equal(5 * 4, vertices.Length);
		Assert.True(vertices[12].y < vertices[0].y, "the second line is below the first");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ACentredLabelSkipsACharacterItsFontLacksAndTextLaidOutTwiceInAFrameKeepsOnlyTheNewGlyphs()
	{
		TextAsset asset = FontAsset();
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);

		// The font has no 'z': the label is centred and combined from the glyphs it has.
		SGLabel label = NewLabel(controller, asset, 100);
		label.properties.centerX = true;
		label.SetText("AzV");
		Assert.Equal(2 * 4, label.GetComponent<MeshFilter>().mesh.vertices.Length);

		// A second text in the same frame: the mesh holds its glyphs only.
		label.SetText("AV A");
		Assert.Equal(4 * 4, label.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AScrollKeepsTheItemsScrolledOutOfViewWhenItsListIsUpdatedAndLeavesAHiddenOneOut()
	{
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);

		// A view one item high over five items, and a sixth child hidden as the quiver hides
		// the slots it lacks.
		SGScroll scroll = NewGui<SGScroll>("scroll", controller.transform, 100);
		SGObject[] children = Enumerable.Range(0, 6).Select(i => NewGui<SGObject>(i + "_item", scroll.transform, 100)).ToArray();
		scroll.Init();
		children[5].properties.canShow = false;
		children[5].Hide();
		scroll.UpdateScrollList();

		// Scrolled to the end, the first items are turned off; the list still holds all five.
		scroll.SetScrollPosition(new Vector2(0, -400));
		Assert.False(children[0].gameObject.activeSelf);
		scroll.UpdateScrollList();
		Assert.Equal(children.Take(5), scroll.GetItems());
		Assert.False(children[5].gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// A rotate animation turns the element along its progress, not only at its end.
	[Fact]
	public void ARotateAnimationTurnsTheElementPartwayWhilePlayingAndEndsAtItsEndRotation()
	{
		SGObject element = AnimatedGui("rotated");
		SGRotateAnimation rotate = element.gameObject.AddComponent<SGRotateAnimation>();

		rotate.PlayAnimation(0f, 0.5f, 10f, 90f, SGEquations.Ease.Linear);
		List<float> whilePlaying = new List<float>();
		RunUntil(() => {
			if (rotate.IsPlaying()) {
				whilePlaying.Add(element.guiRotation);
			}
			return !rotate.IsPlaying();
		});
		Assert.Contains(whilePlaying, rotation => rotation > 10f && rotation < 90f);
		Assert.Equal(90f, element.guiRotation);
		Assert.Empty(EngineHost.Errors);
	}

	// A loop move played with its own two positions moves the element to them, not to the
	// positions it was made with.
	[Fact]
	public void ALoopMovePlayedWithPositionsMovesTheElementToThemAndNotToItsSerializedOnes()
	{
		SGObject element = AnimatedGui("looped");
		SGLoopMoveAnimation loop = element.gameObject.AddComponent<SGLoopMoveAnimation>();
		loop.initPositions = new SGObject.GuiPositions { guiPosition_IPhone5 = new Vector2(300, 300) };
		loop.endPositions = new SGObject.GuiPositions { guiPosition_IPhone5 = new Vector2(400, 400) };

		loop.PlayAnimation(0f, 0.3f, new Vector2(10, 20), new Vector2(110, 60));
		RunUntil(() => !loop.IsPlaying());
		Assert.Equal(new Vector2(110, 60), element.guiPosition);
		Assert.Empty(EngineHost.Errors);
	}

	// A plain SG object under a scene's controller, marked set up as a view marks itself at the end
	// of its Init: only then does it animate.
	static SGObject AnimatedGui(string name)
	{
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		SGObject element = NewGui<SGObject>(name, controller.transform, 100);
		element.Init();
		element.properties.initialized = true;
		return element;
	}

	// An SG object with a square box of the given side under the parent, as a scene holds it.
	static T NewGui<T>(string name, Transform parent, float side) where T : SGObject
	{
		T sg = LevelScene.Gui<T>(name, parent);
		sg.guiSizes.guiSize_IPhone5 = new Vector2(side, side);
		return sg;
	}

	// A label with a box of the given width, as a scene holds it under the GUI controller.
	static SGLabel NewLabel(SGController controller, TextAsset font, float width)
	{
		GameObject go = new GameObject("label");
		go.transform.parent = controller.transform;
		SGLabel label = go.AddComponent<SGLabel>();
		label.properties = new SGObject.Properties();
		label.guiPositions = new SGObject.GuiPositions();
		label.guiSizes = new SGObject.GuiSizes();
		label.guiSizes.guiSize_IPhone5 = new Vector2(width, 30);
		label.fontAsset = font;
		label.text = "";
		label.trimTextToBoxSize = true;
		label.adaptedBoundsFreezeX = true;
		label.Init();
		return label;
	}
}
