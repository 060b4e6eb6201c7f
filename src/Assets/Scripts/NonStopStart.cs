/*
 * Drives a pre-game panel where the player buys three stat upgrades and pays cash to launch a
 * non-stop run. SetUpgradeInfo fills the level and price labels from GameDefine._playerInfo and
 * the cost dictionaries, and records the chosen stat in _CurUpgradeType, so OnUpgrade acts on
 * whatever was last shown. Purchases update both the in-memory player info and the ObscuredPrefs
 * values. Starting a run takes two steps: OnNonStopStart charges the cash, and OnStart, invoked
 * half a second later, switches to the loading screen.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class NonStopStart : MonoBehaviour
{
    public enum UpgradeType
    {
        DefenseUP = 0,
        CriticalUP,
        ShowTimeUP,
    }
    /// <summary>
    /// Indexed by the enum's integer value, so the order here must follow DefenseUP, CriticalUP,
    /// ShowTimeUP.
    /// </summary>
    string[] _UpgradeIconName = { "Defense_Icon", "Critical_Icon", "ShowTime_Icon" };

    public UILabel _UpgradeName;
    public UILabel _UpgradeLv;
    public UILabel _UPgradePrice;
    public UILabel _UpgradeText;
    public UILabel _UpgradeDisc;
    public UILabel _ItemDisc;
    public UILabel[] _MyUpgrade;
    public UISprite _UpgradeIcon;
    public GameObject _ResultBG;
    public GameObject _ExitBG;
    public UIToggle[] _UpgradeItems;

    /// <summary>
    /// Stat the labels currently describe; it is DefenseUP, the enum's zero value, until
    /// SetUpgradeInfo runs.
    /// </summary>
    UpgradeType _CurUpgradeType;
    /// <summary>
    /// Set while a start is pending so repeated taps within the 0.5 second delay cannot charge
    /// twice; cleared on a failed charge or in OnStart.
    /// </summary>
    bool _bNonStopStart = false;

    void OnEnable()
    {
        SetUpgradeLv();

        // Each toggle that is on refreshes the details, so if several are on the last one wins; if
        // none is on, the detail labels keep their earlier text.
        for (int i = 0; i < _UpgradeItems.Length; i++)
        {
            if (_UpgradeItems[i].value)
            {
                SetUpgradeInfo((UpgradeType)i);
            }
        }
        _ResultBG.GetComponent<Animator>().enabled = true;
        _ResultBG.GetComponent<Animator>().SetTrigger("StartAni");
        _ExitBG.GetComponent<Animator>().SetTrigger("StartAni");

        _UpgradeDisc.text = GameDefine.GetLocalText(5011);
        _ItemDisc.text = GameDefine.GetLocalText(5012);
    }
    void SetUpgradeLv()
    {
        _MyUpgrade[0].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerDefense.ToString());
        _MyUpgrade[1].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerCritical.ToString());
        _MyUpgrade[2].text = string.Format("LV.{0}", GameDefine._playerInfo.PlayerShowTime.ToString());
    }
    void SetUpgradeInfo(UpgradeType nType)
    {
        // Recorded first so OnUpgrade knows which stat to raise and which prefs field to rewrite.
        _CurUpgradeType = nType;

        if (nType == UpgradeType.DefenseUP)
        {
            _UpgradeIcon.spriteName = _UpgradeIconName[(int)UpgradeType.DefenseUP];
            _UpgradeName.text = GameDefine.GetLocalText(5017);
            // A stat counts as maxed once its level reaches the number of entries in
            // dicUserLevelInfo. For example, Defense 4 with ten entries shows LV.5 and the cost
            // stored under key 5, so a cost of 12500 is shown as 12,500.
            if (GameDefine._playerInfo.PlayerDefense >= GameDefine.dicUserLevelInfo.Count)
            {
                _UpgradeLv.text = "LV.MAX";
                _UPgradePrice.text = string.Empty;
            }
            else
            {
                _UpgradeLv.text = string.Format("LV.{0}", (GameDefine._playerInfo.PlayerDefense + 1).ToString());
                _UPgradePrice.text = GameDefine.dicDefenseInfo[(byte)(GameDefine._playerInfo.PlayerDefense + 1)].udefenseCost.ToString("###,##0");
            }
            _UpgradeText.text = GameDefine.GetLocalText(5013);
        }
        else if(nType == UpgradeType.CriticalUP)
        {
            _UpgradeIcon.spriteName = _UpgradeIconName[(int)UpgradeType.CriticalUP];
            _UpgradeName.text = GameDefine.GetLocalText(5018);
            if (GameDefine._playerInfo.PlayerCritical >= GameDefine.dicUserLevelInfo.Count)
            {
                _UpgradeLv.text = "LV.MAX";
                _UPgradePrice.text = string.Empty;
            }
            else
            {
                _UpgradeLv.text = string.Format("LV.{0}", (GameDefine._playerInfo.PlayerCritical + 1).ToString());
                _UPgradePrice.text = GameDefine.dicCriticalInfo[(byte)(GameDefine._playerInfo.PlayerCritical + 1)].ucriticalCost.ToString("###,##0");
            }
            _UpgradeText.text = GameDefine.GetLocalText(5014);
        }
        else if (nType == UpgradeType.ShowTimeUP)
        {
            _UpgradeIcon.spriteName = _UpgradeIconName[(int)UpgradeType.ShowTimeUP];
            _UpgradeName.text = GameDefine.GetLocalText(5019);
            if (GameDefine._playerInfo.PlayerShowTime >= GameDefine.dicUserLevelInfo.Count)
            {
                _UpgradeLv.text = "LV.MAX";
                _UPgradePrice.text = string.Empty;
            }
            else
            {
                _UpgradeLv.text = string.Format("LV.{0}", (GameDefine._playerInfo.PlayerShowTime + 1).ToString());
                _UPgradePrice.text = GameDefine.dicBonusTimeInfo[(byte)(GameDefine._playerInfo.PlayerShowTime + 1)].ufeverCost.ToString("###,##0");
            }
            _UpgradeText.text = GameDefine.GetLocalText(5015);
        }
    }

    /// <summary>
    /// Waits 0.8 seconds so the BackAni triggers set in OnClose can play before the panel is
    /// hidden.
    /// </summary>
    IEnumerator GameCloseAni()
    {
        yield return new WaitForSeconds(0.8f);
        NGUITools.SetActive(this.gameObject, false);
    }

    //////////////////////////////////////////////////////////////////////////////
    //[Editor Event처리 함수들] - Inspector View에서 다뤄지는 Event처리 함수들
    public void OnClickUpgradeType(string strName)
    {
        // Maps the clicked button name to a stat; any name other than Item1 to Item3 is ignored.
        if (strName.Equals("Item1"))
        {
            SetUpgradeInfo(UpgradeType.DefenseUP);
        }
        else if (strName.Equals("Item2"))
        {
            SetUpgradeInfo(UpgradeType.CriticalUP);
        }
        else if (strName.Equals("Item3"))
        {
            SetUpgradeInfo(UpgradeType.ShowTimeUP);
        }
    }
    public void OnClose()
    {
        _ResultBG.GetComponent<Animator>().SetTrigger("BackAni");
        _ExitBG.GetComponent<Animator>().SetTrigger("BackAni");
        // Started by name, so the coroutine method must keep the name GameCloseAni.
        StartCoroutine("GameCloseAni");
    }
    public void OnNonStopStart()
    {
        if (_bNonStopStart)
            return;

        _bNonStopStart = true;

        int code = 2;

        // With too little cash the guard is released so the player can try again.
        if (ObscuredPrefs.GetInt("MyCash") == 0 || ObscuredPrefs.GetInt("MyCash") < code)
        {
            _bNonStopStart = false;
            UIManager.Instance.ShowNoticePopup(9); // 9번 "현재 보유한 캐쉬가 부족합니다."
            return;
        }
        // The new balance goes to both the player info and the MyCash pref; for example, 5 cash
        // becomes 3.
        GameDefine._playerInfo.PlayerGameCash = ObscuredPrefs.GetInt("MyCash") - code;
        ObscuredPrefs.SetInt("MyCash", GameDefine._playerInfo.PlayerGameCash);

        // Resolved by name at runtime, so renaming OnStart breaks this call.
        Invoke("OnStart", 0.5f);
    }
    public void OnStart()
    {
        GameDefine.bISNonStopMode = true;
        NGUITools.SetActive(this.gameObject, false);

        SFXController.Instance.StopBGM();

        GameDefine.nCurStageNumber = GameDefine.StageMexCount + 2;
        GameDefine.nCurStageLevel = GameDefine.eStageLevel.NOMAL;

        UIManager.Instance.HideUI(UIManager.eUI.UI_TopMenu);
        UIManager.Instance.HideUI(UIManager.eUI.UI_WaitingRoom);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);

        _bNonStopStart = false;
    }
    public void OnUpgrade()
    {
        // Relies on the label text set by SetUpgradeInfo to detect a maxed stat.
        if (_UpgradeLv.text.Equals("LV.MAX"))
            return;

        // The price is read back from its label: commas added by the ###,##0 format are removed,
        // so 12,500 parses as 12500.
        string str = _UPgradePrice.text.Replace(",", string.Empty);
        int code = int.Parse(str);
        if(ObscuredPrefs.GetInt("GameCoin") < code)
        {
            UIManager.Instance.ShowNoticePopup(10);
            return;
        }
        GameDefine._playerInfo.PlayerGameMoney = ObscuredPrefs.GetInt("GameCoin") - code;
        ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);

        // MyUpgrade holds the three levels as three-digit fields, with Defense at 0, Critical at 3
        // and ShowTime at 6. Raising Critical from 2 to 3 turns 004002007 into 004003007.
        string str2 = ObscuredPrefs.GetString("MyUpgrade");
        if (_CurUpgradeType == UpgradeType.DefenseUP)
        {
            GameDefine._playerInfo.PlayerDefense += 1;
            str2 = str2.Remove(0, 3);
            str2 = str2.Insert(0, GameDefine._playerInfo.PlayerDefense.ToString("000"));
        }
        else if (_CurUpgradeType == UpgradeType.CriticalUP)
        {
            GameDefine._playerInfo.PlayerCritical += 1;
            str2 = str2.Remove(3, 3);
            str2 = str2.Insert(3, GameDefine._playerInfo.PlayerCritical.ToString("000"));
        }
        else if (_CurUpgradeType == UpgradeType.ShowTimeUP)
        {
            GameDefine._playerInfo.PlayerShowTime += 1;
            str2 = str2.Remove(6, 3);
            str2 = str2.Insert(6, GameDefine._playerInfo.PlayerShowTime.ToString("000"));
        }
        ObscuredPrefs.SetString("MyUpgrade", str2);
        
        // Both label sets are refreshed, so the panel shows the new level and then the next price
        // or LV.MAX.
        SetUpgradeLv();
        SetUpgradeInfo(_CurUpgradeType);
    }
}
