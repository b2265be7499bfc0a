/*
 * Runs one story state as a sequence of pages, each of which shows text, plays a voice, changes
 * poses, room textures and attributes, then waits before the next page. Awake deactivates the
 * object, caches the managers from Game.Instance and creates the actors. Run shows the branch and
 * starts the current page. ProcessPage runs each page as a coroutine and hands off to
 * ProceedToNextPage. After the last page, End picks the next branch by its ending type and runs it
 * under the same thread id. Update resumes pages that wait for a look or an attribute, and
 * BranchManager decides which branch may be active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Applied through RoomTextureLoader.SetSideTexture: one texture per room side.
/// </summary>
[Serializable]
public class RoomVariation {
	public RoomTextureLoader.Side side;
	public Texture texture;
}

/// <summary>
/// Set entries are written to AtributeManager when their page plays. Block entries hold their page
/// until the manager reports that name with that value.
/// </summary>
[Serializable]
public class Atribute {
	public enum Task {Set, Block}
	public Task task;
	public string name;
	public int value;
}

/// <summary>
/// Checked in array order by SelectNextBranchByAttribute. The first entry whose attribute matches
/// and whose nextBranch is set wins.
/// </summary>
[Serializable]
public class AttributedDecision {
	public string name;
	public int value;
	public Branch nextBranch;
}

// * state
//  - state is a point of interest in a story
//	- state has an activity
//  - state may contain sub-states

//- we define branch ending
//	- state could lead to any-number of sub-sequence states (this we call simply 'branch').  in this case sub-sequence states are defined thru `nextState` variable.

//	- dialog(question) could be the branch ending
//		-> state waits for the user selection
//		-> sub-sequent states are defined thru `decisions` variable
//		-> sub-sequent states starts right after the finish of the user selection

//	- scene could be branch ending
//		-> state starts new scene, who starts everything over again...

public class Branch: MonoBehaviour {

	#region Enumerations

	/// <summary>
	/// Read by End. Nothing finishes without a next branch or scene. Scene loads only when
	/// nextScene has a non-empty name. Decision first shows the choices and waits for a click.
	/// </summary>
	public enum BranchEnding {
		Branch,
		Decision,
		Scene,
		Nothing,
		AttributedDecision
	}

	/// <summary>
	/// BranchManager.SwitchBranch lets another branch take over only while the active one is
	/// NotStarted, WaitsForInteraction or Finished.
	/// </summary>
	public enum BranchState {
		NotStarted, 
		WaitsForInteraction,
		WaitsForDecision,
		ProcessingPage,
		Finished
	}

	public enum PageStarting {
		Interaction, 
		Normal
	}

	#endregion


	#region Serializations

	[SerializeField]
	private BranchEnding branchEnding;

	[SerializeField]
	private Branch nextBranch;

	[SerializeField]
	private SceneField nextScene;

	[SerializeField]
	private Decision[] decisions;

	[SerializeField]
	private AttributedDecision[] attributedDecisions;

	public bool lockOtherBranches;

	[SerializeField]
	private AudioClip audioEffect;

	[SerializeField]
	private RoomVariation[] initialRoomVariations;

	[SerializeField]
	private Variation[] initialActorVariations;

	[SerializeField]
	private PageInfo[] pages;
		
	[SerializeField]
	private PresentActor[] presentActors;

	/// <summary>
	/// Index into actors. It picks the actor whose look starts Interaction pages and beside which
	/// the decisions appear.
	/// </summary>
	[SerializeField, HideInInspector]
	private int targetActorIndex;

	#endregion

	#region Singltons

	private CameraManager cameraManager;
	private RoomTextureLoader roomTextureLoader;
	private GridSystem gridSystem;
	private DialogManager dialogManager;
	private SceneLoader sceneLoader;
	private BranchManager branchManager;
	private AtributeManager atributeManager;
	private ProgressManager progressManager;

	#endregion

	#region Variables

	//This string represents the single thread line. When starts new thread select all branches and "follow" the thread that we assigned to the current thead line.
	private string branchThreadId = string.Empty;

	/// <summary>
	/// Built in CreateActors from presentActors, and entries without a prefab are skipped. Indices
	/// such as selectedActor and targetActorIndex count only the actors that were created.
	/// </summary>
	private List<Actor> actors;

	private int currentPageIndex;
	/// <summary>
	/// Set by HandleSelectedDecision and read by End to pick decisions[nextBranchIndex].
	/// </summary>
	private int nextBranchIndex;

	private BranchState branchState;

	#endregion

	#region Exposed variables

	public bool IsEndingWithDecision {
		get {
			return branchEnding == BranchEnding.Decision;
		}
	}

	public bool IsEndingWithNextBranch {
		get {
			return branchEnding == BranchEnding.Branch;
		}
	}

	public bool IsEndingWithNextScene {
		get {
			return branchEnding == BranchEnding.Scene;
		}
	}

	public bool IsEndingWithAttributedDecision {
		get {
			return branchEnding == BranchEnding.AttributedDecision;
		}
	}

	public int CurrentPageIndex {
		get { 
			return currentPageIndex;
		}
	}

	public BranchState GetState {
		get {
			return branchState;
		}
	}

	#endregion

	#region MonoBehaviours

	void OnEnable() {
		DecisionItem.OnClicked += HandleSelectedDecision;
		MyReticleActor.OnOver += HandleOverActorAction;
		MyReticleActor.OnOut += HandleOutActorAction;
	}

	void OnDisable() {
		DecisionItem.OnClicked -= HandleSelectedDecision;
		MyReticleActor.OnOver -= HandleOverActorAction;
		MyReticleActor.OnOut -= HandleOutActorAction;
	}

	/// <summary>
	/// Deactivating here keeps Update from running until Run calls ShowActors. CreateActors reads
	/// pages[0], so a branch needs at least one page. Game.Instance must already hold the managers.
	/// </summary>
	void Awake() {
		gameObject.SetActive(false);

		cameraManager = Game.Instance.CameraManager;
		roomTextureLoader = Game.Instance.RoomTextureLoader;
		gridSystem = Game.Instance.GridSystem;
		dialogManager = Game.Instance.DialogManager;
		sceneLoader = Game.Instance.SceneLoader;
		branchManager = Game.Instance.BranchManager;
		atributeManager = Game.Instance.AtributeManager;
		progressManager = Game.Instance.ProgressManager;

		CreateActors();
	}

	void Update() {

		// A page with an unmet Block attribute freezes this branch, including the debug skip.
		if (IsCurrentPageBlockedByAtribute()) {
			return;
		}

		// An interaction-waiting page starts on look, a normal page held by an attribute as soon as
		// it is free; switching away from another active branch succeeds only if that branch is
		// idle or finished.
		if ((InteractionOccurred() || pages[currentPageIndex].starting == PageStarting.Normal) && branchState == BranchState.WaitsForInteraction) {
			// A branch that is not active must win SwitchBranch first; if that fails, it tries
			// again on the next frame.
			if (branchManager.ActiveBranch != this) {
				if (branchManager.SwitchBranch(this, lockOtherBranches)) {
					StartCurrentPage();
				}
			} else {
				StartCurrentPage();
			}
			
		} else if (UserClickedOrTouch() && branchState != BranchState.WaitsForDecision) {
			// this will help designer to on-fly iterate through all of the dialogs
			SkipCurrentPage();
		}
	}

	#endregion

	#region Actor is clicked inside this Branch

	/// <summary>
	/// Written by the MyReticleActor events. Every enabled branch receives them, not only the
	/// active one.
	/// </summary>
	Actor actorPlayerLookingAt;
	
	/// <summary>
	/// This is also true when the target actor is our own character, so such pages start without
	/// any look.
	/// </summary>
	bool InteractionOccurred() {
		return actorPlayerLookingAt == this.actors[targetActorIndex] || this.actors[targetActorIndex].IsOurCharacter;
	}

	/// <summary>
	/// Works only for the active branch in a debug build. It reacts to a press of mouse button 0 or
	/// to the first touch beginning.
	/// </summary>
	bool UserClickedOrTouch() {
		if (branchManager.ActiveBranch != this) {
			return false;
		}
		if (Debug.isDebugBuild == false) {
			return false;
		}
		if (Input.GetMouseButtonDown(0)) {
			return true;
		}
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stopping the coroutines ends the current page's wait, and muting silences any voice still
	/// playing before the next page starts.
	/// </summary>
	void SkipCurrentPage() {
		if (Debug.isDebugBuild) {
			StopAllCoroutines();
			foreach (Actor actor in actors) {
				actor.Mute();
			}
			ProceedToNextPage();
		}
	}

	#endregion

	#region Manage branch state

	/// <summary>
	/// End uses this so that the following branch reports progress under the same thread id as the
	/// one that led to it.
	/// </summary>
	private void RunAtBranchThread(string branchThreadId, int startingPageIndex = 0) {
		this.branchThreadId = branchThreadId;

		Run(startingPageIndex);
	}

	/// <summary>
	/// The thread id is kept if already set, so only a thread's first branch gets a new one.
	/// Progress is saved before anything is shown. A starting index above zero replays earlier
	/// pages' variations and special events, but not their text, voice or attributes, to rebuild
	/// the scene when resuming. With no pages, nothing starts.
	/// </summary>
	public void Run(int startingPageIndex = 0) {

		if (branchThreadId.Length == 0) {
			branchThreadId = GenerateBranchThreadId();
		}
			
		currentPageIndex = startingPageIndex;
		UpdateProgressInBranchThread();
		progressManager.AutoSave();

		PlayAudioEffect();
		ShowActors();

		PlayAudioEffect();
		ApplyRoomVariations(initialRoomVariations);
		ApplyActorsVariations(initialActorVariations);

		if (startingPageIndex > 0) {
			QuickProcessPreviousPages(startingPageIndex);
		}

		if (pages.Length > 0) {
			MoveCameraToOurPosition();
			Debug.Log("--- <color=aqua>State " + gameObject.name + " started</color> . ---");
			StartCurrentPage();
		}
	
	}

	/// <summary>
	/// The next branch is started before this one hides itself. Hiding deactivates the object,
	/// which also stops its coroutines. With no next branch, messages are cleared, a scene load may
	/// be scheduled with a one-second timeout, and branches this one locked are unlocked.
	/// </summary>
	void End() {
		Debug.Log("--- State ended. ---");

		Branch nextBranch = null;

		if (branchEnding == BranchEnding.Nothing) {
			// do not start next branch and do not quit the scene
		}
		else if (IsEndingWithAttributedDecision) {
			nextBranch = SelectNextBranchByAttribute();
		}
		else if (IsEndingWithDecision) {
			// nextBranchIndex comes from the clicked DecisionItem and matches the order built by
			// PrepareDecisionStrings.
			nextBranch = decisions[nextBranchIndex].nextBranch;
		}
		else if (IsEndingWithNextBranch) {
			nextBranch = this.nextBranch;
		}

		if (nextBranch != null) {
			nextBranch.RunAtBranchThread(branchThreadId);
			HideActors();
		}
		else {
			dialogManager.HideMessages();

			if (IsEndingWithNextScene && nextScene.SceneName.Length > 0) {
				// Show loading.... toast if loading is taking more then 3 seconds
				StartCoroutine(ShowLoadingToast());
				// Load next scene
				sceneLoader.StartSceneTimeOut(nextScene.SceneName, 1.0f);
			}

			if (lockOtherBranches) {
				branchManager.EnableAllBranches();
			}
		}

		branchState = BranchState.Finished;
	}

	/// <summary>
	/// The toast appears only if this object is still running its coroutines three seconds later.
	/// </summary>
	IEnumerator ShowLoadingToast() {
		// Wait for three seconds
		yield return new WaitForSeconds(3.0f);
		// Show loading toast
		Game.Instance.Toaster.Show("Loading...", 0.0f);
	}

	/// <summary>
	/// Pages before the given index only get their visual changes and special events. Attributes,
	/// text and voice are skipped.
	/// </summary>
	void QuickProcessPreviousPages(int currentPageIndex) {

		for (int index = 0; index < currentPageIndex; index++) {

			ApplyActorsVariations(pages[index].variations);
			ApplyRoomVariations(pages[index].roomVariations);

			if (pages[index].useSpecialEvent) {
				InvokeSpecialEvent(pages[index]);
			}
		}
	}

	/// <summary>
	/// The branch's own AudioSource is reused, or one is added the first time an effect plays.
	/// </summary>
	void PlayAudioEffect() {
		if (audioEffect == null) {
			return;
		}

		AudioSource audioSource = GetComponent<AudioSource>();

		if (audioSource == null) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		audioSource.clip = audioEffect;
		audioSource.loop = false;
		audioSource.playOnAwake = false;
		audioSource.Play();
	}

	/// <summary>
	/// Returns null when nothing matches, and End then treats it as having no next branch.
	/// </summary>
	Branch SelectNextBranchByAttribute() {
		foreach (AttributedDecision attributedDecision in attributedDecisions) {
			if (atributeManager.HasAtributeValue(attributedDecision.name, attributedDecision.value) && attributedDecision.nextBranch != null) {
				return attributedDecision.nextBranch;
			}
		}
		return null;
	}

	#endregion

	/// <summary>
	/// A new GUID string, so each thread gets its own key in BranchManager's progress table.
	/// </summary>
	private string GenerateBranchThreadId() {
		return System.Guid.NewGuid().ToString();
	}

	void ShowDecisionsBesideTargetActor() {
		string[] decisionStrings = PrepareDecisionStrings();
		// The local position is passed so the dialog manager can place the choices next to the
		// target actor.
		Vector3 actorPosition = actors[targetActorIndex].transform.localPosition;
		dialogManager.ShowDecisions(decisionStrings, actorPosition);
	}

	/// <summary>
	/// The camera goes to the first actor marked as our character. If there is none, the camera
	/// stays where it is.
	/// </summary>
	void MoveCameraToOurPosition() {
		foreach (var actor in actors) {
			if (actor.IsOurCharacter) {
				cameraManager.MoveTo(actor.transform.position);
				break;
			}
		}
	}
	/// <summary>
	/// An interaction page, or a page blocked by an attribute, first only marks itself waiting;
	/// Update calls this again after the look or once the attribute is set, and then the page runs.
	/// </summary>
	void StartCurrentPage() {
		if ((this.pages[currentPageIndex].starting == PageStarting.Interaction || IsCurrentPageBlockedByAtribute()) && branchState != BranchState.WaitsForInteraction) {
			branchState = BranchState.WaitsForInteraction;
		}
		else {
			// This clears any coroutine still running on this branch, so only one ProcessPage runs
			// at a time.
			StopAllCoroutines();
			StartCoroutine(ProcessPage());
		}
	}

	/// <summary>
	/// With 3 pages, index 2 is the last (2 &gt;= 3 - 1), so the branch either shows its decisions
	/// and waits for HandleSelectedDecision, or ends.
	/// </summary>
	void ProceedToNextPage() {
		if (currentPageIndex >= this.pages.Length - 1) {
			if (IsEndingWithDecision) {
				ShowDecisionsBesideTargetActor();
				branchState = BranchState.WaitsForDecision;
			}
			else {
				End();
			}
		}
		else {
			currentPageIndex++;
			StartCurrentPage();
		}
	}

	/// <summary>
	/// CameraFade clears OnNextFadeComplete after firing it, so FadInPage runs once. If a fade is
	/// already under way, FadeOut is ignored and the handler waits for that fade to finish.
	/// </summary>
	void FadeOutPage() {
		cameraManager.CameraFade.OnNextFadeComplete += FadInPage;
		cameraManager.CameraFade.FadeOut();
	}

	/// <summary>
	/// The page advances while the screen is dark, then the view fades back in.
	/// </summary>
	void FadInPage() {
		dialogManager.HideMessages();
		dialogManager.HideMyMessages();
		ProceedToNextPage();
		cameraManager.CameraFade.FadeIn();
	}

	/// <summary>
	/// The strings keep the order of the decisions array, so a clicked index maps straight back to
	/// decisions in End.
	/// </summary>
	string[] PrepareDecisionStrings() {
		string[] decisionStrings = new string[decisions.Length];
		for (int index = 0; index < decisions.Length; index++) {
			decisionStrings[index] = decisions[index].displayedText;
		}
		return decisionStrings;
	}

	void InvokeSpecialEvent(PageInfo pageInfo) {
		if (pageInfo.specialEvent != null) {
			pageInfo.specialEvent.Invoke();
		}
	}

	/// <summary>
	/// Empty text shows nothing. Another actor's line gets a prefix such as
	/// "&lt;color=#FF8800&gt;Name: &lt;/color&gt; " in that actor's color, and the messages move
	/// beside that actor. Our own character's line has no prefix.
	/// </summary>
	void DisplayPage(Actor actor, string text) {
        if (text.Length > 0) {

            string hexColor = ColorUtility.ToHtmlStringRGB(actor.Color);

            string prefix = "";
            if (actor.IsOurCharacter == false) {
                prefix = "<color=#" + hexColor + ">" + actor.Name + ": </color> ";
                dialogManager.MoveMessages(actor.transform.localPosition, true);
            }
            dialogManager.AddMessage(prefix + text, actor.IsOurCharacter);
        }
	}

	/// <summary>
	/// The voice starts after half of AudioTimeOffset; with the default 0.5, that is 0.25 seconds.
	/// An actor without an AudioSource stays silent.
	/// </summary>
	void PlayVoice(Actor actor, PageInfo pageInfo) {
		if (pageInfo.voice == null) {
			Debug.Log("no voice on this page for:" + pageInfo.text);
			return;
		}

		AudioSource actorsAudioSource = actor.gameObject.GetComponent<AudioSource>();
		if (actorsAudioSource != null) {
			actorsAudioSource.clip = pageInfo.voice;
			Debug.Log("play sound " + pageInfo.voice.name + " delayed:" + branchManager.AudioTimeOffset / 2.0f);
			actorsAudioSource.PlayDelayed(branchManager.AudioTimeOffset / 2.0f);
		}
		else {
			Debug.Log("cannot play voice, no audio source attached to actor");
		}

	}

	void ApplyActorsVariations(Variation[] pageVariations) {
		if (pageVariations != null) {
			foreach (var selectedVariation in pageVariations) {
				// selectedActor indexes the created actors list, so it must be below actors.Count.
				actors[selectedVariation.selectedActor].ChangeVariation(selectedVariation.pose);
			}
		}
	}

	void ApplyRoomVariations(RoomVariation[] roomVariations) {
		if (roomVariations != null) {
			foreach (var selectedVariation in roomVariations) {
				roomTextureLoader.SetSideTexture(selectedVariation.side, selectedVariation.texture);
			}
		}
	}

	/// <summary>
	/// Block entries are skipped here; IsCurrentPageBlockedByAtribute checks them.
	/// </summary>
	void SetAttributes(Atribute[] attributes) {
		foreach (Atribute atribute in attributes) {
			if (atribute.task == Atribute.Task.Set) {
				atributeManager.Insert(atribute.name, atribute.value);
			}
		}
	}

	/// <summary>
	/// A 3 s voice with an offset of 0.5 gives 3.5. Twenty characters of text at 0.05 give 1.0,
	/// which is raised to MinTimePerPage (2.0). A page with neither voice nor text waits only its
	/// delay, which is added in every case.
	/// </summary>
	float FindOptimalDuration(PageInfo pageInfo) {
		float duration = 0.0f;

		if (pageInfo.voice != null) {
			duration = pageInfo.voice.length + branchManager.AudioTimeOffset;
		}
		else if (pageInfo.text.Length > 0) {
			duration = pageInfo.text.Length * branchManager.TimePerChar;

			if (duration < branchManager.MinTimePerPage) {
				duration = branchManager.MinTimePerPage;
			}
		}

		duration += pageInfo.delay;

		Debug.Log (duration + " duration");

		return duration;
	}

	/// <summary>
	/// The page is blocked if any Block entry's name and value are not currently held.
	/// </summary>
	bool IsCurrentPageBlockedByAtribute() {
		PageInfo page = pages[currentPageIndex];
		if (page.atributes == null) {
			return false;
		}
		foreach (Atribute atribute in page.atributes) {
			if (atribute.task == Atribute.Task.Block && !atributeManager.HasAtributeValue(atribute.name, atribute.value)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The state is set first so that SwitchBranch refuses to take over mid-page. After the wait, a
	/// fading page advances inside FadInPage, and this coroutine waits out the fade duration before
	/// it finishes.
	/// </summary>
	IEnumerator ProcessPage() {
		branchState = BranchState.ProcessingPage;

		if (currentPageIndex >= this.pages.Length) {
			End();
			yield break;
		}

		UpdateProgressInBranchThread();

		PageInfo pageInfo = pages[currentPageIndex];
		Actor actor = actors[pageInfo.selectedActor];
		
		DisplayPage(actor, pageInfo.text);
		PlayVoice(actor, pageInfo);
		ApplyActorsVariations(pageInfo.variations);
		ApplyRoomVariations(pageInfo.roomVariations);
		SetAttributes(pageInfo.atributes);
		
		if (pageInfo.useSpecialEvent) {
			InvokeSpecialEvent(pageInfo);
		}

		yield return new WaitForSeconds(FindOptimalDuration(pageInfo));

		if (pageInfo.useFadingAfter) {
			FadeOutPage();
			yield return new WaitForSeconds(cameraManager.CameraFade.Duration);
		}
		else {
			ProceedToNextPage();
		}

	}

	/// <summary>
	/// Each thread id holds a single entry that is overwritten on every page, so it keeps only the
	/// latest branch name and page index.
	/// </summary>
	private void UpdateProgressInBranchThread() {
		var branchProgress = new BranchProgress();
		branchProgress.branchName = gameObject.name;
		branchProgress.pageIndex = currentPageIndex;

		branchManager.UpdateBranchThread(branchThreadId, branchProgress);
	}

	#region Actors

	public string[] GetPresentActorNames() {
		var names = new List<string>();

		// Names are read from the prefabs' Actor components, so no instances are needed. A missing
		// prefab gives a placeholder such as "< Actor 2 >".
		for (int i = 0; i < presentActors.Length; i++) {
			string name;
			if (presentActors [i].actorPrefab != null) {
				name = presentActors [i].actorPrefab.GetComponent<Actor> ().Name;
			} else {
				name = "< Actor " + i + " >";
			}
			names.Add (name);
		}

		return names.ToArray ();
	}


	/// <summary>
	/// Deactivating the whole branch object hides its child actors and also stops its Update and
	/// coroutines.
	/// </summary>
	public void HideActors() {
		gameObject.SetActive(false);
	}

	public void ShowActors() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Each actor is parented to the branch and placed by the grid before the first page's poses
	/// are applied.
	/// </summary>
	void CreateActors() {

		actors = new List<Actor> ();
		foreach(var presentActor in presentActors) {

			if (presentActor.actorPrefab != null) {
				GameObject actorInstance = Instantiate(presentActor.actorPrefab);

				actorInstance.transform.SetParent(gameObject.transform);
				gridSystem.PlaceAtPosition(actorInstance.transform, presentActor.position);
				actors.Add (actorInstance.GetComponent<Actor> ());
			} else {
				Debug.LogError("Actor cannot be instantiate becouse of missing prefab.");	
			}
		}

		this.SortActorObjectsByDepth(actors);

		ApplyActorsVariations(pages[0].variations);
	}

	void SortActorObjectsByDepth(List<Actor> actors) {
		// The sorted list is local, so only the sibling order changes and the actors field keeps
		// its creation order. For z values 1, 3, 2, the loop visits 1, 2, 3, and each actor it
		// visits moves to first sibling, leaving the siblings ordered 3, 2, 1.
		actors = actors.OrderBy(actor => actor.transform.position.z).ToList();
		actors.ForEach(actor => {
			actor.transform.SetAsFirstSibling();
		});
	}

	void HandleOverActorAction(Actor actor) {
		actorPlayerLookingAt = actor;
	}

	/// <summary>
	/// An index at or past actors.Count is ignored.
	/// </summary>
	public void HandleOverActorAction(int ActorIndex) {
		if (actors.Count >= ActorIndex + 1) {
			HandleOverActorAction (actors [ActorIndex]);
		}
	}

	/// <summary>
	/// Any actor's out event clears the look, whichever actor it was.
	/// </summary>
	void HandleOutActorAction(Actor actor) {
		actorPlayerLookingAt = null;
	}

	#endregion

	#region Decisions

	/// <summary>
	/// Every enabled branch receives the click, but only the one waiting for a decision acts on it.
	/// </summary>
	void HandleSelectedDecision(int decisionIndex) {
		if (this.branchState == BranchState.WaitsForDecision ) {
			this.nextBranchIndex = decisionIndex;
			End();
		}
	}

	#endregion

	void RemoveGameObjectChildren() {

		// The children are collected first, and Destroy is then called on each one.
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in transform) {
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));
	}

}
