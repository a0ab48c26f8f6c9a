/*
 * A text-entry popup. Create instantiates the named UI prefab, finds the popup component inside
 * it, and fills in the label and default text. Start wires the two buttons; either one raises its
 * event and then destroys the popup's parent object, so the popup component must sit one level
 * below the object to be removed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InputTextPopup : MonoBehaviour
{
    public Text LabelText;
    public Text DefaultText;
    public Text TextInput;
    public Button ConfrimButton;
    public Button CancelButton;

    public static InputTextPopup Create(string labelText, string defaultText)
    {
        var resource = PrefabController.Instance.Ui.GetByName("InputTextPopup");
        InputTextPopup inputTextPopup = Instantiate(resource).GetComponentInChildren<InputTextPopup>();

        inputTextPopup.LabelText.text = labelText;
        inputTextPopup.DefaultText.text = defaultText;

        return inputTextPopup;
    }

    public delegate void ConfrimSelectedEventHandler(string enteredText);
    public event ConfrimSelectedEventHandler OnConfrimButtonClicked;
    public delegate void CancelSelectedEventHandler();
    public event CancelSelectedEventHandler OnCancelButtonClicked;

    void Start()
    {
        ConfrimButton.onClick.AddListener(() =>
        {
            ConfirmButtonClicked();
        });
        CancelButton.onClick.AddListener(() =>
        {
            CancelButtonClicked();
        });
    }

    private void ConfirmButtonClicked()
    {
        // Subscribers run before the destroy, so they can still use the popup during the callback.
        if (OnConfrimButtonClicked != null)
            OnConfrimButtonClicked(TextInput.text);

        Destroy(gameObject.transform.parent.gameObject);
    }

    private void CancelButtonClicked()
    {
        if (OnCancelButtonClicked != null)
            OnCancelButtonClicked();

        Destroy(gameObject.transform.parent.gameObject);
    }
}
