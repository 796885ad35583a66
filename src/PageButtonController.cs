/*
 * OnTap reports this button's pageNum to whoever set onTapAction, so one handler can serve every
 * page button; with no handler set, a tap does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PageButtonController : MonoBehaviour
{
    public int pageNum;
    public Text pageText;
    public Action<int> onTapAction;
    public GameObject selected;
    public GameObject unselected;
    public Button pageButton;

    public void OnTap()
    {
        if (onTapAction != null)
        {
            onTapAction(pageNum);
        }
    }
}
