/*
 * Loads the game's fixed data tables from XML text assets under a GameTable resources path into
 * static dictionaries on GameDefine, one table per coroutine. DBLoadStart drives the run by
 * awaiting each Init coroutine in a fixed order and sending SetLoadValue to this GameObject after
 * most of them. Every Init coroutine first awaits ReadXml, which parses one asset and stores its
 * Class elements in the shared _nodeList. It then walks that list, builds one record per element
 * from named child elements, and adds the record to its dictionary unless the key is already
 * present. Because the node list is shared, tables must be read one after another and must never
 * overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

/// <summary>
/// A MonoBehaviour, so it can run coroutines and use SendMessage on its GameObject. It keeps no
/// loaded data itself, only the node list of the table currently being read.
/// </summary>
public class DBLoader : MonoBehaviour
{
    /// <summary>
    /// Holds the Class elements of the most recently parsed table. Every ReadXml call replaces it,
    /// so it belongs to one table only from the end of that call until the next call starts.
    /// </summary>
    private XmlNodeList _nodeList;

    /// <summary>
    /// Skips all loading when a restart is flagged or an earlier run has set bDBLoader, and sets
    /// bDBLoader to true either way, so later calls skip loading too. After each of the first 19
    /// tables it reports progress in steps of 5, which comes to 95 in all. The two gacha tables at
    /// the end report nothing.
    /// </summary>
    public IEnumerator DBLoadStart()
    {
        if (!GameDefine.bRestartGame && !GameDefine.bDBLoader)
        {
            // StartCoroutine with a method name string looks the coroutine up by name, which is
            // how the private Init methods get started. Yielding on it waits until that table is
            // fully loaded before the next one begins, so _nodeList is not replaced while a loop
            // is still reading it.
            yield return StartCoroutine("InitCharacterInfo");      
            // SendMessage calls SetLoadValue on every component of this GameObject that defines
            // it. With the default options, Unity logs an error if no component does.
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitSkillInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitStageMissionInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitDefenseInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitCriticalInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitFigureTypeInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitPassiveInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitUserLevelInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitDialogueInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitStageInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitStageInfoData");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitPetInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitLoacalString");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitTrophyData");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitTipData");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitDrowInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitFigureCostInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitBonusTimeInfo");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitDrowObjectData");
            gameObject.SendMessage("SetLoadValue", 5f);
            yield return StartCoroutine("InitPetCoinGacha");
            yield return StartCoroutine("InitPetCashGacha");
        }
        // Set after the block even when loading was skipped for a restart, so a restarted game
        // also counts as loaded.
        GameDefine.bDBLoader = true;
        yield return null;
    }

    /// <summary>
    /// Loads the text asset GameTable/&lt;xmlName&gt; through Resources and keeps its Class
    /// elements. All parsing happens before the first yield, so _nodeList is set by the time the
    /// caller's wait ends a frame later.
    /// </summary>
    public IEnumerator ReadXml(string xmlName)
    {
        // If the asset is missing, Resources.Load returns null and the .text access throws.
        // Malformed XML makes LoadXml throw an XmlException. Either way ReadXml ends before
        // _nodeList is assigned, leaving the previous table's list in place, or null before the
        // first table.
        TextAsset xmlAsset = (TextAsset)Resources.Load("GameTable/" + xmlName);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlAsset.text);
        // GetElementsByTagName matches Class elements at any depth, in document order, so each
        // loop's nIndex follows the order of rows in the file.
        _nodeList = xmlDoc.GetElementsByTagName("Class");
        yield return null;
    }

    /// <summary>
    /// Builds FigureInfo records from the Character table. Every child element read here must
    /// exist, because a missing one makes SelectSingleNode return null and the .InnerText access
    /// throw.
    /// </summary>
    IEnumerator InitCharacterInfo()
    {
        Debug.Log("InitCharacterInfo start");
        yield return StartCoroutine(ReadXml("Character"));
        // An empty table with no Class elements gives Count 0, and the dictionary is left
        // unchanged.
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            FigureInfo figureInfo = new FigureInfo();
            // Convert.ToInt32 on the element text throws FormatException for empty or non-numeric
            // content, such as an empty ID cell.
            figureInfo.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            figureInfo.szCharName = nodeInfo.SelectSingleNode("Name").InnerText;
            figureInfo.szCharName_EN = nodeInfo.SelectSingleNode("Name_EN").InnerText;
            figureInfo.szCharPrefabName = nodeInfo.SelectSingleNode("CharName").InnerText;
            // The byte columns must hold whole numbers from 0 to 255; a value such as 300 throws
            // OverflowException.
            figureInfo.byType = System.Convert.ToByte(nodeInfo.SelectSingleNode("Type").InnerText);
            figureInfo.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("Level").InnerText);
            // Byte.Parse behaves like Convert.ToByte here: "12" gives 12, while "300" throws
            // OverflowException.
            figureInfo.byCost = System.Byte.Parse(nodeInfo.SelectSingleNode("Cost").InnerText);
            figureInfo.byDefensive = System.Convert.ToByte(nodeInfo.SelectSingleNode("Defensive").InnerText);
            figureInfo.byCritical = System.Convert.ToByte(nodeInfo.SelectSingleNode("Critical").InnerText);
            figureInfo.byPassiveA = System.Convert.ToByte(nodeInfo.SelectSingleNode("PassiveA").InnerText);
            figureInfo.szSkillScript = nodeInfo.SelectSingleNode("DJskill_script").InnerText;
            figureInfo.szSkillScript_EN = nodeInfo.SelectSingleNode("DJskill_script_EN").InnerText;
            figureInfo.szIntroScript = nodeInfo.SelectSingleNode("DJintro_script").InnerText;
            figureInfo.szIntroScript_EN = nodeInfo.SelectSingleNode("DJintro_script_EN").InnerText;
            
            figureInfo.szFullLevelGift = nodeInfo.SelectSingleNode("full_Level_gift").InnerText;
            figureInfo.szFullLevelImage = nodeInfo.SelectSingleNode("full_Level_image").InnerText;
            figureInfo.nSaleCost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("sale_cost").InnerText);
            string _saleType = nodeInfo.SelectSingleNode("sale_type").InnerText;
            // Equals is exact and case-sensitive. Only "coin" and "cash" map to a sale type;
            // "Coin", " coin" and an empty cell all become JK_SALETYPE_NONE.
            if(_saleType.Equals("coin"))
            {
                figureInfo.bySaleType = (byte)SaleType_Figure.JK_SALETYPE_COIN;
            }
            else if (_saleType.Equals("cash"))
            {
                figureInfo.bySaleType = (byte)SaleType_Figure.JK_SALETYPE_CASH;
            }
            else
            {
                figureInfo.bySaleType = (byte)SaleType_Figure.JK_SALETYPE_NONE;
            }

            figureInfo.szLockText_KR = nodeInfo.SelectSingleNode("Lock_script_KR").InnerText;
            figureInfo.szLockText_EN = nodeInfo.SelectSingleNode("Lock_script_EN").InnerText;
            figureInfo.szLockType = nodeInfo.SelectSingleNode("Lock_type").InnerText;
            // int.Parse throws on an empty Lock_count, so every row needs a number in this column.
            figureInfo.nLockCount = int.Parse(nodeInfo.SelectSingleNode("Lock_count").InnerText);
            // Unlike the other tables, this one is keyed by row position, not by the parsed ID:
            // the third Class element gets key 2, whatever its ID. The guard tests values with
            // ContainsValue rather than testing the key.
            if (!GameDefine.dicCharacterInfo.ContainsValue(figureInfo))
            {
                GameDefine.dicCharacterInfo.Add(nIndex, figureInfo);
            }
        }
        // The trailing yield adds one frame before DBLoadStart moves on to the next table.
        yield return null;
    }

    /// <summary>
    /// Builds Skill records, each with a byte per trigger condition read from its own column.
    /// </summary>
    IEnumerator InitSkillInfo()
    {
        Debug.Log("InitSkillInfo start");
        yield return StartCoroutine(ReadXml("Skill"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            Skill skill = new Skill();
            // The array is sized by SKILLCONDITION.SKILLCON_MAX but indexed below with SKILL_ARRYA
            // values. Each of those values must be less than the array size, or the assignment
            // throws IndexOutOfRangeException.
            skill.bySkillCondition = new byte[(int)SKILLCONDITION.SKILLCON_MAX];
            skill.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            // XML element names are case-sensitive, so the table's column must be spelled
            // SKillMaterial exactly as written here.
            skill.szSkillMaterial = nodeInfo.SelectSingleNode("SKillMaterial").InnerText;
            // Parsed with the invariant culture, so a value such as 1.5 reads the same on devices
            // whose locale uses a comma as the decimal mark.
            skill.fPosY = System.Convert.ToSingle(nodeInfo.SelectSingleNode("PositionY").InnerText, CultureInfo.InvariantCulture);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_JUMP] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Jump").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_JUMPAA] = System.Convert.ToByte(nodeInfo.SelectSingleNode("JumpAttack").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_HIT] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Hit").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_ATTACK1] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack1").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_ATTACK2] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack2").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_ATTACK3] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack3").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_ATTACK4] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack4").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_CRITICAL] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Critical").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_PERFECT] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Perfect").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_COOL] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Cool").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_GOOD] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Good").InnerText);
            // The MISS slot is filled from the NotAttack column.
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_MISS] = System.Convert.ToByte(nodeInfo.SelectSingleNode("NotAttack").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_DAMAGE] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Damage").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_ITEM] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Item").InnerText);
            skill.bySkillCondition[(int)SKILL_ARRYA.JK_SKILL_DEATH] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Death").InnerText);
            skill.szScript = nodeInfo.SelectSingleNode("Script").InnerText;
            // Keyed by the parsed ID. When two rows share an ID, the first one read is kept and
            // later ones are dropped without notice.
            if (!GameDefine.dicSkillInfo.ContainsKey(skill.nID))
            {
                GameDefine.dicSkillInfo.Add(skill.nID, skill);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Builds StageMission records from the Mission table, keyed by ID.
    /// </summary>
    IEnumerator InitStageMissionInfo()
    {
        Debug.Log("InitStageMissionInfo start");
        yield return StartCoroutine(ReadXml("Mission"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            StageMission stageMission = new StageMission();
            stageMission.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            // The mission type stays as the raw text of the type element; it is not mapped to a
            // number here.
            stageMission.missionType = nodeInfo.SelectSingleNode("type").InnerText;
            stageMission.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            // The English text comes from the string_EN column, while the default text comes from
            // script.
            stageMission.szScript_EN = nodeInfo.SelectSingleNode("string_EN").InnerText;
            stageMission.name = nodeInfo.SelectSingleNode("monstername").InnerText;
            stageMission.byMissionCondition = int.Parse(nodeInfo.SelectSingleNode("count").InnerText);
            if (!GameDefine.dicStageMissionInfo.ContainsKey(stageMission.nID))
            {
                GameDefine.dicStageMissionInfo.Add(stageMission.nID, stageMission);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Reads one row per upgrade level, keyed by LevelUp. Defense values are parsed as
    /// invariant-culture floats and costs as unsigned 32-bit integers, so a negative cost such as
    /// -5 throws OverflowException.
    /// </summary>
    IEnumerator InitDefenseInfo()
    {
        Debug.Log("InitDefenseInfo start");
        yield return StartCoroutine(ReadXml("Defense"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            Defense defense = new Defense();
            defense.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
            defense.fdefense = System.Convert.ToSingle(nodeInfo.SelectSingleNode("Defense").InnerText, CultureInfo.InvariantCulture);
            defense.udefenseCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("DefenseCost").InnerText);
            if (!GameDefine.dicDefenseInfo.ContainsKey(defense.byLevel))
            {
                GameDefine.dicDefenseInfo.Add(defense.byLevel, defense);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same layout as the defense table with Critical and CriticalCost columns, keyed by
    /// level; the first row for each level is kept.
    /// </summary>
    IEnumerator InitCriticalInfo()
    {
        Debug.Log("InitCriticalInfo start");
        yield return StartCoroutine(ReadXml("Critical"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            Critical critical = new Critical();
            critical.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
            critical.fcritical = System.Convert.ToSingle(nodeInfo.SelectSingleNode("Critical").InnerText, CultureInfo.InvariantCulture);
            critical.ucriticalCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("CriticalCost").InnerText);
            if (!GameDefine.dicCriticalInfo.ContainsKey(critical.byLevel))
            {
                GameDefine.dicCriticalInfo.Add(critical.byLevel, critical);
            }
        }
        yield return null;
    }

	/// <summary>
	/// Reads fever settings per upgrade level, keyed by LevelUp. BonusScore is read as a byte, so
	/// its values must lie between 0 and 255.
	/// </summary>
	IEnumerator InitBonusTimeInfo()
	{
		Debug.Log("InitBonusTimeInfo start");
		yield return StartCoroutine(ReadXml("BonusTime"));
		for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
		{
			XmlNode nodeInfo = _nodeList[nIndex];
			BonusTime bonusTime = new BonusTime();
			bonusTime.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
			bonusTime.ffeverTime = System.Convert.ToSingle(nodeInfo.SelectSingleNode("FeverTime").InnerText, CultureInfo.InvariantCulture);
			bonusTime.byBonusScore = System.Convert.ToByte(nodeInfo.SelectSingleNode("BonusScore").InnerText);
			bonusTime.ufeverCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("FeverCost").InnerText);
			if (!GameDefine.dicBonusTimeInfo.ContainsKey(bonusTime.byLevel))
			{
				GameDefine.dicBonusTimeInfo.Add(bonusTime.byLevel, bonusTime);
			}
		}
		yield return null;
	}

    /// <summary>
    /// Reads health values per figure level for each type, keyed by the byte ID.
    /// </summary>
    IEnumerator InitFigureTypeInfo()
    {
        Debug.Log("InitFigureTypeInfo start");
        yield return StartCoroutine(ReadXml("Type"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            FigureType type = new FigureType();
            // Eight slots hold columns level1 through level8, so level n lands at index n-1; for
            // example, level5 goes to index 4.
            type.nLevelHealth = new int[8];
            type.byID = System.Convert.ToByte(nodeInfo.SelectSingleNode("ID").InnerText);
            type.szName = nodeInfo.SelectSingleNode("Name").InnerText;
            type.nLevelHealth[0] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level1").InnerText);
            type.nLevelHealth[1] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level2").InnerText);
            type.nLevelHealth[2] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level3").InnerText);
            type.nLevelHealth[3] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level4").InnerText);
            type.nLevelHealth[4] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level5").InnerText);
            type.nLevelHealth[5] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level6").InnerText);
            type.nLevelHealth[6] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level7").InnerText);
            type.nLevelHealth[7] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level8").InnerText);
            if (!GameDefine.dicFigureTypeInfo.ContainsKey(type.byID))
            {
                GameDefine.dicFigureTypeInfo.Add(type.byID, type);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Reads per-level upgrade costs for each ID from the Cost table.
    /// </summary>
    IEnumerator InitFigureCostInfo()
    {
        Debug.Log("InitFigureCostInfo start");
        yield return StartCoroutine(ReadXml("Cost"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            FigureCost Cost = new FigureCost();
            // Seven slots hold the costs for level2 through level8, so the column for level n
            // lands at index n-2: level2_cost at 0, level5_cost at 3, level8_cost at 6. There is
            // no column for level 1.
            Cost.nLevelCost = new int[7];
            Cost.byID = int.Parse( nodeInfo.SelectSingleNode("ID").InnerText);
            Cost.szName = nodeInfo.SelectSingleNode("Name").InnerText;
            Cost.nLevelCost[0] = int.Parse(nodeInfo.SelectSingleNode("level2_cost").InnerText);
            Cost.nLevelCost[1] = System.Int32.Parse(nodeInfo.SelectSingleNode("level3_cost").InnerText);
            Cost.nLevelCost[2] = System.Int32.Parse(nodeInfo.SelectSingleNode("level4_cost").InnerText);
            Cost.nLevelCost[3] = System.Int32.Parse(nodeInfo.SelectSingleNode("level5_cost").InnerText);
            Cost.nLevelCost[4] = System.Int32.Parse(nodeInfo.SelectSingleNode("level6_cost").InnerText);
            Cost.nLevelCost[5] = System.Int32.Parse(nodeInfo.SelectSingleNode("level7_cost").InnerText);
            Cost.nLevelCost[6] = System.Int32.Parse(nodeInfo.SelectSingleNode("level8_cost").InnerText);

            // The int ID parsed above is the key; the first row for each ID is kept.
            if (!GameDefine.dicFigureCostInfo.ContainsKey(Cost.byID))
            {
                GameDefine.dicFigureCostInfo.Add(Cost.byID, Cost);
            }
            
        }
        yield return null;
    }
    /// <summary>
    /// Reads passive values for eight levels per ID, with level n at index n-1, all parsed with the
    /// invariant culture. The script2 columns supply the description text in both languages.
    /// </summary>
    IEnumerator InitPassiveInfo()
    {
        Debug.Log("InitPassiveInfo start");
        yield return StartCoroutine(ReadXml("Passive"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            Passive passive = new Passive();
            passive.fLevelValue = new float[8];
            passive.byID = System.Convert.ToByte(nodeInfo.SelectSingleNode("ID").InnerText);       
            passive.szName = nodeInfo.SelectSingleNode("Name").InnerText;
            passive.fLevelValue[0] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level1").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[1] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level2").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[2] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level3").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[3] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level4").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[4] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level5").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[5] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level6").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[6] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level7").InnerText, CultureInfo.InvariantCulture);
            passive.fLevelValue[7] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level8").InnerText, CultureInfo.InvariantCulture);
            passive.szExplainPassive = nodeInfo.SelectSingleNode("script2").InnerText;
            passive.szExplainPassive_EN = nodeInfo.SelectSingleNode("script2_EN").InnerText;
            if (!GameDefine.dicPassiveInfo.ContainsKey(passive.byID))
            {
                GameDefine.dicPassiveInfo.Add(passive.byID, passive);
            }
        }
        yield return null;
    }

	/// <summary>
	/// Uses the same eight-level layout as the passive table, plus an Object column read as an
	/// integer into nObjectID. Records are keyed by the ID parsed with int.Parse.
	/// </summary>
	IEnumerator InitDrowInfo()
	{
		Debug.Log("InitDrowInfo start");
		yield return StartCoroutine(ReadXml("Drow"));
		for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
		{
			XmlNode nodeInfo = _nodeList[nIndex];
			Drow Drowinfo = new Drow();
			Drowinfo.fLevelValue = new float[8];
			Drowinfo.byID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
			Drowinfo.szName = nodeInfo.SelectSingleNode("Name").InnerText;
            Drowinfo.nObjectID = int.Parse(nodeInfo.SelectSingleNode("Object").InnerText);
			Drowinfo.fLevelValue[0] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level1").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[1] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level2").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[2] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level3").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[3] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level4").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[4] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level5").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[5] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level6").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[6] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level7").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.fLevelValue[7] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level8").InnerText, CultureInfo.InvariantCulture);
			Drowinfo.szExplain = nodeInfo.SelectSingleNode("script2").InnerText;
			Drowinfo.szExplain_EN = nodeInfo.SelectSingleNode("script2_EN").InnerText;
			if (!GameDefine.dicDrowInfo.ContainsKey(Drowinfo.byID))
			{
				GameDefine.dicDrowInfo.Add(Drowinfo.byID, Drowinfo);
			}
		}
		yield return null;
	}

    /// <summary>
    /// Keyed by the UserLevel column read as a byte. EXP and the reward and bonus amounts are
    /// Int32, so each must fit in that range.
    /// </summary>
    IEnumerator InitUserLevelInfo()
    {
        Debug.Log("InitUserLevelInfo start");
        yield return StartCoroutine(ReadXml("UserLevel"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            UserLevel userLevel = new UserLevel();
            userLevel.byUserLever = System.Convert.ToByte(nodeInfo.SelectSingleNode("UserLevel").InnerText);
            userLevel.nExp = System.Convert.ToInt32(nodeInfo.SelectSingleNode("EXP").InnerText);
            userLevel.nRewardCash = System.Convert.ToInt32(nodeInfo.SelectSingleNode("RewardCash").InnerText);
            userLevel.nRewardCoin = System.Convert.ToInt32(nodeInfo.SelectSingleNode("RewardCoin").InnerText);
            userLevel.nBonusScore = System.Convert.ToInt32(nodeInfo.SelectSingleNode("BonusScore").InnerText);
            if (!GameDefine.dicUserLevelInfo.ContainsKey(userLevel.byUserLever))
            {
                GameDefine.dicUserLevelInfo.Add(userLevel.byUserLever, userLevel);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Keeps the speaker as the character_ID text rather than parsing it, so that column may hold
    /// any string. Records are keyed by the ID, stored in nIndex.
    /// </summary>
    IEnumerator InitDialogueInfo()
    {
        Debug.Log("InitDialogueInfo start");
        yield return StartCoroutine(ReadXml("dialogue"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            Dialogue dialogue = new Dialogue();
            dialogue.nIndex = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            dialogue.szCharID = nodeInfo.SelectSingleNode("character_ID").InnerText;
            dialogue.dialogue = nodeInfo.SelectSingleNode("dialogue").InnerText;
            if (!GameDefine.dicDialogueInfo.ContainsKey(dialogue.nIndex))
            {
                GameDefine.dicDialogueInfo.Add(dialogue.nIndex, dialogue);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Reads stage entries whose positions and XP_second use the invariant culture. All nine
    /// mission columns are parsed as integers, so an empty mission cell throws FormatException
    /// instead of reading as 0.
    /// </summary>
    IEnumerator InitStageInfo()
    {
        Debug.Log("InitStageInfo start");
        yield return StartCoroutine(ReadXml("Table_stage"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            stage _stage = new stage();
            _stage.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _stage.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            _stage.fPosX = System.Convert.ToSingle(nodeInfo.SelectSingleNode("positionX").InnerText, CultureInfo.InvariantCulture);
            _stage.fPosY = System.Convert.ToSingle(nodeInfo.SelectSingleNode("positionY").InnerText, CultureInfo.InvariantCulture);
            _stage.nStage_Clear_ID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stage_clear_ID").InnerText);
            _stage.nStage_Clear_Mission = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stage_clear_mission").InnerText);
            _stage.fXP_Second = System.Convert.ToSingle(nodeInfo.SelectSingleNode("XP_second").InnerText, CultureInfo.InvariantCulture);
            _stage.nMission1 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_1").InnerText);
            _stage.nMission2 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_2").InnerText);
            _stage.nMission3 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_3").InnerText);
            _stage.nMission4 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_4").InnerText);
            _stage.nMission5 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_5").InnerText);
            _stage.nMission6 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_6").InnerText);
            _stage.nMission7 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_7").InnerText);
            _stage.nMission8 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_8").InnerText);
            _stage.nMission9 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_9").InnerText);
            // dicStageInfo and dicStageInfoData are separate dictionaries, both keyed by stage ID
            // but filled from different tables, so a stage listed in one table need not appear in
            // the other.
            if (!GameDefine.dicStageInfo.ContainsKey(_stage.nID))
            {
                GameDefine.dicStageInfo.Add(_stage.nID, _stage);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Most fields, including the note levels and the three play times, are stored as raw strings
    /// with no parsing. Only the two open costs and the three full-combo counts are converted, so
    /// those cells must hold integers.
    /// </summary>
    IEnumerator InitStageInfoData()
    {
        Debug.Log("InitStageInfoData start");
        yield return StartCoroutine(ReadXml("Stage_info"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            StageData _stage = new StageData();
            _stage.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _stage.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            _stage.StageName =nodeInfo.SelectSingleNode("stageName").InnerText;
            _stage.StageName_EN = nodeInfo.SelectSingleNode("stageName_EN").InnerText;
            _stage.MusicName = nodeInfo.SelectSingleNode("Title").InnerText;
            _stage.MusicName_EN = nodeInfo.SelectSingleNode("Title_EN").InnerText;
            _stage.NoteLevel_NM = nodeInfo.SelectSingleNode("NoteLevel_NM").InnerText;
            _stage.NoteLevel_HD = nodeInfo.SelectSingleNode("NoteLevel_HD").InnerText;
            _stage.NoteLevel_EX = nodeInfo.SelectSingleNode("NoteLevel_EX").InnerText;
            _stage.MusicNomalTime = nodeInfo.SelectSingleNode("Time").InnerText;
            _stage.MusicHardTime = nodeInfo.SelectSingleNode("Time_hard").InnerText;
            _stage.MusicExHardTime = nodeInfo.SelectSingleNode("Time_extreme").InnerText;
            _stage.StageBGM = nodeInfo.SelectSingleNode("stageBGM").InnerText;
            _stage.NoteNomal = nodeInfo.SelectSingleNode("NoteNormal").InnerText;
            _stage.NoteHard = nodeInfo.SelectSingleNode("NoteHard").InnerText;
            _stage.NoteEXHard = nodeInfo.SelectSingleNode("NoteEXHard").InnerText;
            _stage.StageOpen_cost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stageOpen_cost").InnerText);
            _stage.ExhardOpen_cost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ExHardOpen_cost").InnerText);
            _stage.AllCombo_NM = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_NM").InnerText);
            _stage.AllCombo_HD = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_HD").InnerText);
            _stage.AllCombo_EX = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_EX").InnerText);
            _stage.Story_Open = nodeInfo.SelectSingleNode("Story_Open").InnerText;
            _stage.Story_End = nodeInfo.SelectSingleNode("Story_End").InnerText;
            if (!GameDefine.dicStageInfoData.ContainsKey(_stage.nID))
            {
                GameDefine.dicStageInfoData.Add(_stage.nID, _stage);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Grade, Cost, Passive and Drow are parsed as integers with int.Parse, while Pet_Gacha is kept
    /// as text. Records are keyed by the pet ID.
    /// </summary>
    IEnumerator InitPetInfo()
    {
        Debug.Log("InitPetInfo start");
        yield return StartCoroutine(ReadXml("Pet"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            PetInfo _Pet = new PetInfo();
            _Pet.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _Pet.PetName = nodeInfo.SelectSingleNode("Name").InnerText;
            _Pet.PetName_EN = nodeInfo.SelectSingleNode("Name_EN").InnerText;
            _Pet.nGrade = int.Parse(nodeInfo.SelectSingleNode("Grade").InnerText);
            _Pet.Cost = int.Parse(nodeInfo.SelectSingleNode("Cost").InnerText);
            _Pet.Passive = int.Parse( nodeInfo.SelectSingleNode("Passive").InnerText);
            _Pet.Drow = int.Parse(nodeInfo.SelectSingleNode("Drow").InnerText);
            _Pet.szScript = nodeInfo.SelectSingleNode("PET_script").InnerText;
            _Pet.szScript_EN = nodeInfo.SelectSingleNode("PET_script_EN").InnerText;
            _Pet.strCaption = nodeInfo.SelectSingleNode("intro_script").InnerText;
            _Pet.strCaption_EN = nodeInfo.SelectSingleNode("intro_script_EN").InnerText;
            _Pet.Pet_Gacha = nodeInfo.SelectSingleNode("Pet_Gacha").InnerText;
            if (!GameDefine.dicPetInfo.ContainsKey(_Pet.nID))
            {
                GameDefine.dicPetInfo.Add(_Pet.nID, _Pet);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Reads the PopUp_text table into dicLocalText, keeping English and Korean text for each ID.
    /// </summary>
    IEnumerator InitLoacalString()
    {
        Debug.Log("InitLoacalString start");
        yield return StartCoroutine(ReadXml("PopUp_text"));
        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            LocalString strlocal = new LocalString();
            strlocal.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            strlocal.StrEnglish = nodeInfo.SelectSingleNode("text_EN").InnerText;
            strlocal.StrKorean = nodeInfo.SelectSingleNode("text_KO").InnerText;
            if (!GameDefine.dicLocalText.ContainsKey(strlocal.nID))
            {
                GameDefine.dicLocalText.Add(strlocal.nID, strlocal);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Builds TrophyData from the Trophy table and merges in each trophy's saved completion flag.
    /// </summary>
    IEnumerator InitTrophyData()
    {
        Debug.Log("InitTrophyData start");
        yield return StartCoroutine(ReadXml("Trophy"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            TrophyData data = new TrophyData();
            // The ID text is kept twice, parsed into nID and verbatim into strID, so an ID written
            // as 007 gives nID 7 and strID "007".
            string tempID = nodeInfo.SelectSingleNode("ID").InnerText;
            data.nID = System.Convert.ToInt32(tempID);
            data.strID = tempID;
            data.strType = nodeInfo.SelectSingleNode("type").InnerText;
            data.nCount = System.Convert.ToInt32(nodeInfo.SelectSingleNode("count").InnerText);
            data.strTitle = nodeInfo.SelectSingleNode("title_script").InnerText;
            data.strContent = nodeInfo.SelectSingleNode("content_script").InnerText;
            data.strReward1Type = nodeInfo.SelectSingleNode("reward1").InnerText;
            data.nReward1 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("reward1_num").InnerText);

            // Completion comes from saved prefs, not from the table. The key is built from the
            // parsed ID, so ID 007 looks up Ach_7. Without a saved key the trophy starts
            // incomplete. The flag is read only once, at load time.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("Ach_" + data.nID.ToString()))
            {
                data.bComplete = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Ach_" + data.nID.ToString());
            }
            else
            {
                data.bComplete = false;
            }

            if (!GameDefine.dicTrophyData.ContainsKey(data.nID))
            {
                GameDefine.dicTrophyData.Add(data.nID, data);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Reads loading tips in Korean and English, keyed by ID.
    /// </summary>
    IEnumerator InitTipData()
    {
        Debug.Log("InitTipData start");
        yield return StartCoroutine(ReadXml("Tip"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            TipData data = new TipData();
            data.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            data.Tip_KR = nodeInfo.SelectSingleNode("Tip_KR").InnerText;
            data.Tip_EN = nodeInfo.SelectSingleNode("Tip_EN").InnerText;

            if (!GameDefine.dicTipData.ContainsKey(data.nID))
            {
                GameDefine.dicTipData.Add(data.nID, data);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Stores only the Object name string for each ID, with no record type; the first row for each
    /// ID is kept.
    /// </summary>
    IEnumerator InitDrowObjectData()
    {
        Debug.Log("InitDrowObjectData start");
        yield return StartCoroutine(ReadXml("Object"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];        
            int nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            string strObjectName = nodeInfo.SelectSingleNode("Object").InnerText;
            if (!GameDefine.dicDrowObject.ContainsKey(nID))
            {
                GameDefine.dicDrowObject.Add(nID, strObjectName);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Rows are keyed by their own ID rather than by Pet_ID, so several rows may name the same pet,
    /// each with its own Gacha_Num.
    /// </summary>
    IEnumerator InitPetCoinGacha()
    {
        Debug.Log("InitPetCoinGacha start");
        yield return StartCoroutine(ReadXml("Pet_Coin"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            PetGacha pPetGacha = new PetGacha();
            pPetGacha.nID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            pPetGacha.nPetID = int.Parse(nodeInfo.SelectSingleNode("Pet_ID").InnerText);
            pPetGacha.nGacha_num = int.Parse(nodeInfo.SelectSingleNode("Gacha_Num").InnerText);
            if(!GameDefine.dicPetCoinGacha.ContainsKey(pPetGacha.nID))
            {
                GameDefine.dicPetCoinGacha.Add(pPetGacha.nID, pPetGacha);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Uses the same columns and parsing as the coin table but fills a separate dictionary. Like
    /// the coin table, it runs after the last progress report in DBLoadStart.
    /// </summary>
    IEnumerator InitPetCashGacha()
    {
        Debug.Log("InitPetCashGacha start");
        yield return StartCoroutine(ReadXml("Pet_Cash"));

        for (int nIndex = 0; nIndex < _nodeList.Count; ++nIndex)
        {
            XmlNode nodeInfo = _nodeList[nIndex];
            PetGacha pPetGacha = new PetGacha();
            pPetGacha.nID = int.Parse( nodeInfo.SelectSingleNode("ID").InnerText);
            pPetGacha.nPetID = int.Parse(nodeInfo.SelectSingleNode("Pet_ID").InnerText);
            pPetGacha.nGacha_num = int.Parse(nodeInfo.SelectSingleNode("Gacha_Num").InnerText);
            if (!GameDefine.dicPetCashGacha.ContainsKey(pPetGacha.nID))
            {
                GameDefine.dicPetCashGacha.Add(pPetGacha.nID, pPetGacha);
            }
        }
        yield return null;
    }
}
