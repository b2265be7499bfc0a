/*
 * Builds the dialog UI next to an actor. ShowDecisions replaces the old buttons with one
 * DecisionItem per string. Clicking any of them, reported through the static
 * DecisionItem.OnClicked event, clears them all. AddMessage keeps a short rolling list of lines in
 * one of two holders, newest first, and dims older lines each time. The player's own lines go to a
 * separate canvas placed at the camera's position, which Update hides after timeOutMessageMe
 * seconds without a new one. Awake reads CameraManager from Game.Instance, so a Game must be
 * findable by then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{

    [SerializeField]
    private GameObject decisionsCanvas;
    [SerializeField]
    private GameObject decisionButtonPrefab;
    [SerializeField]
    private GameObject decisionButtonsHolder;
    [SerializeField]
    private GameObject messagePrefab;
    [SerializeField]
    private GameObject messagesHolder;
    [SerializeField]
    private GameObject myMessagesHolder;
    [SerializeField]
    private GameObject messagesCanvas;
    [SerializeField]
    private GameObject myMessagesCanvas;
    [SerializeField]
    private GameObject messageArrow;
    [SerializeField]
    private Vector3 messagesOffsetToActor;
    [SerializeField]
    private Vector3 decisionsOffsetToActor;
    [SerializeField]
    private int numberOfDisplayedMessages = 3;
    [SerializeField]
    private float opacityMultiplier = 0.5f;

    /// <summary>
    /// Time.time of the last player line; Update compares it against timeOutMessageMe.
    /// </summary>
    private float timeLastMessageMe;
    /// <summary>
    /// Start overwrites this with 10, so 5 holds only until Start runs.
    /// </summary>
    private float timeOutMessageMe = 5.0f;
    private CameraManager cameraManager;

    private void Awake()
    {
        cameraManager = Game.Instance.CameraManager;
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled or destroyed manager does not
        // stay in the static event's list.
        DecisionItem.OnClicked += HandleDecistionItemClick;
    }

    private void OnDisable()
    {
        DecisionItem.OnClicked -= HandleDecistionItemClick;
    }

    void Start()
    {
        timeLastMessageMe = Time.time;
        timeOutMessageMe = 10.0f;
        HideMessages();
        HideMyMessages();
    }

    void Update() {
        // E.g. last player line at t=12 with the 10 s timeout: the holder is hidden on the first
        // frame after t=22, and again every frame after that.
        if(timeLastMessageMe + timeOutMessageMe < Time.time) {
            HideMyMessages();
        }
    }

    public void ShowDecisions(string[] decisions, Vector3 actorPosition)
    {
        decisionsCanvas.transform.position = actorPosition + decisionsOffsetToActor;
        RemoveGameObjectChildren(decisionButtonsHolder);

        // The loop index becomes the button's Index, so the value OnClicked reports is the
        // position in decisions.
        for (int i = 0; i < decisions.Length; i++)
        {
            CreateDecisionButton(decisions[i], i);
        }
    }

    public void ClearDecisions() {
        RemoveGameObjectChildren(decisionButtonsHolder);
    }

    public void MoveMessages(Vector3 actorPosition, bool enableArrow)
    {
        // Also turns the holder back on after HideMessages turned it off.
        messagesCanvas.transform.position = actorPosition + messagesOffsetToActor;
        messageArrow.SetActive(enableArrow);
        messagesHolder.SetActive(true);
    }

    public void HideMessages()
    {
        messagesHolder.SetActive(false);
        messageArrow.SetActive(false);
    }

    public void ShowMyMessages() {
        // Copies only the camera's position, not its rotation.
        myMessagesCanvas.transform.position = cameraManager.transform.position;
        myMessagesHolder.SetActive(true);
    }

    public void HideMyMessages() {
        myMessagesHolder.SetActive(false);
    }

    public void AddMessage(string talk, bool me = false)
    {
        GameObject mes_holder = messagesHolder;
        if (me)
        {
            // The player's line goes to its own holder; refreshing the time restarts the hide
            // timeout.
            mes_holder = myMessagesHolder;
            timeLastMessageMe = Time.time;
            ShowMyMessages();
        }

        // Keeps the first numberOfDisplayedMessages - 1 children, which are the newest because
        // CreateMessage puts each new line first, so with the new line numberOfDisplayedMessages
        // show. Older ones are destroyed.
        RemoveGameObjectChildren(mes_holder, numberOfDisplayedMessages - 1);
        // Runs before CreateMessage, so only the older lines dim. With a multiplier of 0.5, a
        // line's alpha goes 1, 0.5, 0.25 as two newer lines arrive.
        DecreaseRemainingMessagesOpacity(mes_holder);
        CreateMessage(talk, mes_holder);
    }

    private void HandleDecistionItemClick(int decisionIndex)
    {
        // The chosen index is not used here; the handler only removes the buttons.
        ClearDecisions();
    }

    private void CreateMessage(string text, GameObject mes_holder)
    {
        if (messagePrefab == null || mes_holder == null)
        {
            Debug.LogError("Cannot create message. Message prefab or messages holder is missing.");
            return;
        }

        GameObject mes = Instantiate(messagePrefab, Vector3.zero, Quaternion.identity);
        // Parenting first and then resetting local scale, position and rotation puts the line at
        // the holder's origin, whatever the holder's world transform is.
        mes.transform.parent = mes_holder.transform;
        mes.transform.localScale = Vector3.one;
        mes.transform.localPosition = Vector3.zero;
        mes.transform.localRotation = Quaternion.identity;
        // Index 0 marks the newest line, which the keep-first rule in AddMessage depends on.
        mes.transform.SetAsFirstSibling();

        // The prefab's root must carry a Text, otherwise GetComponent returns null and this line
        // throws.
        mes.GetComponent<Text>().text = text;
    }

    private void CreateDecisionButton(string decision, int index)
    {
        if (decisionButtonPrefab == null || decisionButtonsHolder == null)
        {
            Debug.LogError("Cannot create decision button. Decision button prefab or decision buttons holder is missing.");
            return;
        }

        GameObject dec = Instantiate(decisionButtonPrefab, Vector3.zero, Quaternion.identity);
        dec.transform.parent = decisionButtonsHolder.transform;
        dec.transform.localScale = Vector3.one;
        dec.transform.localPosition = Vector3.zero;
        dec.transform.rotation = decisionsCanvas.transform.localRotation;

        DecisionItem decItem = dec.GetComponent<DecisionItem>();
        if (decItem != null)
        {
            decItem.DecisionText = decision;
            decItem.Index = index;
            // Activated only after DecisionText and Index are set, so if the prefab is saved
            // inactive, OnEnable copies the new text.
            dec.SetActive(true);
        }
        else
        {
            Debug.LogError("Cannot correctly set decision button properties. DecisionItem component is missing.");
            return;
        }
    }

    /// <summary>
    /// Destroys every child from index ignoreLimit onward and keeps the first ignoreLimit. E.g.
    /// with 4 children and ignoreLimit 2, indices 2 and 3 go. A limit of 0 or less clears the
    /// holder.
    /// </summary>
    private void RemoveGameObjectChildren(GameObject holder, int ignoreLimit = 0)
    {
        if (holder == null)
        {
            Debug.LogError("Cannot remove children from provided holder. Holder is missing.");
            return;
        }

        int childCount = holder.transform.childCount;
        List<GameObject> children = new List<GameObject>();
        // Children are gathered before any Destroy call so the loop walks a fixed child list;
        // Destroy takes effect at the end of the frame.
        for (int i = 0; i < childCount; ++i)
        {
            if (i >= ignoreLimit)
            {
                children.Add(holder.transform.GetChild(i).gameObject);
            }
        }

        children.ForEach(child => Destroy(child));
    }

    private void DecreaseRemainingMessagesOpacity(GameObject holder)
    {
        if (holder == null)
        {
            Debug.LogError("Cannot decrease opacity in provided holder. Holder is missing.");
            return;
        }

        // Multiplies each child's current alpha, so dimming compounds with every new message.
        foreach (Transform text in holder.transform)
        {
            Text component = text.GetComponent<Text>();
            if (component != null)
            {
                component.color = new Color(
                    component.color.r,
                    component.color.g,
                    component.color.b,
                    component.color.a * opacityMultiplier
                    );
            }
        }
    }
}
