/*
 * Keeps an in-memory list of PC objects identified by UID, and supports adding or replacing,
 * lookup, removal, counting, and building filtered and sorted views. AddPC removes any entry with
 * the same UID before appending, so a UID added only through AddPC appears at most once.
 * getListByOrder works on a copy of the list. It applies the job, star, property, lock and
 * revolution filters in turn, sorts by the chosen key with descending tie-breaks, and for the ADV
 * order types moves the main hero and deck members to the front. The CardTable is fetched when the
 * collection is constructed and is used only by the HP sort.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//角色資料剛隻類別...用來管理角色oㄉ列表之類的資訊
public class PCCollection
{
    /// <summary>
    /// Backing store in insertion order. A PC that is re-added through AddPC ends up last, so
    /// GetPCByIndex positions shift after replacements and removals.
    /// </summary>
    private List<PC> _PCList = new List<PC>();

    /// <summary>
    /// This field initializer runs once per PCCollection instance, at construction, so the table is
    /// taken from TableManager at that moment rather than at sort time.
    /// </summary>
    CardTable cardTable = TableManager.GetTable<CardTable>();

    //角色資料管理
    public PCCollection()
    {
    }

    //加入角色
    public void AddPC(PC pc)
    {
        // A null PC is ignored silently, so the list never gets a null from this method.
        if (pc == null) return;

        //已經有這隻角色了...那就把他給刪掉...重新加進來...就不會有存穩組的問題...
        PC tempPC = GetPC(pc.UID);
        // Replacement is remove-then-append, not in-place. The new object takes the place of the
        // old one for that UID but moves to the end of the list.
        if (tempPC != null)
        {
            // RemovePC deletes only the first entry with this UID. This single call is enough
            // because AddPC never lets a second copy in.
            RemovePC(pc.UID);
        }

        // Appending here is what keeps index order equal to the order of the most recent add for
        // each UID.
        _PCList.Add(pc);
    }
    //取得角色
    public PC GetPC(uint UID)
    {
        // This is a linear scan, O(n) per lookup. The first entry with a matching UID wins and
        // null slots are skipped.
        for (int i = 0; i < _PCList.Count; i++)
        {
            if (_PCList[i] == null) continue;
            if (_PCList[i].UID == UID) return _PCList[i];
        }

        return null;
    }
    public PC GetPCByIndex(int index){
        // Only the upper bound is checked. An index at or past Count returns null, while a
        // negative index reaches the List indexer, which throws ArgumentOutOfRangeException.
        if (index >= _PCList.Count) return null;
        return _PCList[index];
    }
    //移除角色
    public void RemovePC(uint UID)
    {
        PC pc = null;
        // j caches the starting Count. It is never used after RemoveAt because the loop breaks
        // right away, so the shrinking list does not matter.
        for (int i = 0, j = _PCList.Count; i < j; i++)
        {
            pc = _PCList[i];
            if (pc == null) continue;
            if (pc.UID == UID)
            {
                // At most one entry is removed. A UID that is not present leaves the list
                // unchanged.
                _PCList.RemoveAt(i);
                break;
            }
        }
    }
    //清除所有角色
    public void ClearAllPC()
    {
        // Only the references are dropped. Lists already returned by getListByOrder are separate
        // copies and keep their contents.
        _PCList.Clear();
    }
    //取得角色數量
    public int GetPCCount(int iID = 0)
    {
        int outValue = 0;
        // An iID of 0 means the total count. Any other value counts entries whose ID equals it.
        // For IDs [5, 5, 7], GetPCCount() gives 3, GetPCCount(5) gives 2 and GetPCCount(9) gives
        // 0.
        if(iID == 0)
            outValue = _PCList.Count;
        else
        {
            foreach(PC p in _PCList)
            {
                // Unlike GetPC, this loop does not skip null entries.
                if (p.ID == iID)
                    outValue++;
            }
        }
        return outValue;
    }

    //取得排序過後的角色列表
    public List<PC> getListByOrder(PCManager.ListOrderType eOrderType,
                                   uint mainHeroUID = 0,
                                   PCManager.JobSiftType eJobSift = PCManager.JobSiftType.JOB_SIFT_NONE,
                                   PCManager.StarSiftType eStarSift = PCManager.StarSiftType.STAR_SIFT_NONE,
                                   PCManager.PropertySiftType ePropSift = PCManager.PropertySiftType.PROP_SIFT_NONE,
                                   PCManager.LockSiftType eLockSift = PCManager.LockSiftType.LOCK_SIFT_DISABLE,
                                   PCManager.RevolutionSiftType eRevSift = PCManager.RevolutionSiftType.REV_SIFT_DISABLE)
    {
        //拷貝整個角色List
        List<PC> pcList = new List<PC>(_PCList);

        /**
         * 過濾職業
         */
        switch (eJobSift)
        {
            // The filters operate on the copy made above, which holds the same PC references, so
            // _PCList itself is never reordered or shrunk. Each RemoveAll keeps only the matching
            // PCs. The five filter switches run one after another, so their conditions combine:
            // JOB_SIFT_MEELEE together with STAR_SIFT_3 leaves only PCs with classID 1 and
            // starNumber 3.
            case PCManager.JobSiftType.JOB_SIFT_TANK:
                pcList.RemoveAll(pc => (pc.chaData.classID != 0));
                break;

            case PCManager.JobSiftType.JOB_SIFT_MEELEE:
                pcList.RemoveAll(pc => (pc.chaData.classID != 1));
                break;

            case PCManager.JobSiftType.JOB_SIFT_RANGE:
                pcList.RemoveAll(pc => (pc.chaData.classID != 2));
                break;

            case PCManager.JobSiftType.JOB_SIFT_PRIEST:
                pcList.RemoveAll(pc => (pc.chaData.classID != 3));
                break;

            case PCManager.JobSiftType.JOB_SIFT_OBLATION:
                pcList.RemoveAll(pc => (pc.chaData.classID != 4));
                break;

            // JOB_SIFT_NONE, and any value not listed above, leaves the list unfiltered by class.
            default:
                break;
        }

        /**
         * 過濾星等
         */
        switch (eStarSift)
        {
            case PCManager.StarSiftType.STAR_SIFT_1:
                pcList.RemoveAll(pc => (pc.chaData.starNumber != 1));
                break;

            case PCManager.StarSiftType.STAR_SIFT_2:
                pcList.RemoveAll(pc => (pc.chaData.starNumber != 2));
                break;

            case PCManager.StarSiftType.STAR_SIFT_3:
                pcList.RemoveAll(pc => (pc.chaData.starNumber != 3));
                break;

            case PCManager.StarSiftType.STAR_SIFT_4:
                pcList.RemoveAll(pc => (pc.chaData.starNumber != 4));
                break;

            case PCManager.StarSiftType.STAR_SIFT_5:
                pcList.RemoveAll(pc => (pc.chaData.starNumber != 5));
                break;

            default:
                break;
        }

        /**
         * 過濾屬性
         */
        switch (ePropSift)
        {
            // BLANK is the case that keeps PCs whose force is Force.NONE. Each other case keeps a
            // single force.
            case PCManager.PropertySiftType.PROP_SIFT_BLANK:
                pcList.RemoveAll(pc => (pc.force != CharacterEnum.Force.NONE));
                break;

            case PCManager.PropertySiftType.PROP_SIFT_SUN:
                pcList.RemoveAll(pc => (pc.force != CharacterEnum.Force.SUN));
                break;

            case PCManager.PropertySiftType.PROP_SIFT_STAR:
                pcList.RemoveAll(pc => (pc.force != CharacterEnum.Force.STAR));
                break;

            case PCManager.PropertySiftType.PROP_SIFT_MOON:
                pcList.RemoveAll(pc => (pc.force != CharacterEnum.Force.MOON));
                break;

            default:
                break;
        }

        /**
         * 是否過濾鎖定
         */
        switch (eLockSift)
        {
            // When enabled, only locked PCs remain. LOCK_SIFT_DISABLE and any other value keep
            // locked and unlocked PCs alike.
            case PCManager.LockSiftType.LOCK_SIFT_ENABLE:				
                pcList.RemoveAll(pc => (pc.isLocked == false));
                break;

            default:
                break;
        }

        /**
         * 是否過濾覺醒
         */
        switch (eRevSift)
        {
            case PCManager.RevolutionSiftType.REV_SIFT_ENABLE:
                {
                    // This table is looked up on every call that enables this filter, unlike the
                    // CardTable, which is held in a field.
                    RevolutionTable revTable = TableManager.GetTable<RevolutionTable>();
                    // The ID is divided by 100 with integer division before the lookup, so ID
                    // 12345 is checked as 123. PCs whose result is not an id in the table are
                    // dropped.
                    pcList.RemoveAll(pc => (revTable.IsExistId((uint)(pc.ID / 100)) == false));
                }
                break;

            default:
                break;
        }

        /**
         * 排序
         */
        switch (eOrderType)
        {
            // The plain and ADV order types share the same comparator. ADV only adds the
            // front-moving step at the end. Every comparator here negates CompareTo, so larger
            // values come first.
            case PCManager.ListOrderType.LIST_ORDER_TYPE_RARE:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_RARE_ADV:	//稀有度 > 等級
                pcList.Sort((x, y) => 
                {
                    // For the rarity order, the keys are chaData.id descending, then starNumber
                    // descending, then level descending. For example, ids 3 and 3 with stars 4 and
                    // 5 put the 5-star first.
                    if (x.chaData.id == y.chaData.id)	//種類相同
                    {
                        if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                        {
                            // The equality check gives the same 0 that CompareTo would return.
                            // Fully tied PCs have no UID tie-break, and List.Sort is not stable,
                            // so their relative order can change between calls.
                            return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                        }
                        else	//星等不同
                        {
                            int starNumber = x.chaData.starNumber;
                            return (-starNumber.CompareTo(y.chaData.starNumber));
                        }
                    }
                    else	//種類不同
                    {
                        return (-x.chaData.id.CompareTo(y.chaData.id));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL_ADV:	//等級 > 稀有度
                pcList.Sort((x, y) => 
                {
                    // The level order sorts by level first, then chaData.id, then starNumber, all
                    // descending. PCs with the same level, id and star compare as equal.
                    if (x.level == y.level)	//等級相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (0);
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//等級不同
                    {
                        return (-x.level.CompareTo(y.level));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV:	//星等 > 等級
                pcList.Sort((x, y) => 
                {
                    // The star order sorts by starNumber first, then chaData.id, then level, all
                    // descending.
                    if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                        }
                        else	//種類不同
                        {
                            int id = x.chaData.id;
                            return (-id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//星等不同
                    {
                        return (-x.chaData.starNumber.CompareTo(y.chaData.starNumber));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_HP:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_HP_ADV:	//HP > 等級
                pcList.Sort((x, y) => 
                {
                    // Both card rows are fetched for every comparison, so the table is queried O(n
                    // log n) times per sort rather than once per PC.
                    CardRow card_x = cardTable.GetItem((uint)x.ID);
                    CardRow card_y = cardTable.GetItem((uint)y.ID);
                    // Effective HP is realHp + hpUp × level + modHp, truncated to int. For
                    // example, realHp 100, hpUp 5, level 10 and modHp 20 give 170.
                    int x_HP = (int)(x.realHp + card_x.hpUp * x.level + x.modHp);
                    int y_HP = (int)(y.realHp + card_y.hpUp * y.level + y.modHp);

                    if (x_HP == y_HP)	//HP相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//HP不同
                    {
                        // Higher HP comes first. Equal HP falls back to id, then star, then level,
                        // all descending.
                        return (-x_HP.CompareTo(y_HP));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK_ADV:	//ATK > 等級
                pcList.Sort((x, y) => 
                {
                    // The cast truncates any fraction, so attacks of 99.9 and 99.2 compare as
                    // equal and drop to the id/star/level tie-breaks.
                    int x_ATK = (int)(x.realAtk);
                    int y_ATK = (int)(y.realAtk);
                    if (x_ATK == y_ATK)	//ATK相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//ATK不同
                    {
                        return (-x_ATK.CompareTo(y_ATK));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF_ADV:	//DEF > 等級
                pcList.Sort((x, y) => 
                {
                    // DEF follows the same pattern as ATK: truncate to int, sort descending, then
                    // break ties by id, star and level.
                    int x_DEF = (int)(x.realDef);
                    int y_DEF = (int)(y.realDef);
                    if (x_DEF == y_DEF)	//DEF相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//DEF不同
                    {
                        return (-x_DEF.CompareTo(y_DEF));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_REG:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_REG_ADV:	//REG > 等級
                pcList.Sort((x, y) => 
                {
                    // Recovery is truncated to int and sorted the same way as ATK and DEF.
                    int x_REG = (int)(x.realRecover);
                    int y_REG = (int)(y.realRecover);
                    if (x_REG == y_REG)	//REG相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//REG不同
                    {
                        return (-x_REG.CompareTo(y_REG));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT_ADV:	//CRIT > 等級
                pcList.Sort((x, y) => 
                {
                    // Unlike ATK, DEF and recovery, this key is compared as a float without
                    // truncation, so only exactly equal values reach the tie-breaks.
                    float x_CRIT = (float)(x.realComboDmg);
                    float y_CRIT = (float)(y.realComboDmg);
                    if (x_CRIT == y_CRIT)	//CRIT相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            if (x.chaData.starNumber == y.chaData.starNumber)	//星等相同
                            {
                                return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                            }
                            else	//星等不同
                            {
                                int starNumber = x.chaData.starNumber;
                                return (-starNumber.CompareTo(y.chaData.starNumber));
                            }
                        }
                        else	//種類不同
                        {
                            return (-x.chaData.id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//CRIT不同
                    {
                        return (-x_CRIT.CompareTo(y_CRIT));
                    }
                });
                break;

            case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV:	//升級 > 稀有度
                pcList.Sort((x, y) => 
                {
                    // The upgrade order sorts by upgradeCount, then chaData.id, then level, all
                    // descending. Star number is not part of this comparator.
                    if (x.chaData.upgradeCount == y.chaData.upgradeCount)	//升級相同
                    {
                        if (x.chaData.id == y.chaData.id)	//種類相同
                        {
                            return (x.level == y.level) ? (0) : (-x.level.CompareTo(y.level));
                        }
                        else	//種類不同
                        {
                            int id = x.chaData.id;
                            return (-id.CompareTo(y.chaData.id));
                        }
                    }
                    else	//升級不同
                    {
                        return (-x.chaData.upgradeCount.CompareTo(y.chaData.upgradeCount));
                    }
                });
                break;

            default:
				// This is the only ascending order, by UID. It is used for any order type not
				// matched above.
				pcList.Sort((x, y) => {
					return x.UID.CompareTo(y.UID);
				} );
                break;
        }

        /**
         * 特殊排序
         */
        switch (eOrderType)
        {
            // The ADV variants keep the sort above but pull the main hero and deck members to the
            // top.
            case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_RARE_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_HP_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_REG_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT_ADV:
            case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV:
                //搜集需要排在最前面的角色
                List<PC> frontList = new List<PC>();
                // The scan follows the already sorted list. The main hero is inserted at index 0
                // of frontList, and deck members are appended in their sorted order. Because of
                // the else-if, a main hero who is also in the deck is collected only once. Trace:
                // frontList [H, D1, D2] is reversed to [D2, D1, H]. Each entry is then removed and
                // reinserted at index 0, which yields [H, D1, D2, …rest]. The rest keep their
                // sorted order.
                for (int i = 0; i < pcList.Count; i++)
                {
                    // A mainHeroUID of 0, the default, matches only a PC whose UID is 0.
                    if (pcList[i].UID == mainHeroUID)	//主角
                    {
                        frontList.Insert(0, pcList[i]);
                    }
                    else if (PlayerData.instance.deckMgr.CheckInDeck((int)pcList[i].UID))	//編成隊伍
                    {
                        // CheckInDeck receives the UID cast to int, so deck membership is decided
                        // by UID, not by card ID.
                        frontList.Add(pcList[i]);
                    }
                }

                //將搜集到的角色順序逆轉
                frontList.Reverse();

                //開始搬移角色到最前面
                for (int i = 0; i < frontList.Count; i++)
                {
                    //先將角色自清單中移除
                    pcList.Remove(frontList[i]);

                    //再加進清單的最前面
                    pcList.Insert(0, frontList[i]);
                }

                //清除frontList
                frontList.Clear();
                // frontList is a local list, and clearing it does not affect pcList, which already
                // holds the moved references.
                break;

            default:
                break;
        }

        // The returned List is a new object that callers may reorder or trim without touching the
        // collection. The PC objects inside it are the same ones stored in _PCList.
        return (pcList);
    }
}
