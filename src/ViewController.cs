using UnityEngine;

/// <summary>
/// The view of an entity; a machine item's view also names the item it shows.
/// </summary>
public class ViewController : MonoBehaviour
{
    public string dataId;
    public string itemType;
}
