/*
 * Keeps server-controlled switches for UI features in static fields, most of them defaulting to
 * on, and lets the server update them by name. setPropertybyName compares the name against each
 * known switch, ignores unknown names, and casts the JSON value to bool. Other code reads the
 * switches, as gDefines.EnableSpeedUp does with useSpeedUp.
 */
using UnityEngine;
using EldaTor;

public static class guiControlbyServer
{

	static bool _showDungeonBtn = true;
    public static bool showDungeonBtn
    {get{return _showDungeonBtn;} set {_showDungeonBtn=value;}}

    /// <summary>
    /// An auto-property, so it is false until the server sends useReconnect.
    /// </summary>
    public static bool useReconnect
    {get;set;}

	static bool _lvUpGiftBtn = true;
    public static bool lvUpGiftBtn
	{get{return _lvUpGiftBtn;} set {_lvUpGiftBtn=value;}}

	static bool _revolutionBtn = true;
    public static bool revolutionBtn
	{get{return _revolutionBtn;} set {_revolutionBtn=value;}}

    static bool _guildBtn = true;
    public static bool guildBtn
    {get { return _guildBtn; } set { _guildBtn = value; } }

	static bool _equipBtn = true;
    public static bool equipBtn
    {get { return _equipBtn; } set { _equipBtn = value; }}
	
	static bool _rouletteBtn = true;
	public static bool rouletteBtn
	{get{return _rouletteBtn;}set{_rouletteBtn=value;}}
	
	static bool _useSpeedUp = true;
	public static bool useSpeedUp
	{get{ return _useSpeedUp; } set{ _useSpeedUp = value; }}
	
	static bool _rewardVideoBtn = false;
	public static bool rewardVideoBtn
	{get{ return _rewardVideoBtn; } }

	static bool _legendCardCombine = true;
	public static bool legendCardCombine
	{get{ return _legendCardCombine; } set{ _legendCardCombine = value; }}

    static bool _war = false;
    public static bool war
    {
        get { return _war; }
        set { _war = value; }
    }

	static bool _iosGoldBtn = false;
	public static bool iosGoldBtn
	{get{ return _iosGoldBtn; } }

	/// <summary>
	/// Each match reads obj as a JSON boolean. rewardVideoBtn and iosGoldBtn can change only here,
	/// since their properties have no setter.
	/// </summary>
	public static void setPropertybyName(string name, LitJson.JsonData obj)
	{
		if(name == "showDungeonBtn")
		{
			showDungeonBtn = (bool)obj; 
		}
		if(name == "useReconnect")
		{
			// bChanged is true only when reconnect was off and the new value is on. For example,
			// false then true calls NetResend.instance.init(), while true then false does not.
			bool bChanged = !useReconnect && !(useReconnect == (bool)obj);
			useReconnect = (bool)obj;
			if(bChanged)
				NetResend.instance.init();
		}
		if(name == "lvUpGiftBtn")
		{
			lvUpGiftBtn = (bool)obj; 
		}
		if(name == "revolutionBtn")
		{
            revolutionBtn = (bool)obj; 
		}	
 		if(name == "guildBtn")
		{
            guildBtn = (bool)obj; 
		}
 		if(name == "equipBtn")
		{
            equipBtn = (bool)obj; 
		}
		if(name == "useSpeedUp")
		{
			_useSpeedUp = (bool)obj;
		}
		if(name == "rouletteBtn")
		{
			_rouletteBtn = (bool)obj; 
		}
		if(name == "rewardVideoBtn")
		{
			_rewardVideoBtn = (bool)obj; 
		}
		if(name == "legendCardCombine")
		{
			_legendCardCombine = (bool)obj; 
		}
		if(name == "war")
		{
			_war = (bool)obj; 
		}
		if(name == "iosGoldBtn")
		{
			_iosGoldBtn = (bool)obj; 
		}
    }
}
