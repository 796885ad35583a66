using System;
using UnityEngine;

/// <summary>
/// Its children are the stars: COMMON shows one, LEGENDARY four; an unknown rarity shows none.
/// </summary>
public class RarityGroupController : MonoBehaviour
{
    public void SetStars(string rarity)
    {
        Rarities value;
        int stars = Enum.TryParse(rarity, out value) ? (int)value + 1 : 0;

        int i = 0;
        foreach (Transform star in transform)
        {
            star.gameObject.SetActive(i++ < stars);
        }
    }
}
