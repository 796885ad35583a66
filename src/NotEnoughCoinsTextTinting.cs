using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the text red while the player has less than requiredCoins of currencyToCheck.
/// </summary>
public class NotEnoughCoinsTextTinting : MonoBehaviour
{
    public Currencies currencyToCheck;
    public int requiredCoins;

    [SerializeField]
    private Text text;

    void Update()
    {
        if (!InitializationManager.Instance.IsReady())
        {
            return;
        }

        bool notEnough = !PlayerManager.Instance.HasEnoughCurrency(currencyToCheck.ToString(), requiredCoins);
        text.color = notEnough ? Color.red : Color.white;
    }
}
