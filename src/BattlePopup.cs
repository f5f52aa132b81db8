/*
 * Shows a message popup with confirm and cancel buttons. OpenPopup activates the object, sets the
 * label text and stores both callbacks. Each button handler runs its stored callback if one is
 * set, then hides the popup.
 */
using UnityEngine;

public class BattlePopup : MonoBehaviour
{
    public delegate void ConfirmFunction();

    private ConfirmFunction Confirm;
    private ConfirmFunction Cancel;

    private UILabel _mentLabel;

    void Awake()
    {
        _mentLabel = transform.FindChild("MentLabel").GetComponent<UILabel>();
    }

    public void OpenPopup(string ment, ConfirmFunction confirmButton, ConfirmFunction cancelButton)
    {
        gameObject.SetActive(true);
        _mentLabel.text = ment;

        Confirm = confirmButton;
        Cancel = cancelButton;
    }

    public void ConfirmButton()
    {
        if (Confirm != null)
            Confirm();

        gameObject.SetActive(false);
    }

    public void CancelButton()
    {
        if (Cancel != null)
            Cancel();

        gameObject.SetActive(false);
    }
}
