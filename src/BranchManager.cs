/*
 * Provides the page timing values that branches read and tracks which Branch is active. It also
 * keeps the latest page reached by each branch thread. Awake makes the first starting branch
 * active. A branch calls SwitchBranch before taking over, and a locking branch calls
 * EnableAllBranches when it ends without a successor. Progress is stored by thread id and returned
 * as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BranchManager : MonoBehaviour {

	#region Serializations

	/// <summary>
	/// All values are in seconds and are read by Branch through the properties below.
	/// </summary>
	[Serializable]
	private class Timing {
		public float timePerChar = 0.05f;
		public float minTimePerPage = 2.0f;
		public float audioTimeOffset = 0.5f;
	}

	[SerializeField]
	private Timing timing;

	[SerializeField]
	private Branch[] startingBranches;

	[SerializeField]
	private Branch activeBranch;

	#endregion

	#region Properties

	public float TimePerChar {
		get {
			return timing.timePerChar;
		}
	}

	public float MinTimePerPage {
		get {
			return timing.minTimePerPage;
		}
	}

	public float AudioTimeOffset {
		get {
			return timing.audioTimeOffset;
		}
	}

	public Branch ActiveBranch {
		get {
			return activeBranch;
		}
	}

	#endregion

	#region Variables

	/// <summary>
	/// The key is a branch thread id from Branch.GenerateBranchThreadId, and each value is that
	/// thread's latest progress.
	/// </summary>
	private Dictionary<string, BranchProgress> branchThreads;

	#endregion
	
	void Awake() {
		branchThreads = new Dictionary<string, BranchProgress>();
		// This requires at least one entry in startingBranches.
		activeBranch = startingBranches [0];
	}

	public void EnableAllBranches() {
		foreach(Branch branch in startingBranches) {
			branch.enabled = true;
		}
	}

	/// <summary>
	/// Only the components of the starting branches are disabled, which stops their Update while
	/// their objects stay active.
	/// </summary>
	public void LockOtherBranches(Branch myBranch) {
		foreach(Branch branch in startingBranches) {
			if (branch != myBranch){
				branch.enabled = false;
			}
		}
	}

	/// <summary>
	/// This returns false when toBranch is already active or when the active branch is processing a
	/// page or waiting for a decision.
	/// </summary>
	public bool SwitchBranch(Branch toBranch, bool lockOther) {
		if (toBranch != activeBranch) {
			if (activeBranch.GetState == Branch.BranchState.WaitsForInteraction || 
				activeBranch.GetState == Branch.BranchState.Finished || 
				activeBranch.GetState == Branch.BranchState.NotStarted) {

				if (lockOther) {
					LockOtherBranches(toBranch);
				}

				activeBranch = toBranch;
				toBranch.enabled = true;
				return true;
			}
		}
		return false;
	}

	#region Manage branches roots

	public void RunStartingBranches() {
		for (int index = 0; index < startingBranches.Length; index++) {
			if (startingBranches [index] != null) {
				startingBranches [index].Run();
			}
		}
	}

	#endregion

	#region Manage branches thread progress

	public void UpdateBranchThread(string threadId, BranchProgress branchProgress) {
		// The indexer adds a new thread or overwrites an existing one.
		this.branchThreads[threadId] = branchProgress;
		Debug.Log("Branch: " + branchProgress.branchName + " and page index: " + branchProgress.pageIndex + " was stored to branch thread: " + threadId);
	}

	void RemoveBranchThread(string threadId) {
		branchThreads.Remove(threadId);
		Debug.Log("Branch thread was removed " + threadId);
	}

	public BranchProgress[] GetBranchProgresses() {
		List<BranchProgress> branchProgresses = new List<BranchProgress>();
		foreach (var branchThread in branchThreads) {
			branchProgresses.Add (branchThread.Value);
		}
		return branchProgresses.ToArray ();
	}

	#endregion
	public Branch FindBranchByName(String branchName) {
		// Inactive children are included because branches deactivate themselves in Awake.
		foreach (Branch branch in GetComponentsInChildren(typeof(Branch), true)) {
			if (branch.gameObject.name == branchName) {
				return branch;
			}
		}
		return null;
	}
}
