/// <summary>
/// Asks which profile to keep when the local save is newer than the cloud one.
/// </summary>
public class PopupConflictingDataController : PopupBaseController
{
    public static void Show()
    {
        PopupManager.Instance.GetPopup("PopupConflictingData").GetComponent<PopupConflictingDataController>().ShowPopup();
    }

    public void OnKeepCloudTap()
    {
        PlayerManager.Instance.ReplacePlayerDataByUser(true);
        HidePopup();
    }

    public void OnKeepLocalTap()
    {
        PlayerManager.Instance.ReplacePlayerDataByUser(false);
        HidePopup();
    }
}
