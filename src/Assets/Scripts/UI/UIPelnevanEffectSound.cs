/*
 * Plays the sound chosen in _eSoundType through SFXController whenever OnOneShot is called.
 */
using UnityEngine;

public class UIPelnevanEffectSound : MonoBehaviour
{
    public SFXController.eSoundType _eSoundType = SFXController.eSoundType.Push;

    public void OnOneShot()
    {
        SFXController.Instance.PlayInteractionSound(_eSoundType);
    }
}
