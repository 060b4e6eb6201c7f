/*
 * Shows the first nIncludeVisibleIndex sprites of _arrBarSprite and hides the rest. For example, 3
 * with five sprites shows indices 0 to 2, and 0 or less hides all of them.
 */
using UnityEngine;

public class UIPelnevanBar : MonoBehaviour
{
    public UISprite[] _arrBarSprite = null;

    //PublicFunction
    public void SetVisibleBar(int nIncludeVisibleIndex)
    {
        for (int i = 0; i < _arrBarSprite.Length; i++)
        {
            if (i < nIncludeVisibleIndex)
            {
                NGUITools.SetActive(_arrBarSprite[i].gameObject, true);
            }
            else
            {
                NGUITools.SetActive(_arrBarSprite[i].gameObject, false);
            }
        }
    }
}
