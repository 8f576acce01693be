using UnityEngine;

// Callback function for item selecting
public delegate void SelectScrollItemDelegate(int itemIndex);
