/*
 * Keeps the login bonus IDs the client knows about: four de-duplicated ID lists and a map from
 * bonus type to bonus ID. Map entries are zeroed rather than removed, so a type stays present,
 * with bonus ID 0 meaning none.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusManager
{
    List<int> _recordList = new List<int>();
    List<int> _newbinList = new List<int>();
    List<int> _comboList = new List<int>();
    List<int> _assignList = new List<int>();
    Dictionary <int, int> _bonusList = new Dictionary<int, int>();

    public void addRecord(int bonusID)
    {
        if (_recordList.Contains(bonusID))
        {
            return;
        }
        _recordList.Add(bonusID);
    }

    public void clearRecord()
    {
        _recordList.Clear();
    }

    public bool inRecord(int bonusID)
    {
        if (_recordList.Contains(bonusID))
        {
            return true;
        }

        return false;
    }

    public void addNewbinBonus(int bonusID)
    {
        if (_newbinList.Contains(bonusID))
        {
            return;
        }
        _newbinList.Add(bonusID);
    }

    public void clearNewbinBonus()
    {
        _newbinList.Clear();
    }

    public void addComboBonus(int bonusID)
    {
        if (_comboList.Contains(bonusID))
        {
            return;
        }
        _comboList.Add(bonusID);
    }

    public void clearComboBonus()
    {
        _comboList.Clear();
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller change this manager's state.
    /// </summary>
    public List<int> getComboBonus()
    {
        return _comboList;
    }

    public void addAssignBonus(int bonusID)
    {
        if (_assignList.Contains(bonusID))
        {
            return;
        }
        _assignList.Add(bonusID);
    }

    public void clearAssignBonus()
    {
        _assignList.Clear();
    }

    public void addBonus(int type, int bonusID)
    {
        if (_bonusList.ContainsKey(type))
        {
            _bonusList[type] = bonusID;
            return;
        }
        _bonusList.Add(type, bonusID);
    }

    /// <summary>
    /// Keeps the key and sets its value to 0, which haveComboBonus reads as no bonus; unknown types
    /// are ignored.
    /// </summary>
    public void removeBonus(int type)
    {
        if (_bonusList.ContainsKey(type))
        {
            _bonusList[type] = 0;
            return;
        }
    }

    public void removeBonusByID(int bonusID)
    {
        // -1 marks no match, so a bonus stored under type -1 is never cleared. Only the first
        // matching type is zeroed, and the write happens after the loop so the dictionary is not
        // changed while being enumerated.
        int findKey = -1;
        foreach(KeyValuePair<int, int> bonusInfo in _bonusList)
        {
            if(bonusInfo.Value == bonusID)
            {
                findKey = bonusInfo.Key;
                break;
            }
        }

        if(findKey != -1)
        {
            _bonusList[findKey] = 0;
        }
    }

    public void clearBonus()
    {
        _bonusList.Clear();
    }

    public bool checkHaveBonus(int bonusID)
    {
        return _bonusList.ContainsValue(bonusID);
    }

    public bool haveComboBonus()
    {
        // A combo bonus exists only when type 2 is present with a nonzero ID.
        if (_bonusList.ContainsKey(2) && _bonusList[2] != 0) 
        {
            return true;
        }

        return false;
    }
}
