/*
 * Checks whether the player may select a zone or sub zone, sends the enter request, and keeps the
 * selected sub zone and dungeon both in PlayerPrefs and in the managers taken from PlayerData. The
 * constructor restores both selections from PlayerPrefs strings of the form playerId_id, but only
 * when the stored player id matches the logged-in one. onSelectZone and onSelectSubZone run the
 * check methods in order, stop at the first failure, can show a table string in a message box, and
 * return the matching result code. CheckSubZoneProgress records new completions and moves the
 * manager's booked sub zone.
 */
using Mars;
using System;
using UnityEngine;
using EldaTor;

public class ZoneDataController
{
    /// <summary>
    /// Of these codes, the methods in this class return OK, PRE_ZONE_NOT_PASS, UNREACH_LEVEL and
    /// ERROR_TIME.
    /// </summary>
    public enum SELECT_ZONE_RESULT
    {
        RESULT_OK,
        RESULT_FAIL_PRE_ZONE_NOT_PASS,
        RESULT_FAIL_NO_ACT_POINT,
        RESULT_FAIL_UNREACH_LEVEL,
        RESULT_FAIL_NO_FRIEND,
        RESULT_FAIL_ERROR_TIME,
        RESULT_FAIL_NO_BAG_SPACE,
        RESULT_FAIL_NO_CHALLENGE_COUNT
    }

    SubZoneManager _subZoneMgr;
    DungeonManager _dungeonMgr;

    int _selectSubZone = 0;//selected subzone to start explore
    int _selectDungeon = 0;
    
    public ZoneDataController()
    {
        _subZoneMgr = PlayerData.instance.subZoneMgr;
        _dungeonMgr = PlayerData.instance.dungeonMgr;

        // A stored value such as "<playerId>_12" splits into the id and 12; the id comparison
        // keeps one player's selection from being applied to another account on the same device.
        string[] subZoneInfo = PlayerPrefs.GetString("SelectSubZone").Split('_');
        if (subZoneInfo.Length > 0 && subZoneInfo[0].Equals(LoginManager.GetPlayerId()))
        {
            // Restoring goes through the save method, which also rewrites PlayerPrefs and pushes
            // the value into the manager.
            saveSelectSubZone(Convert.ToInt32(subZoneInfo[1]));
        }

        subZoneInfo = PlayerPrefs.GetString("SelectDungeon").Split('_');
        if (subZoneInfo.Length > 1 && subZoneInfo[0].Equals(LoginManager.GetPlayerId()))
        {
            saveSelectDungeon(Convert.ToInt32(subZoneInfo[1]));
        }
        
    }
    /// <summary>
    /// start to select zone.
    /// </summary>
    /// <param name="zoneID"></param>
    /// <param name="bShowMesg">show error information if condition fails</param>
    public SELECT_ZONE_RESULT onSelectZone(uint zoneID, bool bShowMesg = false)
    {
        int iNeedLevel = 0;
        // Zone checks test level first and prerequisite second, while sub zone checks use the
        // opposite order, so the reported failure differs when both fail.
        if (!checkZoneLevel(zoneID, out iNeedLevel))
        {
            if (bShowMesg)
            {
                // The required level is formatted into table string 820u as its first argument.
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                    string.Format(TableManager.GetString(820u), iNeedLevel.ToString()));
            }
            return SELECT_ZONE_RESULT.RESULT_FAIL_UNREACH_LEVEL;
        }

        string preSubZoneName = string.Empty;
        if (!checkZonePreSubZone(zoneID, out preSubZoneName))
        {
            if (bShowMesg)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                    TableManager.GetString(821u));
            }
            return SELECT_ZONE_RESULT.RESULT_FAIL_PRE_ZONE_NOT_PASS;
        }

        return SELECT_ZONE_RESULT.RESULT_OK;
    }
    /// <summary>
    /// start to enter subZone(not dungeon)
    /// </summary>
    /// <param name="subZoneID"></param>
    /// <param name="bShowMesg"></param>
    public SELECT_ZONE_RESULT onSelectSubZone(uint subZoneID, bool bShowMesg = false)
    {
        string preSubZoneName = string.Empty;
        if (!checkSubZonePreSubZone(subZoneID, out preSubZoneName))
        {
            if (bShowMesg)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                    TableManager.GetString(821u));
            }
            return SELECT_ZONE_RESULT.RESULT_FAIL_PRE_ZONE_NOT_PASS;
        }
        int iNeedLevel = 0;
        if (!checkSubZoneLevel(subZoneID, out iNeedLevel))
        {
            if (bShowMesg)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                    string.Format(TableManager.GetString(820u), iNeedLevel.ToString()));
            }
            return SELECT_ZONE_RESULT.RESULT_FAIL_UNREACH_LEVEL;
        }
        if (!checkSubZoneTime(subZoneID))
        {
            return SELECT_ZONE_RESULT.RESULT_FAIL_ERROR_TIME;
        }

        return SELECT_ZONE_RESULT.RESULT_OK;
    }
    /// <summary>
    /// check zone: condition prezone is pass
    /// </summary>
    public bool checkZonePreSubZone(uint zoneID, out string preSubZoneName)
    {
        preSubZoneName = string.Empty;
        ZoneRow tbZone = TableManager.GetItem<ZoneTable, ZoneRow>(zoneID);
        if (tbZone == null)
            return false;
        // zone_limit holds the id of a sub zone that must have been passed before this zone; 0
        // means there is no requirement.
        int iSubZoneID = tbZone.zone_limit;
        if (iSubZoneID == 0)//pre sub zone id is 0
        {
            return true;
        }

        // The prerequisite's name is filled in before the pass check, prefixed with a newline, so
        // callers receive it when the check fails.
        preSubZoneName = string.Format("\n{0}", TableManager.getSubZoneName((uint)iSubZoneID));
        SubZone subZone= _subZoneMgr.GetSubZone(iSubZoneID);
        // A prerequisite with no record in the sub zone manager counts as not passed.
        if (subZone == null)
            return false;
        if (subZone.passCount >= 1)
            return true;
        else
            return false;
    }
    /// <summary>
    /// check zone: level is ok ?
    /// </summary>
    /// <param name="zoneID"></param>
    /// <param name="iNeedLevel"></param>
    public bool checkZoneLevel(uint zoneID ,out int iNeedLevel)
    {
        iNeedLevel = 0;
        ZoneRow tbZone = TableManager.GetItem<ZoneTable, ZoneRow>(zoneID);
        // Unlike the prerequisite check, a missing zone row or a missing sub zone row passes this
        // check, with iNeedLevel left at 0.
        if (tbZone == null)
            return true;

        int iSubZoneID = tbZone.zone_limit;
        if (iSubZoneID == 0)//pre sub zone id is 0
        {
            return true;
        }

        // The required level is read from the prerequisite sub zone's row, not from the zone row.
        SubZoneRow tbSubZone = TableManager.GetItem<SubZoneTable,SubZoneRow>((uint)iSubZoneID);
        if (tbSubZone == null)
            return true;
        if (PlayerData.instance.level < tbSubZone.level)
        {
            iNeedLevel = tbSubZone.level;
            return false;
        }

        return true;
        
    }
    /// <summary>
    /// check sub zone: condition prezone is pass
    /// </summary>
    /// <param name="subZoneID"></param>
    public bool checkSubZonePreSubZone(uint subZoneID, out string preSubZoneName)
    {
        preSubZoneName = string.Empty;
        SubZoneRow tbSubZone = TableManager.GetItem<SubZoneTable,SubZoneRow>(subZoneID);
        if (tbSubZone == null)
        {
            return false;
        }

        // preSubZoneID is a comma-separated list of ids; null or empty means there are no
        // prerequisites.
        if (tbSubZone.preSubZoneID == null || tbSubZone.preSubZoneID == string.Empty)
        {
            return true;
        }

        string[] preSubZones = ToolsHelp.StringToStrArry(tbSubZone.preSubZoneID, ',');
        bool bRet = true;
        // Every listed id is visited even after a failure, so preSubZoneName gathers the names of
        // all nonzero prerequisites; e.g. "3,0,7" checks 3 and 7 and returns false if either one
        // is unpassed.
        foreach (string preSubZone in preSubZones)
        {
            int preSubZoneID = Convert.ToInt32(preSubZone);
            if (preSubZoneID != 0)
            {
                preSubZoneName +=  string.Format("\n{0}", TableManager.getSubZoneName((uint)preSubZoneID));
                SubZoneRow tbPreSubZone = TableManager.GetItem<SubZoneTable,SubZoneRow>((uint)preSubZoneID);
                // Rows of type 5 are looked up in the dungeon manager and all others in the sub
                // zone manager; either way, a missing record or a passCount of 0 fails.
                if (tbPreSubZone.type == 5)
                {
                    SubZone preSubZoneData = _dungeonMgr.GetSubZone(preSubZoneID);
                    {
                        if (preSubZoneData == null)
                            bRet = false;
                        else if (preSubZoneData.passCount == 0)
                            bRet = false;
                    }
                }
                else
                {
                    SubZone preSubZoneData = _subZoneMgr.GetSubZone(preSubZoneID);
                    {
                        if (preSubZoneData == null)
                            bRet = false;
                        else if (preSubZoneData.passCount == 0)
                            bRet = false;
                    }

                }

            }

        }

        return bRet;
    }
    /// <summary>
    /// check sub zone: level is ok ?
    /// </summary>
    /// <param name="subZoneID"></param>
    /// <param name="iNeedLevel"></param>
    public bool checkSubZoneLevel(uint subZoneID, out int iNeedLevel)
    {
        iNeedLevel = 0;
        SubZoneRow tbSubZone = TableManager.GetItem<SubZoneTable,SubZoneRow>(subZoneID);
        if (tbSubZone == null)
            return false;
        // A level of 0 or below means there is no level requirement.
        if (tbSubZone.level <= 0)
            return true;

        if (PlayerData.instance.level < tbSubZone.level)
        {
            iNeedLevel = tbSubZone.level;
            return false;
        }

        return true;
    }
    /// <summary>
    /// check selectable time of sub zone
    /// </summary>
    /// <param name="subZoneID"></param>
    public bool checkSubZoneTime(uint subZoneID)
    {
        return true;
    }

    /// <summary>
    /// start explore.
    /// </summary>
    /// <param name="subZoneID"></param>
    public void enterSubZone(int subZoneID)
    {
        // Shows the waiting indicator; nothing in this method hides it again.
        MainBaseBehaviour.procMgr.showWaiting(true);

        // Outside client testing, the row's type picks a dungeon or a sub zone enter request; in
        // client testing, exploration starts locally with 0 and the row.
        if (false == Main.Instance.IsClientTesting)
        {
            var subZoneData=TableManager.GetItem<SubZoneTable,SubZoneRow>((uint)subZoneID);
            if (subZoneData.type == 5)
            {

                NetRequest.instance.requestEnterDungeon(subZoneID);
            }
            else
                NetRequest.instance.requestEnterSubZone(subZoneID);
        }
        else
        {
            var subZoneData=TableManager.GetItem<SubZoneTable,SubZoneRow>((uint)subZoneID);
            if (subZoneData != null)
            {
                
                MainBaseBehaviour.procMgr.startExplore(0, subZoneData);
            }
            else
            {
                Debug.LogError("subZoneData = null " + subZoneID);
            }
        }

        
    }
    /// <summary>
    /// set function: set book sub zone of selected zone.
    /// </summary>
    /// <param name="ID"></param>
    public void saveSelectSubZone(int ID)
    {
        _selectSubZone = ID;
        PlayerPrefs.SetString("SelectSubZone", string.Format("{0}_{1}", LoginManager.GetPlayerId(), _selectSubZone));
        // Writes both the field and the manager's bookSubZone, so getSelectSubZone returns the
        // saved id from then on while that id is nonzero.
        _subZoneMgr.bookSubZone = ID;
    }
    int getSelectSubZone()
    {
        // A saved selection of 0 falls back to the manager's bookSubZone, which
        // CheckSubZoneProgress may change.
        return _selectSubZone == 0 ? _subZoneMgr.bookSubZone : _selectSubZone;
    }

    public void saveSelectDungeon(int ID)
    {
        _selectDungeon = ID;
        PlayerPrefs.SetString("SelectDungeon", string.Format("{0}_{1}", LoginManager.GetPlayerId(), _selectDungeon));
        _dungeonMgr.currDungeon = ID;
    }


    /// <summary>
    /// check sub zone hide prerequisite: to write out all hide sub zone, one by one.
    /// </summary>
    /// <param name="subzoneID"></param>
    public void CheckSubZoneProgress(uint subzoneID, bool bfx = true)
    {
        SubZoneRow tbBook = TableManager.GetItem<SubZoneTable,SubZoneRow>(subzoneID);
        if (tbBook == null)
            return;
	    SubZone subZone;
	    // With bfx set, the method decides whether this completion counts as new; a passCount
	    // above 1, or failing to reach the selected sub zone, clears bfx, which also turns off the
	    // unlock step below.
	    if (bfx) 
        {
            subZone = _subZoneMgr.GetSubZone((int)subzoneID);
            if ((int)subzoneID != getSelectSubZone()) 
            {
                uint orderSubzoneID = subzoneID;
                var loopSubZoneRow = tbBook;
                // Walks ids downward from subzoneID while they are not below the selected id and
                // stops at the first type 1 row that has a record; e.g. finishing 14 with 12
                // selected checks 14, 13 and 12 in turn.
                while (loopSubZoneRow != null && loopSubZoneRow.id >= getSelectSubZone())
                {
                    if (loopSubZoneRow.type == 1 && subZone != null) 
                    {
                        orderSubzoneID = (uint)loopSubZoneRow.id;
                        break;
                    }
                    int loopID = loopSubZoneRow.id - 1;
                    loopSubZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)loopID);
                    if (loopSubZoneRow != null)
                    {
                        subZone = _subZoneMgr.GetSubZone(loopSubZoneRow.id);
                    }
                }
                // The completion is kept only if the walk stopped on the selected id and that sub
                // zone has been passed at most once; subzoneID is then replaced by the selected
                // id.
                if ((int)orderSubzoneID != getSelectSubZone() || subZone.passCount > 1)
                    bfx = false;
                else
                {
                    subzoneID = orderSubzoneID;
                }
            } 
            else 
            {
                if (subZone != null && subZone.passCount > 1)
                    bfx = false;
            }
            // Duplicates are skipped, so each id appears in newcompleteSubZones at most once.
            if (bfx && !_subZoneMgr.newcompleteSubZones.Contains((int)subzoneID)) 
                _subZoneMgr.newcompleteSubZones.Add((int)subzoneID);
        }
		
	    // unlockSubZoneID is a comma-separated id list. For each unlocked row that passes
	    // External.CheckZoneTable on its zoneID minus one, the booked id becomes the larger of
	    // this row's id and that row's id, and the last passing entry wins.
	    var hideRow = ToolsHelp.StringToStrArry(tbBook.unlockSubZoneID, ',');
        if (hideRow == null)
            return;

        SubZoneRow tbHideSubZone = null;
	    int selectSubZoneID = getSelectSubZone();
		
	    foreach (string hideStr in hideRow) 
        {
            tbHideSubZone = TableManager.GetItem<SubZoneTable,SubZoneRow>(Convert.ToUInt32(hideStr));
            if (bfx && tbBook.type == 1 && tbHideSubZone != null && External.CheckZoneTable(tbHideSubZone.zoneID - 1)) 
            {
                selectSubZoneID = Mathf.Max(tbBook.id, tbHideSubZone == null ? tbBook.id : tbHideSubZone.id);
            }
	    }
        // bookSubZone is written even when no entry matched, which sets it to getSelectSubZone's
        // value and leaves it unchanged when no selection is saved.
        _subZoneMgr.bookSubZone = selectSubZoneID;

	}
    /// <summary>
    /// A sub zone with no record counts as new, as does one with passCount 0; CheckDungeonIsNew
    /// applies the same rule through the dungeon manager.
    /// </summary>
    public bool CheckSubZoneIsNew(uint subZoneID)
    {
        SubZone data = _subZoneMgr.GetSubZone((int)subZoneID);
        if (data == null)
            return true;
        return data.passCount == 0;
    }
    public bool CheckDungeonIsNew(uint subzoneID)
    {
        SubZone data = _dungeonMgr.GetSubZone((int)subzoneID);
        if (data == null)
            return true;
        return data.passCount == 0;
    }



}
