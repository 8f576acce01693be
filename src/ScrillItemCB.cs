using UnityEngine;

/// <summary>
/// List callbacks take the item's index together with its GameObject.
/// </summary>
public interface IScrillListCB
{
    void SetItemData(int nItemIndex, GameObject item);

    void OnSelectItem(int nItemIndex, GameObject item);
}

// Callback function for item selecting
public delegate void SelectScrollItemDelegate(int itemIndex);
