/*
 * Plays a scripted dialogue in a dialogue box. Init or SecondInit copies a list of dialogue IDs
 * from a DialogueNum component and starts ActionDialogueBG, which grows the box open and then lets
 * typing begin. Update then reveals the current line character by character and shows the
 * character whose ID matches the speaker, and the next button calls IndexPlus to advance. When the
 * list runs out, the first dialogue starts gameplay through UIGame, while the second hides the
 * game UI and sets the GameManager state to End.
 */
using UnityEngine;
using System.Collections;

public class UIDialogue : MonoBehaviour
{
    public GameObject firstChar;       // 첫번째 대사하는 객체
    public GameObject secondChar;      // 두번째 대사하는 객체

	public UILabel dialogueLabel;
    public Transform dialogueSpriteTrans;
    public GameObject nextBtn;

    int[] _dialogueNum;
    int _curIndex = 0;
    bool _bAction = false;
    bool _bSecondDialogue;          // 두번째 대화인지(StageEnd 일때)
    /// <summary>
    /// Index of the line already shown in full; Update does work only while this differs from
    /// _curIndex.
    /// </summary>
    int _preIndex = -1;
    /// <summary>
    /// Characters revealed per second.
    /// </summary>
    float textSpeed = 80f;
    float timeStart;

    /// <summary>
    /// Entries in charObject replace firstChar and secondChar only where they exist and are not
    /// null; otherwise the earlier objects stay. The box starts almost flat and the next button
    /// stays hidden until the text finishes.
    /// </summary>
    public void Init(GameObject go)
    {
        _curIndex = 0;
		_preIndex = -1;

        int arrLength = go.GetComponent<DialogueNum>().charObject.Length;
        if (arrLength >= 1 && go.GetComponent<DialogueNum>().charObject[0] != null)
            firstChar = go.GetComponent<DialogueNum>().charObject[0];
        if (arrLength >= 2 && go.GetComponent<DialogueNum>().charObject[1] != null)
            secondChar = go.GetComponent<DialogueNum>().charObject[1];

        if (firstChar != null)
            firstChar.SetActive(false);
        if (secondChar != null)
            secondChar.SetActive(false);

        _dialogueNum = new int[go.GetComponent<DialogueNum>().DialogueNumber.Length];
        for (int i = 0; i < _dialogueNum.Length; i++)
        {
            _dialogueNum[i] = go.GetComponent<DialogueNum>().DialogueNumber[i];
        }
		
        _bAction = false;
        _bSecondDialogue = false;
		
        dialogueSpriteTrans.localScale = new Vector3(1f, 0.01f, 1f);
		
        nextBtn.SetActive(false);

        StartCoroutine("ActionDialogueBG");
    }
    /// <summary>
    /// Same as Init, but reads SecondDialogueNumber and sets _bSecondDialogue, which changes what
    /// IndexPlus does after the last line.
    /// </summary>
    public void SecondInit(GameObject go)
    {
		_curIndex = 0;
		_preIndex = -1;

        int arrLength = go.GetComponent<DialogueNum>().charObject.Length;
        if (arrLength >= 1 && go.GetComponent<DialogueNum>().charObject[0] != null)
            firstChar = go.GetComponent<DialogueNum>().charObject[0];
        if (arrLength >= 2 && go.GetComponent<DialogueNum>().charObject[1] != null)
            secondChar = go.GetComponent<DialogueNum>().charObject[1];

        if (firstChar != null)
            firstChar.SetActive(false);
        if (secondChar != null)
            secondChar.SetActive(false);

        _dialogueNum = new int[go.GetComponent<DialogueNum>().SecondDialogueNumber.Length];
        for (int i = 0; i < _dialogueNum.Length; i++)
        {
            _dialogueNum[i] = go.GetComponent<DialogueNum>().SecondDialogueNumber[i];
        }

        _bAction = false;
        _bSecondDialogue = true;
        dialogueSpriteTrans.localScale = new Vector3(1f, 0.01f, 1f);
        nextBtn.SetActive(false);

        StartCoroutine("ActionDialogueBG");
    }
	
	void Update()
	{
		if(_bAction && _curIndex != _preIndex)
		{
			if (firstChar != null)
			{
				// The (UnityEngine.GameObject) suffix is removed from the names so they can match
				// szCharID from the dialogue table.
				firstChar.name = firstChar.name.Replace("(UnityEngine.GameObject)", string.Empty);
			}
			if (secondChar != null)
			{
				secondChar.name = secondChar.name.Replace("(UnityEngine.GameObject)", string.Empty);
			}

            if (_bSecondDialogue)
            {
                // 보스 등장 씬
                if (firstChar != null && string.Compare(GameDefine.dicDialogueInfo[_dialogueNum[_curIndex]].szCharID, firstChar.name) == 0)
                {
                    firstChar.SetActive(true);
                }
                if (secondChar != null)
                {
                    if (string.CompareOrdinal(GameDefine.dicDialogueInfo[_dialogueNum[_curIndex]].szCharID, secondChar.name) == 0 && secondChar != null)
                    {
                        secondChar.SetActive(true);
                    }
                }
            }
            else
            {
                // Intro, StageEnd 씬
                if (firstChar != null && string.Compare(GameDefine.dicDialogueInfo[_dialogueNum[_curIndex]].szCharID, firstChar.name) == 0)
                {
                    firstChar.SetActive(true);
                }
                if (secondChar != null)
                {
                    if (string.CompareOrdinal(GameDefine.dicDialogueInfo[_dialogueNum[_curIndex]].szCharID, secondChar.name) == 0 && secondChar != null)
                    {
                        secondChar.SetActive(true);
                    }
                }
            }

            string _dialogueString = GameDefine.dicDialogueInfo[_dialogueNum[_curIndex]].dialogue;
			
            // The count of visible characters grows with the time since timeStart: at 80 per
            // second, 0.5 seconds shows 40 characters. Once the count passes the line length, the
            // whole line stays on screen, _preIndex catches up and the next button appears.
            int _showLength = (int)((Time.time - timeStart) * textSpeed);

            
            // 텍스트 최대치를 넘지 않았을 경우
            if (_showLength <= _dialogueString.Length)
            {
                dialogueLabel.text = _dialogueString.Substring(0, _showLength);
            }
            else
            {
                dialogueLabel.text = _dialogueString;
                _preIndex = _curIndex;
                nextBtn.SetActive(true);
            }
		}
    }

    IEnumerator ActionDialogueBG()
    {
        float ftime = 0.5f;
        float t = 0f;

        while (t < 1.0f)
        {
            // Each frame lerps from the current scale toward one by the growing t, reaching full
            // size as t nears 1 after about 0.5 seconds.
            dialogueSpriteTrans.transform.localScale = Vector3.Lerp(dialogueSpriteTrans.transform.localScale, Vector3.one, t);
            yield return null;
            t += Time.deltaTime / ftime;
        }
        // Typing begins only now, and its clock starts at the moment the box is fully open.
        _bAction = true;
        timeStart = Time.time;
    }
    public void IndexPlus()
    {
        // Resetting timeStart restarts the reveal from zero characters for the new line; both
        // characters stay hidden until Update shows the speaker.
        _curIndex++;
        timeStart = Time.time;

        nextBtn.SetActive(false);
        if (firstChar != null)
            firstChar.SetActive(false);
        if (secondChar != null)
            secondChar.SetActive(false);

        // 보스 대사가 끝난 경우
        if (_bSecondDialogue)
        {
            if (_curIndex >= _dialogueNum.Length)
            {
                UIManager.Instance.HideUI(UIManager.eUI.UI_Game);
                dialogueLabel.text = string.Empty;
                // Setting both indices to -1 makes them equal, so Update stops changing the label.
                _curIndex = -1;
                _preIndex = -1;

                GameObject _camera = GameObject.FindGameObjectWithTag("MainCamera");
                _camera.GetComponent<GameManager>().GameState = eGameState.End;
            }
        }
        //인게임 대사가 끝난 경우
        else
        {
            if (_curIndex >= _dialogueNum.Length)
            {
                dialogueLabel.text = string.Empty;
                _curIndex = 0;
                _preIndex = -1;

                UIManager.Instance.GetUIComponent<UIGame>().GameStart();
            }
        }
    }
}
