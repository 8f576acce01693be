/*
 * Refills the shared guild list from a guild-list reply, or signals a failed guild search. The
 * reply's "reply" field picks the case, and the old list is cleared first in either case. A list
 * reply builds one Guild per entry, adds each to the guild manager, sorts once at the end and
 * notifies with true. A search failure adds nothing and notifies with false.
 */
using System;
using LitJson;
using UnityEngine;
using SN;
using System.Collections;
using Mars;

public class UpdateGuildListReply : NetReplyBase
{
    public UpdateGuildListReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateGuildListReply ::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateGuildListReply ::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                Debug.LogWarning("UpdateGuildListReply ::OnNetReply Exception:" + ex);
            }
        }


        // 清以前的公會陣列, 可能會回傳空陣列但這一頁不能秀以前的陣列
        PlayerData.instance.guildMgr.clearAllGuilds();

        // Any other reply ID leaves the list cleared and sends no notice.
        eNetCmd replyID = (eNetCmd)(int)obj["reply"];
        switch (replyID)
        {
            case eNetCmd.NC_UPDATE_GUILD_LIST_REPLY:
                {
                    var _guildDataJsonData = obj["0"];
                    // A missing "0" returns after the clear, so the list stays empty and no notice
                    // is sent.
                    if (_guildDataJsonData == null) return;

                    JsonData _guildJsonData = null;
                    Guild _updateGuild = null;

                    // Each key is a guild ID, and its value is an array read at positions 1 to 6;
                    // position 0 is not read. Null entries are skipped without stopping the loop.
                    foreach (string key in _guildDataJsonData.Keys)
                    {
                        _guildJsonData = _guildDataJsonData[key];       //-- 取得鍵值內陣列

                        if (_guildJsonData == null)
                            continue;

                        _updateGuild = new Guild();                     //-- 建立Data物件

                        //-- 公會ID
                        _updateGuild.ID = key;
                        //公會名稱
                        _updateGuild.strName = NetDataFunc.getString(_guildJsonData, 1);
                        //會員人數
                        _updateGuild.iMemCount = NetDataFunc.getInt(_guildJsonData, 2);
                        //最高人數                        
                        _updateGuild.iMaxMem = NetDataFunc.getInt(_guildJsonData, 3);
                        //最低加入等級
                        _updateGuild.iMinLevel = NetDataFunc.getInt(_guildJsonData, 4);
                        //公會圖示
                        _updateGuild.iPicIndex = NetDataFunc.getInt(_guildJsonData, 5);
                        //是否追加申請
                        _updateGuild.bIsApplying = NetDataFunc.getBoolean(_guildJsonData, 6);

                        //-- 增加Data物件到公會Manager
                        PlayerData.instance.guildMgr.addGuild(_updateGuild);
                    }
                    //-- 清單完成後再進行排序
                    PlayerData.instance.guildMgr.Sort();


                    //-- 強制Send公會列表更新
                    int kind = (int)eSubjectKind.ON_UPDATE_GUILD_LIST_REPLY;
                    ArrayList info = new ArrayList();
                    // True tells listeners the list was rebuilt; the failure case below sends
                    // false under the same subject.
                    info.Add( true );

                    SubjectNotify( (eSubjectKind)kind, info );

                }
                break;

            case eNetCmd.NC_SEARCH_GUILD_FAIL_REPLY:

                //-- 強制Send公會列表更新 - 查詢失敗
                {
                    int kind = (int)eSubjectKind.ON_UPDATE_GUILD_LIST_REPLY;
                    ArrayList info = new ArrayList();
                    info.Add( false );

                    SubjectNotify( (eSubjectKind)kind, info );                
                }
                break;
        }
    }
}
