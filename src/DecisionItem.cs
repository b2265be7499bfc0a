/*
 * Shows one dialog choice as a UI button. When enabled, it copies decisionText into its child
 * Text. Every frame it fits its BoxCollider to the RectTransform, minus a margin. HandleOver and
 * HandleOut switch the Image between the Button's highlighted and normal colors. HandleClick tints
 * the Image with the pressed color and raises the static OnClicked event with this item's index,
 * so a single subscriber hears clicks from every instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;

public class DecisionItem : MonoBehaviour
{

    public delegate void ClickAction(int index);
    /// <summary>
    /// Static, so one subscription receives clicks from all DecisionItems; the argument is the
    /// clicked item's Index, not a reference to the item.
    /// </summary>
    public static event ClickAction OnClicked;

    [SerializeField]
    private string decisionText;
    [SerializeField]
    private int index;

    public string DecisionText
    {
        get { return decisionText; }
        set { decisionText = value; }
    }
    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// Subtracted from both rect dimensions, e.g. a 200x60 rect gives a 180x40x0.01 collider.
    /// </summary>
    private int colliderOffset = 20;
    /// <summary>
    /// A negative value means no controller, and Update polls the trigger only when this is zero or
    /// more.
    /// </summary>
    private int controllerDeviceIndex = -1;

    void Update()
    {
        if (controllerDeviceIndex >= 0)
        {
            var device = SteamVR_Controller.Input(controllerDeviceIndex);
            if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
            {
                Debug.Log("Trigger pressed down on decision");
            }
        }
        
        // Runs every frame so the collider keeps up with any layout change to the rect's size.
        UpdateBoxColliderBounds();
    }

    /// <summary>
    /// The text is copied only on enable, so a DecisionText assigned while the object is already
    /// active appears only after it is next enabled.
    /// </summary>
    private void OnEnable()
    {
        InitButtonText();
    }

    private void UpdateBoxColliderBounds()
    {
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        RectTransform rectTransform = GetComponent<RectTransform>();
        if (boxCollider && rectTransform)
            boxCollider.size = new Vector3(
                rectTransform.rect.width - colliderOffset,
                rectTransform.rect.height - colliderOffset,
                0.01f
            );
    }

    private void InitButtonText()
    {
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = decisionText;
        }
    }

    private void OnDisable()
    {
    }

    void HandleOver()
    {
        Image image = GetComponent<Image>();
        Button button = GetComponent<Button>();
        if (image != null && button != null)
        {
            image.color = button.colors.highlightedColor;
        }
    }

    void HandleOut()
    {
        Image image = GetComponent<Image>();
        Button button = GetComponent<Button>();
        if (image != null && button != null)
        {
            image.color = button.colors.normalColor;
        }
    }

    void HandleClickVive(object sender, ClickedEventArgs e)
    {
        Debug.Log("HTC Vive Trigger Clicked: " + index);
        HandleClick();
    }

    /// <summary>
    /// The pressed tint stays until HandleOver or HandleOut sets another color; the null check
    /// skips raising the event when nothing is subscribed.
    /// </summary>
    public void HandleClick()
    {
        Debug.Log("Clicked: " + index);
        Image image = GetComponent<Image>();
        Button button = GetComponent<Button>();
        if (image != null && button != null)
        {
            image.color = button.colors.pressedColor;
        }

        if (OnClicked != null)
        {
            // DialogManager's handler clears every decision button, this one included.
            OnClicked(index);
        }
    }
}
