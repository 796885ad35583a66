/*
 * Paged collection popup for one machine's toys. Init(machineId) counts the machine's toys and the
 * player's collected ones, then Init(total, owned) shows the owned/total label and rebuilds one
 * page button per page. It also swaps in the current machine's shelf prefab when that has changed,
 * and shows the remembered page. Page buttons call ShowPageToys, which marks the selected button
 * and asks CollectionController for that page's slice of toys. Closing clears the shown toys and
 * page buttons, and onToggleAction hears every open and close.
 */
using Jalvinix.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupCollectionContentController : PopupBaseController
{
    [SerializeField]
    private Text amountOfItems;

    [SerializeField]
    private int rows = 5;

    [SerializeField]
    private int toysPerRow = 4;

    [SerializeField]
    private GameObject pageButtonsContainer;

    [SerializeField]
    private GameObject pageNumberPrefab;

    [SerializeField]
    private CollectionController collectionController;

    [SerializeField]
    private GameObject shelfContainer;

    [SerializeField]
    private ToyCoinsPrizeNotificationController tcpnc;

    int amountOfPages;

    private int currentPage = 1;

    /// <summary>
    /// With the defaults of 5 rows and 4 per row, a page holds 20 toys.
    /// </summary>
    private int toysPerPage { get { return toysPerRow * rows; } }

    private List<PageButtonController> pageButtonControllers = new List<PageButtonController>();
    private PageButtonController previousSelectedPageButton;

    GameObject shelfPrefab = null;

    /// <summary>
    /// An empty or null id means the current machine.
    /// </summary>
    public void Init(string machineId = null)
    {
        if (string.IsNullOrEmpty(machineId))
        {
            machineId = PlayerManager.Instance.GetCurrentMachine();
        }
        int totalToysAmount =  ToyManager.Instance.GetAllToys(machineId).Count;
        int ownedToysAmount = PlayerManager.Instance.GetCollectedToys(machineId).Count;

        Init(totalToysAmount, ownedToysAmount);
    }

    System.Action<bool> onToggleAction = null;
    string currentCollectionLoaded;

    int totalToysAmount;
    int ownedToysAmount;

    public void Init(int totalToysAmount, int ownedToysAmount)
    {
        this.totalToysAmount = totalToysAmount;
        this.ownedToysAmount = ownedToysAmount;

        amountOfItems.text = string.Format("{0}/{1}", this.ownedToysAmount, this.totalToysAmount);

        // Rounds up so a partial page still gets a button: 41 toys at 20 per page gives 3 pages,
        // and 0 toys gives 0.
        amountOfPages = Mathf.CeilToInt((float)totalToysAmount / toysPerPage);

        if (pageButtonControllers != null || pageButtonControllers.Count != 0)
        {
            foreach (PageButtonController p in pageButtonControllers)
            {
                Destroy(p);
            }

            Utils.RemoveAllChildren(pageButtonsContainer.transform);

            pageButtonControllers.Clear();
        }

        // The shelf follows the player's current machine, not the machineId passed to
        // Init(machineId).
        Machine currentMachine = MachineManager.Instance.GetMachine(PlayerManager.Instance.GetCurrentMachine());

        // The shelf is rebuilt on first use or when the cached prefab's name differs from the
        // machine's collection asset path.
        if (shelfPrefab == null)
        {
            CreateShelf(currentMachine);
        }
        else if (shelfPrefab.name != currentMachine.collectionAssetPath)
        {
            CreateShelf(currentMachine);
        }

        // currentPage is kept from the previous visit, so reopening returns to the same page if it
        // still exists, else to the first; with no toys there is no page to show.
        if (currentPage > amountOfPages)
        {
            currentPage = 1;
        }
        ShowAvailablePages(0, amountOfPages, currentPage);
        if (amountOfPages > 0)
        {
            ShowPageToys(currentPage);
        }
    }

    void CreateShelf(Machine currentMachine)
    {
        // Clear previous machine asset
        Utils.RemoveAllChildren(shelfContainer.transform);
        shelfPrefab = Resources.Load(currentMachine.collectionAssetPath) as GameObject;
        GameObject.Instantiate(shelfPrefab, shelfContainer.transform, false);
    }

    public void ShowAvailablePages(int pageFrom, int count, int selectedOne)
    {
        // Shown page numbers are one-based: index i gets page i + 1, and the button at zero-based
        // index selectedOne - 1 starts selected.
        for (int i = pageFrom; i < pageFrom + count; i++)
        {
            GameObject page = GameObject.Instantiate(pageNumberPrefab, pageButtonsContainer.transform, false);
            PageButtonController pbc = page.GetComponent<PageButtonController>();

            if (pbc != null)
            {
                pbc.pageNum = i + 1;
                pbc.pageText.text = (i + 1).ToString();

                HandleSelectedPageElements(pbc, selectedOne - 1 == i);

                pbc.onTapAction = ShowPageToys;
            }
            // Added even when the prefab lacks a PageButtonController, so list index p - 1 stays
            // aligned with page p.
            pageButtonControllers.Add(pbc);
        }
    }

    public void HandleSelectedPageElements(PageButtonController pbc, bool isSelected)
    {
        // Deselects the previously selected button first, so at most one page button shows as
        // selected.
        if (previousSelectedPageButton != null && pbc != previousSelectedPageButton)
        {
            HandleSelectedPageElements(previousSelectedPageButton, false);
        }

        pbc.selected.SetActive(isSelected);
        pbc.unselected.SetActive(!isSelected);
        // The selected page's button is disabled so it cannot be tapped again.
        pbc.pageButton.enabled = !isSelected;

        if (isSelected)
        {
            previousSelectedPageButton = pbc;
        }
    }


    public void ShowPageToys(int pagePressed)
    {
        currentPage = pagePressed;

        // pagePressed is one-based, so page 2 reads index 1.
        PageButtonController pbc = pageButtonControllers[pagePressed - 1];

        HandleSelectedPageElements(pbc, true);

        // The toy range starts at (page - 1) * toysPerPage: page 3 with 20 per page shows toys 40
        // to 59.
        collectionController.ShowToysInRange((pagePressed - 1) * toysPerPage, toysPerPage);
    }

    public void SetOnToggleAction(System.Action<bool> onToggleAction)
    {
        this.onToggleAction = onToggleAction;
    }

    public override void ToggleVisibility()
    {
        base.ToggleVisibility();


        if (onToggleAction != null)
            onToggleAction(IsVisible());

        if (!IsVisible())
        {
            collectionController.ClearAllToysShown();
            // Page buttons are destroyed on close; Init rebuilds them on its next call.
            Utils.RemoveAllChildren(pageButtonsContainer.transform);
            if (tcpnc != null)
            {
                tcpnc.Init();
            }
        }
        else
        {
            // Reopening shows the counts stored by the last Init.
            amountOfItems.text = string.Format("{0}/{1}", ownedToysAmount, totalToysAmount);
            if(tcpnc != null)
            {
                tcpnc.HideIndicator();
            }
        }
    }

    public override void HidePopup()
    {
        // Routes through ToggleVisibility so the close cleanup and onToggleAction run; the base
        // HidePopup's close event is not raised.
        ToggleVisibility();
    }

    public void CheckForFreeCoins()
    {

    }
}
