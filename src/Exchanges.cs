using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save each page and edit it in the Inspector.
/// </summary>
[System.Serializable]
public class PageInfo {

    public int selectedActor;
    public string text;
    public float delay;
    public AudioClip voice;
    public Branch.PageStarting starting;
    public bool useSpecialEvent; // if true calls function invoke after the page is done
    public bool useFadingAfter; // if true stays faded out until the next page
    public Variation[] variations;
    public RoomVariation[] roomVariations;
    public Atribute[] atributes;
    public UnityEvent specialEvent;
}

[System.Serializable]
public class Variation {
    public int selectedActor;
    public Sprite pose;
}

[System.Serializable]
public class PresentActor {
    public GameObject actorPrefab;
    /// <summary>
    /// This is the same as the default Vector3, so an actor with no set position stands at the
    /// origin.
    /// </summary>
    public Vector3 position = Vector3.zero;
}

[System.Serializable]
public class Decision {
    public Branch nextBranch;
    public string displayedText;
}
