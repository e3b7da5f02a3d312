/*
 * setUp loads the logo textures, places this object at the origin, and gives the slideshow
 * fadeMenuIn as its completion callback. It then disables the component and starts a 0.5 s delay
 * before the slideshow begins. When the slideshow calls back, either the download menu or the
 * fader and main menu are brought in, depending on splitForGooglePlay.
 */
using System.Collections;
using UnityEngine;

public class CUIClarkLogo : MonoBehaviour
{
    public bool forceOBB;
    CUILevelFade menuFade;
    CUIMainMenu mainMenu;
    CUIDownloadMenu downloadMenu;
    CUIImageSlideShow logoSlideShow;

    float logoTimeDelay = 0.5f;
	
    internal void setUp ( CUIManagerMain manager)
    {
	   

        Common.textureManager.loadLogoTexturesFromResources();
        downloadMenu = manager.menuDownload;
        
        menuFade = manager.menuFader;
        mainMenu = manager.menuMain;

        transform.position = new Vector3(0f, 0f, 0f);
        transform.rotation = Quaternion.identity;

        logoSlideShow = GetComponent<CUIImageSlideShow>();
        logoSlideShow.setUp(manager,new GenericCallback(fadeMenuIn));

        // Disabling the component does not stop coroutines, so the delay started next still runs.
        this.enabled = false;
        StartCoroutine(logoDelayTimer());
        
    }

    internal IEnumerator logoDelayTimer()
    {
        yield return new WaitForSeconds(logoTimeDelay);
        logoSlideShow.startSlideshow(1.4f, 2f);
		
    }

    internal void fadeMenuIn()
    {
		// With the split build, only the download menu moves in, and no fade is started.
		if(Common.mainManager.splitForGooglePlay)
		{
			downloadMenu.moveMenuIn(Menu.Intro);

		}
		else
		{
        menuFade.startFadeIn();
        mainMenu.moveMenuIn(Menu.Intro);
		}
     }
}
