using Jalvinix.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a range of the current machine's toys on the shelf: owned toys show their art and open the
/// detail popup on tap, missing ones show the locked placeholder.
/// </summary>
public class CollectionController : MonoBehaviour
{
    [SerializeField]
    private Transform toysContainer;

    [SerializeField]
    private GameObject lockedToyPrefab;

    public void ShowToysInRange(int from, int count)
    {
        ClearAllToysShown();

        List<Toy> toys = ToyManager.Instance.GetAllToys();
        for (int i = from; i < from + count && i < toys.Count; i++)
        {
            Toy toy = toys[i];
            if (PlayerManager.Instance.HasItem(toy.id))
            {
                GameObject item = GameObject.Instantiate(Resources.Load(toy.asset) as GameObject, toysContainer, false);
                item.AddComponent<Button>().onClick.AddListener(() => ShowToy(toy));
            }
            else
            {
                GameObject.Instantiate(lockedToyPrefab, toysContainer, false);
            }
        }
    }

    public void ClearAllToysShown()
    {
        Utils.RemoveAllChildren(toysContainer);
    }

    private void ShowToy(Toy toy)
    {
        PopupManager.Instance.GetPopup("PopupCollectionItem").GetComponent<PopupCollectionItem>().Show(toy);
    }
}
