/*
 * Keeps the player's saved progress and settings in memory and mirrors every change into
 * PlayerPrefs. Awake loads each single-value field from PlayerPrefs with a default. Each property
 * setter updates the field and writes the same key at once, so reads never touch storage. Per-item
 * values such as crowns, top scores, stage data, skins and missions live in dictionaries filled
 * lazily: the first Get for a key reads PlayerPrefs with default 0 and caches it, and each Set
 * updates cache and storage together. Properties read before Awake has run return 0 or null
 * instead of saved values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayerData : MonoBehaviour {

	int m_Energy;

	int m_Diamond;

	int m_Resurrection;

	/// <summary>
	/// Held as a string; its default in Awake is a count of whole seconds, not a formatted date.
	/// </summary>
	string m_ReplyEnergyTime;

	string m_FinalLogTime;

	/// <summary>
	/// Cache for crown values, with the "Crown" prefix already part of each key, so the same string
	/// serves as the PlayerPrefs key. The other dictionaries below follow this rule with their own
	/// prefixes.
	/// </summary>
	Dictionary<string,int> m_Crown = new Dictionary<string, int>();

	Dictionary<string,int> m_TopScore = new Dictionary<string, int>();

	string m_SelectedSkin;

	int m_Sound;

	int m_RemovePopAds;

	int m_LastMusicID;

	int m_NowBGColor;

	int m_PlayCount;

	int m_RewardAdsCount;

	int m_DayCount;

	int m_RewardCount4Day;

	int m_OpenGameCount;

	int m_BGM;

	string m_InstallTime;

	Dictionary<string,int> m_StageTopDiamond = new Dictionary<string, int>();

	Dictionary<string,int> m_StageUnlocked = new Dictionary<string, int>();

	Dictionary<string,int> m_StageProgress = new Dictionary<string, int>();

	string m_ExpirationTime4Heart;

	string m_ExpirationTime4Revive;

	string m_ExpirationTime4Ad;
	int m_PurchaseCount;
	Dictionary<string,int> m_Skin = new Dictionary<string, int>();

	Dictionary<string,int> m_MissionProssage = new Dictionary<string, int>();
	int m_PlayerReviveCount;

	int m_TopPlayBtn;
	int m_PushCount4Day;

	string m_PushTime;
	Dictionary<string,int> m_MissionGot = new Dictionary<string, int>();
	string m_PushFinishTime;
    string m_Language;

	// ctor
	public PlayerData(){}


	//==================================================
	public int Energy{
		get{
			return m_Energy;
		}
		// Pattern shared by every scalar setter: field first, then PlayerPrefs under a key equal
		// to the property name. There is no range check, so any value, negative included, is
		// stored as given.
		set{
			m_Energy = value;
			PlayerPrefs.SetInt("Energy",value);
		}
	}

	public int Diamond{
		get{
			return m_Diamond;
		}
		set{
			m_Diamond = value;
			PlayerPrefs.SetInt("Diamond",value);
		}
	}

	public int Resurrection{
		get{
			return m_Resurrection;
		}
		set{
			m_Resurrection = value;
			PlayerPrefs.SetInt("Resurrection",value);
		}
	}

	/// <summary>
	/// The prefix keeps families apart in the shared PlayerPrefs namespace: GetCrown("3") reads and
	/// caches "Crown3", while GetTopScore("3") uses "TopScore3". A null key gives just "Crown",
	/// since string concatenation treats null as empty.
	/// </summary>
	public int  GetCrown(string key){
		key = "Crown"+key;
		int ret;
		// Only the first call per key touches PlayerPrefs, and later calls return the cached
		// value. A value written to PlayerPrefs by other code after that is not seen here. A
		// missing key yields 0, and that 0 is cached too.
		if (!m_Crown.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_Crown.Add (key, ret);
		}
		return ret;
	}

	/// <summary>
	/// Either branch leaves the dictionary holding value, so the next GetCrown returns it without
	/// reading storage. PlayerPrefs is written on every call, even when the value is unchanged.
	/// </summary>
	public void SetCrown(string key,int value){
		key = "Crown"+key;
		int oldValue;
		if (!m_Crown.TryGetValue(key,out oldValue)){
			m_Crown.Add(key, value);
		}
		else{
			m_Crown[key] = value;
		}
		// Unity keeps PlayerPrefs writes in memory until PlayerPrefs.Save or a normal quit;
		// nothing in this class calls Save.
		PlayerPrefs.SetInt(key,value);
	}

	/// <summary>
	/// Same lazy read-and-cache pattern as GetCrown, under the "TopScore" prefix. No comparison is
	/// made, so SetTopScore overwrites even with a lower value.
	/// </summary>
	public int GetTopScore(string key){
		key = "TopScore"+key;
		int ret;
		if (!m_TopScore.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_TopScore.Add (key, ret);
		}
		return ret;
	}

	public void SetTopScore(string key,int value){
		key = "TopScore"+key;
		int oldValue;
		if (!m_TopScore.TryGetValue(key,out oldValue)){
			m_TopScore.Add(key, value);
		}
		else{
			m_TopScore[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	/// <summary>
	/// String properties like this one pass null or empty text straight to PlayerPrefs.SetString.
	/// </summary>
	public string ReplyEnergyTime{
		get{
			return m_ReplyEnergyTime;
		}
		set{
			m_ReplyEnergyTime = value;
			PlayerPrefs.SetString("ReplyEnergyTime",value);
		}
	}



	/// <summary>
	/// Same pattern as GetCrown under "StageTopDiamond". The stage getters and setters below differ
	/// only in prefix and dictionary.
	/// </summary>
	public int GetStageTopDiamond(string key){
		key = "StageTopDiamond"+key;
		int ret;
		if (!m_StageTopDiamond.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_StageTopDiamond.Add (key, ret);
		}
		return ret;
	}

	public void SetStageTopDiamond(string key,int value){
		key = "StageTopDiamond"+key;
		int oldValue;
		if (!m_StageTopDiamond.TryGetValue(key,out oldValue)){
			m_StageTopDiamond.Add(key, value);
		}
		else{
			m_StageTopDiamond[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	public int GetStageUnlocked(string key){
		key = "StageUnlocked"+key;
		int ret;
		if (!m_StageUnlocked.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_StageUnlocked.Add (key, ret);
		}
		return ret;
	}

	public void SetStageUnlocked(string key,int value){
		key = "StageUnlocked"+key;
		int oldValue;
		if (!m_StageUnlocked.TryGetValue(key,out oldValue)){
			m_StageUnlocked.Add(key, value);
		}
		else{
			m_StageUnlocked[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	public int GetStageProgress(string key){
		key = "StageProgress"+key;
		int ret;
		if (!m_StageProgress.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_StageProgress.Add (key, ret);
		}
		return ret;
	}

	public void SetStageProgress(string key,int value){
		key = "StageProgress"+key;
		int oldValue;
		if (!m_StageProgress.TryGetValue(key,out oldValue)){
			m_StageProgress.Add(key, value);
		}
		else{
			m_StageProgress[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	/// <summary>
	/// Per-skin integer under the "Skin" prefix, separate from the SelectedSkin string, which is
	/// stored under its own key.
	/// </summary>
	public int GetSkin(string key){
		key = "Skin"+key;
		int ret;
		if (!m_Skin.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_Skin.Add (key, ret);
		}
		return ret;
	}

	public void SetSkin(string key,int value){
		key = "Skin"+key;
		int oldValue;
		if (!m_Skin.TryGetValue(key,out oldValue)){
			m_Skin.Add(key, value);
		}
		else{
			m_Skin[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	/// <summary>
	/// Keyed under "MissionProssage" exactly as spelled. Changing the prefix would stop values
	/// already saved under it from being read.
	/// </summary>
	public int GetMissionProssage(string key){
		key = "MissionProssage"+key;
		int ret;
		if (!m_MissionProssage.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_MissionProssage.Add (key, ret);
		}
		return ret;
	}

	public void SetMissionProssage(string key,int value){
		key = "MissionProssage"+key;
		int oldValue;
		if (!m_MissionProssage.TryGetValue(key,out oldValue)){
			m_MissionProssage.Add(key, value);
		}
		else{
			m_MissionProssage[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	public string FinalLogTime{
		get{
			return m_FinalLogTime;
		}
		set{
			m_FinalLogTime = value;
			PlayerPrefs.SetString("FinalLogTime",value);
		}
	}

	/// <summary>
	/// Same pattern under "MissionGot", with its own dictionary.
	/// </summary>
	public int GetMissionGot(string key){
		key = "MissionGot"+key;
		int ret;
		if (!m_MissionGot.TryGetValue(key,out ret)){
			ret = PlayerPrefs.GetInt(key,0);
			m_MissionGot.Add (key, ret);
		}
		return ret;
	}

	public void SetMissionGot(string key,int value){
		key = "MissionGot"+key;
		int oldValue;
		if (!m_MissionGot.TryGetValue(key,out oldValue)){
			m_MissionGot.Add(key, value);
		}
		else{
			m_MissionGot[key] = value;
		}
		PlayerPrefs.SetInt(key,value);
	}

	public string SelectedSkin{
		get{
			return m_SelectedSkin;
		}
		set{
			m_SelectedSkin = value;
			PlayerPrefs.SetString("SelectedSkin",value);
		}
	}

	public int Sound{
		get{
			return m_Sound;
		}
		set{
			m_Sound = value;
			PlayerPrefs.SetInt("Sound",value);
		}
	}

	public int RemovePopAds{
		get{
			return m_RemovePopAds;
		}
		set{
			m_RemovePopAds = value;
			PlayerPrefs.SetInt("RemovePopAds",value);
		}
	}

	public int LastMusicID{
		get{
			return m_LastMusicID;
		}
		set{
			m_LastMusicID = value;
			PlayerPrefs.SetInt("LastMusicID",value);
		}
	}

	public int NowBGColor{
		get{
			return m_NowBGColor;
		}
		set{
			m_NowBGColor = value;
			PlayerPrefs.SetInt("NowBGColor",value);
		}
	}

	public int PlayCount{
		get{
			return m_PlayCount;
		}
		set{
			m_PlayCount = value;
			PlayerPrefs.SetInt("PlayCount",value);
		}
	}

	public int RewardAdsCount{
		get{
			return m_RewardAdsCount;
		}
		set{
			m_RewardAdsCount = value;
			PlayerPrefs.SetInt("RewardAdsCount",value);
		}
	}

	public int DayCount{
		get{
			return m_DayCount;
		}
		set{
			m_DayCount = value;
			PlayerPrefs.SetInt("DayCount",value);
		}
	}

	public int RewardCount4Day{
		get{
			return m_RewardCount4Day;
		}
		set{
			m_RewardCount4Day = value;
			PlayerPrefs.SetInt("RewardCount4Day",value);
		}
	}

	public int OpenGameCount{
		get{
			return m_OpenGameCount;
		}
		set{
			m_OpenGameCount = value;
			PlayerPrefs.SetInt("OpenGameCount",value);
		}
	}

	public int BGM{
		get{
			return m_BGM;
		}
		set{
			m_BGM = value;
			PlayerPrefs.SetInt("BGM",value);
		}
	}

	public string InstallTime{
		get{
			return m_InstallTime;
		}
		set{
			m_InstallTime = value;
			PlayerPrefs.SetString("InstallTime",value);
		}
	}

	public string ExpirationTime4Heart{
		get{
			return m_ExpirationTime4Heart;
		}
		set{
			m_ExpirationTime4Heart = value;
			PlayerPrefs.SetString("ExpirationTime4Heart",value);
		}
	}

	public string ExpirationTime4Revive{
		get{
			return m_ExpirationTime4Revive;
		}
		set{
			m_ExpirationTime4Revive = value;
			PlayerPrefs.SetString("ExpirationTime4Revive",value);
		}
	}

	public string ExpirationTime4Ad{
		get{
			return m_ExpirationTime4Ad;
		}
		set{
			m_ExpirationTime4Ad = value;
			PlayerPrefs.SetString("ExpirationTime4Ad",value);
		}
	}

	public int PurchaseCount{
		get{
			return m_PurchaseCount;
		}
		set{
			m_PurchaseCount = value;
			PlayerPrefs.SetInt("PurchaseCount",value);
		}
	}

	public int PlayerReviveCount{
		get{
			return m_PlayerReviveCount;
		}
		set{
			m_PlayerReviveCount = value;
			PlayerPrefs.SetInt("PlayerReviveCount",value);
		}
	}

	public int TopPlayBtn{
		get{
			return m_TopPlayBtn;
		}
		set{
			m_TopPlayBtn = value;
			PlayerPrefs.SetInt("TopPlayBtn",value);
		}
	}

	public int PushCount4Day{
		get{
			return m_PushCount4Day;
		}
		set{
			m_PushCount4Day = value;
			PlayerPrefs.SetInt("PushCount4Day",value);
		}
	}

	public string PushTime{
		get{
			return m_PushTime;
		}
		set{
			m_PushTime = value;
			PlayerPrefs.SetString("PushTime",value);
		}
	}

	public string PushFinishTime{
		get{
			return m_PushFinishTime;
		}
		set{
			m_PushFinishTime = value;
			PlayerPrefs.SetString("PushFinishTime",value);
		}
	}

	public string Language{
		get{
			return m_Language;
		}
		set{
			m_Language = value;
			PlayerPrefs.SetString("Language",value);
		}
	}
	
    // Unity methods
	// Awake is called when the script instance is being loaded.
	protected virtual void Awake  () {

        // The second argument is the value used when the key has never been written. A fresh
        // install therefore starts with 15 energy, 2 resurrections, Sound and BGM at 1, and
        // OpenGameCount at 1. Awake is virtual, so an override in a subclass must call base.Awake,
        // or these fields keep their type defaults.
        m_Energy = PlayerPrefs.GetInt("Energy",15);
		m_Diamond = PlayerPrefs.GetInt("Diamond",0);
		m_Resurrection = PlayerPrefs.GetInt("Resurrection",2);
		// DateTime ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole seconds,
		// which + "" turns into text. This default is not written back, so until ReplyEnergyTime
		// is set, each launch computes the current time afresh.
		m_ReplyEnergyTime = PlayerPrefs.GetString("ReplyEnergyTime",System.DateTime.Now.Ticks/10000000+"");
		m_FinalLogTime = PlayerPrefs.GetString("FinalLogTime","0");
		// The default text has two spaces between the words and is returned exactly as written.
		m_SelectedSkin = PlayerPrefs.GetString("SelectedSkin","Shining  Dot");
		m_Sound = PlayerPrefs.GetInt("Sound",1);
		m_RemovePopAds = PlayerPrefs.GetInt("RemovePopAds",0);
		m_LastMusicID = PlayerPrefs.GetInt("LastMusicID",0);
		m_NowBGColor = PlayerPrefs.GetInt("NowBGColor",0);
		m_PlayCount = PlayerPrefs.GetInt("PlayCount",0);
		m_RewardAdsCount = PlayerPrefs.GetInt("RewardAdsCount",0);
		m_DayCount = PlayerPrefs.GetInt("DayCount",0);
		m_RewardCount4Day = PlayerPrefs.GetInt("RewardCount4Day",0);
		m_OpenGameCount = PlayerPrefs.GetInt("OpenGameCount",1);
		m_BGM = PlayerPrefs.GetInt("BGM",1);
		// InstallTime and Language read as empty when their keys have never been written, unlike
		// the time fields that default to "0".
		m_InstallTime = PlayerPrefs.GetString("InstallTime",string.Empty);
		m_ExpirationTime4Heart = PlayerPrefs.GetString("ExpirationTime4Heart","0");
		m_ExpirationTime4Revive = PlayerPrefs.GetString("ExpirationTime4Revive","0");
		m_ExpirationTime4Ad = PlayerPrefs.GetString("ExpirationTime4Ad","0");
		m_PurchaseCount = PlayerPrefs.GetInt("PurchaseCount",0);
		m_PlayerReviveCount = PlayerPrefs.GetInt("PlayerReviveCount",0);
		m_TopPlayBtn = PlayerPrefs.GetInt("TopPlayBtn",0);
		m_PushCount4Day = PlayerPrefs.GetInt("PushCount4Day",0);
		m_PushTime = PlayerPrefs.GetString("PushTime","0");
		m_PushFinishTime = PlayerPrefs.GetString("PushFinishTime","0");
        m_Language = PlayerPrefs.GetString("Language", string.Empty);


    }



}
