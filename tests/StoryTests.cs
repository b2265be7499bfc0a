/*
 * Tests that drive story scenes through the Play base class's simulated host and check what the
 * player sees, hears and saves. Most tests build a small branch graph inside Story, then advance
 * simulated time with Host.Run or Host.Frame and read the on-screen text through Lines. The other
 * tests load the shipped Story, Menu or Ending scenes. Lines from actor 1, the Keeper, land in
 * "Messages" with a coloured name prefix, while lines from actor 0 land in "MyMessages" as bare
 * text. Both lists show the newest line first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Ending = Branch.BranchEnding;

public class StoryTests : Play {

	/// <summary>
	/// Builds a page through Scenes.Page, then sets how the page starts and which attributes it
	/// sets or waits on, so each test can declare a page in one expression.
	/// </summary>
	static PageInfo Page(int actor, string text, Branch.PageStarting starting = Branch.PageStarting.Normal, params Atribute[] atributes) {
		PageInfo page = Scenes.Page(actor, text);
		page.starting = starting;
		page.atributes = atributes;
		return page;
	}

	/// <summary>
	/// Every attribute made here carries value 1. Tests that match on a value, such as a decision
	/// on trust == 1, rely on this.
	/// </summary>
	static Atribute Atribute(Atribute.Task task, string name) {
		return new Atribute { task = task, name = name, value = 1 };
	}

	[Fact]
	public void PagesShowLinesPlayVoicesChangePosesAndRunTheNextBranch() {
		// 44100 samples at 44100 Hz makes a one-second mono clip. The test only checks that this
		// clip is assigned and that playback advances.
		AudioClip voice = AudioClip.Create("hello", 44100, 1, 44100, false);
		Sprite pose = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		Texture wall = new Texture2D(2, 2);
		Branch first = null;
		Story((m, cast) => {
			PageInfo hello = Page(1, "Hello.");
			hello.voice = voice;
			hello.variations = new[] { new Variation { selectedActor = 1, pose = pose } };
			hello.roomVariations = new[] { new RoomVariation { side = RoomTextureLoader.Side.Front, texture = wall } };
			first = Scenes.MakeBranch(m, "First", Ending.Branch, cast, hello, Page(0, "Hi."));
			// nextBranch is set through Host.Set, which writes the field by name, rather than as a
			// MakeBranch argument.
			Host.Set(first, "nextBranch", Scenes.MakeBranch(m, "Next", Ending.Nothing, cast, Page(1, "Again.")));
			Host.Set(m, "startingBranches", new[] { first });
		});
		Host.Frame();
		Actor keeper = ActorIn(first, "Keeper");
		AudioSource source = keeper.GetComponent<AudioSource>();
		Assert.Equal(new[] { "<color=#FF9933>Keeper: </color> Hello." }, Lines("Messages"));
		Assert.Same(voice, source.clip);
		Assert.Same(pose, keeper.GetComponent<Image>().sprite);
		Assert.Same(wall, Field<RoomTextureLoader.Materials>(Game.Instance.RoomTextureLoader, "materials").front.mainTexture);
		// At 0.24 s the voice has not started, yet by about 1.44 s it has played past 1.1 s. The
		// reply from actor 0 appears only between roughly 1.44 s and 1.54 s.
		Host.Run(0.24f);
		Assert.Equal(0f, source.time);
		Host.Run(1.2f);
		Assert.True(source.time > 1.1f);
		Assert.Empty(Lines("MyMessages"));
		Host.Run(0.1f);
		Assert.Equal(new[] { "Hi." }, Lines("MyMessages"));
		// After the second page the Branch ending deactivates First and leaves Next as the only
		// recorded branch progress.
		Host.Run(2.1f);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal("Next", Game.Instance.BranchManager.GetBranchProgresses().Single().branchName);
		Assert.Equal("<color=#FF9933>Keeper: </color> Again.", Lines("Messages")[0]);
	}

	[Fact]
	public void DialogueShowsThreeLinesEachOlderFadingByHalf() {
		Story((m, cast) => Host.Set(m, "startingBranches", new[] {
			Scenes.MakeBranch(m, "Talk", Ending.Nothing, cast, Page(1, "1"), Page(1, "2"), Page(1, "3"), Page(1, "4"), Page(1, "5")) }));
		// Five minimum-length pages start at 0, 2, 4, 6 and 8 s, so at 8.1 s page "5" is newest.
		// Only three lines remain, with opacity halving per age: 1, 0.5, 0.25.
		Host.Run(8.1f);
		Text[] lines = Host.Find("Messages").GetComponentsInChildren<Text>();
		// Comparing only the last character ignores the coloured name prefix on each line.
		Assert.Equal(new[] { "5", "4", "3" }, lines.Select(t => t.text.Substring(t.text.Length - 1)));
		Assert.Equal(new[] { 1f, 0.5f, 0.25f }, lines.Select(t => t.color.a));
	}

	[Fact]
	public void PageDurationIsTextTimeAtLeastTheMinimumPlusDelay() {
		Branch talk = null;
		PageInfo delayed = Page(1, "Hi.");
		delayed.delay = 1f;
		Story((m, cast) => Host.Set(m, "startingBranches", new[] {
			talk = Scenes.MakeBranch(m, "Talk", Ending.Nothing, cast, Page(1, "Hi."), Page(1, new string('a', 60)), delayed, Page(1, "End.")) }));
		// Expected start times of pages 1 to 3. Page 0 ("Hi.") lasts the 2 s minimum. The
		// 60-character page lasts 3 s, from 2 to 5. The delayed "Hi." lasts the 2 s minimum plus
		// its 1 s delay, from 5 to 8.
		float[] starts = { 2f, 5f, 8f };
		for (int page = 1; page <= 3; page++) {
			// Runs to 0.05 s before each expected switch and checks the old index, then runs 0.1 s
			// and checks the new one. This pins each boundary within a 0.1 s window.
			Host.Run(starts[page - 1] - Time.time - 0.05f);
			Assert.Equal(page - 1, talk.CurrentPageIndex);
			Host.Run(0.1f);
			Assert.Equal(page, talk.CurrentPageIndex);
		}
	}

	[Fact]
	public void ClickedDecisionClearsTheButtonsAndRunsItsBranch() {
		Host.LoadScene("Story");
		Host.Run(6.2f);
		// In the shipped Story scene the Intro decision buttons are up by 6.2 s, in this order.
		Assert.Equal(new[] { "I will stay.", "I want to leave." }, Lines("DecisionButtons"));
		Click("I want to leave.");
		Host.Frame();
		Assert.Empty(Lines("DecisionButtons"));
		Assert.Equal("<color=#FF9933>Keeper: </color> The last boat leaves at dawn.", Lines("Messages")[0]);
	}

	[Fact]
	public void AttributesAreSetBlockAPageAndChooseTheNextBranch() {
		Branch intro = null;
		I1_SpecialEvents events = null;
		Story((m, cast) => {
			// global:: is needed because inside this class the simple name Atribute resolves to
			// the helper method, not the type.
			PageInfo look = Page(1, "Look at the symbol.", Branch.PageStarting.Interaction, Atribute(global::Atribute.Task.Block, "symbol"));
			intro = Scenes.MakeBranch(m, "Intro", Ending.AttributedDecision, cast, Page(1, "Trust me.", Branch.PageStarting.Normal, Atribute(global::Atribute.Task.Set, "trust")), look);
			Host.Set(intro, "targetActorIndex", 1);
			// The decisions are checked against trust, which the first page set to 1. The first
			// entry wants 2 and does not match. The second wants 1 and leads to "Yes", so the
			// expected line is "Follow me.".
			Host.Set(intro, "attributedDecisions", new[] {
				new AttributedDecision { name = "trust", value = 2, nextBranch = Scenes.MakeBranch(m, "No", Ending.Nothing, cast, Page(1, "Then go.")) },
				new AttributedDecision { name = "trust", value = 1, nextBranch = Scenes.MakeBranch(m, "Yes", Ending.Nothing, cast, Page(1, "Follow me.")) } });
			Host.Set(m, "startingBranches", new[] { intro });
			events = Scenes.Make("Events", null, typeof(I1_SpecialEvents)).GetComponent<I1_SpecialEvents>();
			// Registers intro as the branch the symbol event continues, so HandleLookAtSymbol
			// below releases the blocked page.
			Host.Set(events, "afterSymbolBranch", intro);
		});
		Host.Run(3f);
		Assert.True(Game.Instance.AtributeManager.HasAtributeValue("trust", 1));
		// By 3 s the first page is over, and the Interaction page stays blocked until the symbol
		// attribute exists.
		Assert.Equal(Branch.BranchState.WaitsForInteraction, intro.GetState);
		events.HandleLookAtSymbol(1);
		Host.Run(2.2f);
		// The symbol handler stored symbol = 1, which released the page. The attributed decision
		// then picked "Yes".
		Assert.Equal(1, Game.Instance.AtributeManager.Atributes["symbol"]);
		Assert.Equal("<color=#FF9933>Keeper: </color> Follow me.", Lines("Messages")[0]);
	}

	[Fact]
	public void APageWaitsForEveryBlockAttribute() {
		Branch wait = null;
		Story((m, cast) => Host.Set(m, "startingBranches", new[] { Host.Set(wait = Scenes.MakeBranch(m, "Wait", Ending.Nothing, cast, Page(0, "Go."),
			Page(0, "Ready.", Branch.PageStarting.Normal, Atribute(global::Atribute.Task.Block, "a"), Atribute(global::Atribute.Task.Block, "b"))), "targetActorIndex", 1) }));
		// Only "a" of the two required attributes exists, so the second page must not start.
		Game.Instance.AtributeManager.Insert("a", 1);
		Host.Run(3f);
		Assert.Equal(Branch.BranchState.WaitsForInteraction, wait.GetState);
		Assert.Equal(new[] { "Go." }, Lines("MyMessages"));
		Game.Instance.AtributeManager.Insert("b", 1);
		// A single frame after "b" appears is enough for the blocked page to run.
		Host.Frame();
		Assert.Equal(new[] { "Ready.", "Go." }, Lines("MyMessages"));
	}

	[Fact]
	public void AttributedDecisionSkipsEntriesWithoutBranchAndEndsWhenNoneMatch() {
		Branch first = null, second = null;
		Story((m, cast) => {
			first = Scenes.MakeBranch(m, "First", Ending.AttributedDecision, cast, Page(1, "One."));
			second = Scenes.MakeBranch(m, "Second", Ending.AttributedDecision, cast, Page(1, "Two."));
			Host.Set(first, "attributedDecisions", new[] {
				new AttributedDecision { name = "x", value = 0 }, new AttributedDecision { name = "x", value = 0, nextBranch = second } });
			// Second wants x = 1 while x stays 0, so no entry matches and the story stops on
			// Second instead of looping back to First.
			Host.Set(second, "attributedDecisions", new[] { new AttributedDecision { name = "x", value = 1, nextBranch = first } });
			Host.Set(m, "startingBranches", new[] { first });
		});
		Game.Instance.AtributeManager.Insert("x", 0);
		Host.Run(4.2f);
		Assert.Equal(Branch.BranchState.Finished, second.GetState);
		// With no branch running, the message panel is hidden.
		Assert.False(Host.Find("Messages").activeSelf);
		Assert.Equal("Second", Game.Instance.BranchManager.GetBranchProgresses().Single().branchName);
	}

	/// <summary>
	/// Makes a one-page branch that only starts when the Keeper is gazed at, and that locks the
	/// other branches while it runs.
	/// </summary>
	static Branch Looking(BranchManager m, GameObject[] cast, string name) {
		Branch look = Scenes.MakeBranch(m, name, Ending.Nothing, cast, Page(1, "You found me.", Branch.PageStarting.Interaction));
		Host.Set(look, "targetActorIndex", 1);
		look.lockOtherBranches = true;
		return look;
	}

	[Fact]
	public void GazeStartsAWaitingPageOnceTheActiveBranchIsIdle() {
		Branch talk = null, look = null;
		Story((m, cast) => Host.Set(m, "startingBranches", new[] {
			talk = Scenes.MakeBranch(m, "Talk", Ending.Nothing, cast, Page(1, "Listen first.")), look = Looking(m, cast, "Look") }));
		Host.Frame();
		// Gazing at the Keeper while Talk is still on its page only puts Look into the waiting
		// state.
		ActorIn(look, "Keeper").GetComponent<MyReticleActor>().OnPointerEnter(null);
		Host.Run(1f);
		Assert.Equal(Branch.BranchState.WaitsForInteraction, look.GetState);
		// After Talk's 2 s page ends, Look becomes active and Talk is disabled by the lock. Look's
		// own page then runs for 2 s, and Talk is re-enabled afterwards.
		Host.Run(1.2f);
		Assert.Same(look, Game.Instance.BranchManager.ActiveBranch);
		Assert.False(talk.enabled);
		Assert.Equal("<color=#FF9933>Keeper: </color> You found me.", Lines("Messages")[0]);
		Host.Run(2f);
		Assert.True(talk.enabled);
	}

	[Fact]
	public void ABranchWaitingForADecisionKeepsTheOthersWaiting() {
		Branch look = null;
		Host.AddScene("Test", () => {
			Scenes.Story();
			Branch intro = Get<Branch>("Intro");
			// Reuses Intro's actor prefabs as the cast so Look's Keeper resolves the same way.
			look = Looking(Game.Instance.BranchManager, Field<PresentActor[]>(intro, "presentActors").Select(a => a.actorPrefab).ToArray(), "Look");
			Host.Set(Game.Instance.BranchManager, "startingBranches", new[] { intro, look });
		});
		Host.LoadScene("Test");
		// At 6.2 s Intro is waiting for a decision. Gazing then makes Look wait but leaves Intro
		// active.
		Host.Run(6.2f);
		ActorIn(look, "Keeper").GetComponent<MyReticleActor>().OnPointerEnter(null);
		Host.Run(1f);
		Assert.Equal(Branch.BranchState.WaitsForInteraction, look.GetState);
		Assert.Equal("Intro", Game.Instance.BranchManager.ActiveBranch.name);
	}

	[Fact]
	public void SceneEndingLoadsTheNextSceneAndNothingEndingStops() {
		Story((m, cast) => {
			Branch leave = Scenes.MakeBranch(m, "Leave", Ending.Scene, cast, Page(1, "Goodbye."));
			Host.Set(leave, "nextScene", Scenes.SceneField("Ending"));
			Host.Set(m, "startingBranches", new[] { leave });
		});
		// The single page has not finished at 2.9 s. By 4.4 s the Scene ending has loaded
		// "Ending".
		Host.Run(2.9f);
		Assert.Equal("Test", SceneManager.GetActiveScene().name);
		Host.Run(1.5f);
		Assert.Equal("Ending", SceneManager.GetActiveScene().name);
		Host.Run(3f);
		// The Ending scene's Epilogue branch finishes with a Nothing ending, which loads no
		// further scene.
		Assert.Equal(Branch.BranchState.Finished, Get<Branch>("Epilogue").GetState);
		Assert.Equal("Ending", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void FadingPageStartsTheNextPageInTheDark() {
		Story((m, cast) => {
			PageInfo first = Page(1, "Close your eyes.");
			first.useFadingAfter = true;
			Host.Set(m, "startingBranches", new[] { Scenes.MakeBranch(m, "Dream", Ending.Nothing, cast, first, Page(1, "Now open them.")) });
		});
		Material sphere = Get<MeshRenderer>("FadeSphere").material;
		// At 2.4 s the fade after the first page is partway in and the old line still shows.
		Host.Run(2.4f);
		Assert.InRange(sphere.color.a, 0.3f, 0.7f);
		Assert.EndsWith("Close your eyes.", Lines("Messages")[0]);
		// At 2.8 s the sphere is nearly opaque and the next page has already started behind it. By
		// 3.6 s it has faded fully out.
		Host.Run(0.4f);
		Assert.EndsWith("Now open them.", Lines("Messages")[0]);
		Assert.InRange(sphere.color.a, 0.9f, 1f);
		Host.Run(0.8f);
		Assert.Equal(0f, sphere.color.a);
	}

	[Fact]
	public void ClickSkipsThePageAndMutesTheActors() {
		Host.LoadScene("Story");
		Host.Frame();
		AudioSource voice = ActorIn(Get<Branch>("Intro"), "Keeper").GetComponent<AudioSource>();
		// The voice is started by hand so the test can check that the skip stops it.
		voice.Play();
		Host.ClickMouse();
		Host.Frame();
		Assert.False(voice.isPlaying);
		// The click moved Intro to its second line, which is spoken by actor 0.
		Assert.Equal(new[] { "Why did you bring me here?" }, Lines("MyMessages"));
	}

	[Fact]
	public void SkippingIsRefusedInAReleaseBuildAndWhileDecisionsWait() {
		Host.LoadScene("Story");
		// With DebugBuild false the click is ignored and no player line appears.
		Host.DebugBuild = false;
		Host.Frame();
		Host.ClickMouse();
		Host.Frame();
		Assert.Empty(Lines("MyMessages"));
		Host.DebugBuild = true;
		// Once the decision buttons are up, a skip click must leave Intro waiting for a decision.
		Host.Run(6.2f);
		Host.ClickMouse();
		Host.Frame();
		Assert.Equal(Branch.BranchState.WaitsForDecision, Get<Branch>("Intro").GetState);
	}

	[Fact]
	public void ContinueResumesTheAutosaveAndTheEndingDeletesIt() {
		Host.LoadScene("Story");
		Host.Run(6.2f);
		// Sets trust to 3 before the choice so the autosave taken after the click holds a value
		// the test can recognise.
		Game.Instance.AtributeManager.Insert("trust", 3);
		Click("I will stay.");
		Host.Frame();
		Host.LoadScene("Menu");
		// Clearing the attributes proves that trust = 3 below comes from the save, not from
		// memory.
		Game.Instance.AtributeManager.Atributes = new Dictionary<string, int>();
		Host.Frame();
		Click("Continue");
		Host.Run(2f);
		Assert.Equal("Story", SceneManager.GetActiveScene().name);
		Assert.Equal(3, Game.Instance.AtributeManager.Atributes["trust"]);
		Assert.Equal(new[] { "<color=#FF9933>Keeper: </color> Then we light the lamp together." }, Lines("Messages"));
		Host.LoadScene("Ending");
		Host.Frame();
		// Reaching the Ending scene removes the autosave file from the save folder.
		Assert.False(File.Exists(Path.Combine(folder, "savedGame_autosave.gd")));
	}

	[Fact]
	public void ResumingMidBranchReplaysEarlierPosesRoomsAndEvents() {
		Sprite pose = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
		Texture wall = new Texture2D(2, 2);
		int events = 0;
		Host.AddScene("Test", StoryScene((m, cast) => {
			PageInfo first = Page(1, "First.");
			first.variations = new[] { new Variation { selectedActor = 1, pose = pose } };
			first.roomVariations = new[] { new RoomVariation { side = RoomTextureLoader.Side.Top, texture = wall } };
			first.useSpecialEvent = true;
			first.specialEvent = new UnityEngine.Events.UnityEvent();
			first.specialEvent.AddListener(() => events++);
			Host.Set(m, "startingBranches", new[] { Scenes.MakeBranch(m, "Resume", Ending.Nothing, cast, first, Page(1, "Second.")) });
		}));
		Host.LoadScene("Menu");
		// Resumes at page index 1, skipping the page that sets the pose, the top wall texture and
		// the special event.
		Game.Instance.ProgressManager.LoadFromGameProgress(new GameProgress {
			sceneName = "Test", atributes = new Dictionary<string, int>(), branchProgresses = new[] { new BranchProgress { branchName = "Resume", pageIndex = 1 } } });
		Host.Run(2f);
		Assert.Equal(new[] { "<color=#FF9933>Keeper: </color> Second." }, Lines("Messages"));
		Assert.Same(pose, ActorIn(Get<Branch>("Resume"), "Keeper").GetComponent<Image>().sprite);
		Assert.Same(wall, Field<RoomTextureLoader.Materials>(Game.Instance.RoomTextureLoader, "materials").top.mainTexture);
		// The pose, wall and event of the skipped first page are replayed on resume, and the event
		// fires exactly once.
		Assert.Equal(1, events);
		Host.LoadScene("Menu");
		Host.Frame();
		// Continuing again from the menu resumes at the same second page.
		Click("Continue");
		Host.Run(2f);
		Assert.Equal(new[] { "<color=#FF9933>Keeper: </color> Second." }, Lines("Messages"));
	}
}
