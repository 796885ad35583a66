using UnityEngine;
using UnityEngine.UI;

public class PopupWorldLockedController : PopupBaseController
{
    [SerializeField]
    private Text toysAmountText;

    /// <summary>
    /// Shows all collected toys out of the toys the machine needs to unlock, then opens.
    /// </summary>
    public void Init(string machineId)
    {
        Machine machine = MachineManager.Instance.GetMachine(machineId);
        toysAmountText.text = string.Format("{0}/{1}", PlayerManager.Instance.GetCollectedToys().Count, machine.toysToUnlockAmount);
        ShowPopup();
    }
}
