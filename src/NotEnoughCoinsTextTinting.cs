using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the Text on this object red while the player has less than requiredCoins of
/// currencyToCheck; NONE is never tinted.
/// </summary>
public class NotEnoughCoinsTextTinting : MonoBehaviour
{
    public Currencies currencyToCheck;
    public int requiredCoins;

    private Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if (!InitializationManager.Instance.IsReady())
        {
            return;
        }

        bool notEnough = currencyToCheck != Currencies.NONE && !PlayerManager.Instance.HasEnoughCurrency(currencyToCheck.ToString(), requiredCoins);
        text.color = notEnough ? Color.red : Color.white;
    }
}
