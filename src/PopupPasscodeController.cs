using UnityEngine;
using UnityEngine.UI;

public class PopupPasscodeController : PopupBaseController
{
    [SerializeField]
    private InputField passcodeInput;
    [SerializeField]
    private Text statusText;

    /// <summary>
    /// The status text is the localized PASSCODE_ key of the result, e.g. PASSCODE_VALID.
    /// </summary>
    public void OnConfirmTap()
    {
        PasscodeManager.Instance.CheckPasscode(passcodeInput.text, (PasscodeStatus status) =>
        {
            statusText.text = LocalizationManager.Instance.GetLocalizationText("PASSCODE_" + status);
        });
    }
}
