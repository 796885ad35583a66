using UnityEngine;

/// <summary>
/// Identity and pose of one item lying in the machine.
/// </summary>
public class ItemData
{
    public string dataId;
    public string itemType;
    public Vector3 position;
    public Quaternion rotation;
}
