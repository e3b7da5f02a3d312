/*
 * On Awake, moves the menu audio manager's object under audioCam_trans and onto its position, so
 * sound is heard from that camera. Common.mainManager and its menuAudioManager must already exist
 * at that point.
 */
using UnityEngine;

public class CUIAudioCutHelper : MonoBehaviour
{
    CUIManagerMain mainManager;
    CUIAudioManager audioManager;
    public Transform audioCam_trans;
	Transform audioListener_trans;
	
	void Awake () {
		
        mainManager = Common.mainManager;
        audioManager = mainManager.menuAudioManager;
        audioListener_trans = audioManager.gameObject.transform;
        audioListener_trans.parent = audioCam_trans;
        audioListener_trans.position = audioCam_trans.position;
    }
}
