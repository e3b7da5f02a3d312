/*
 * renderOn and renderOff show or hide this object's renderer. The component disables itself in
 * Awake, and both calls enable it again.
 */
using UnityEngine;

public class UtilitySwitchMeshRenderer : MonoBehaviour
{
    internal void Awake()
    {
        this.enabled = false;
    }

    public void renderOn()
    {
        this.enabled = true;
        this.renderer.enabled = true;
    }

    public void renderOff()
    {
        this.enabled = true;
        this.renderer.enabled = false;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
