/*
 * Provides a base for NPC behaviours in which every method is virtual and empty. Callers such as
 * NPCActionTrigger can send any command to any NPC, and commands a subclass does not override do
 * nothing.
 */
using UnityEngine;

public class NPCNarratablePattern : MonoBehaviour {

    public virtual void setNarrated(bool narrated) { }

    public virtual void passNarrationEvent(NPCNarrativeBehaviour narrativeBehaviour, GenericCallback callback) { }

    public virtual void completeNarrativeBehaviour() { }

    public virtual void clearCallbacks() { }

    public virtual void setTalking(bool talking) { }

    public virtual void setDancing() { }

    public virtual void setGesture(int gestureNumber) { }

    public virtual void setShaking() { }

    public virtual void setIdle() { }

    public virtual void deactivate() { }

    public virtual void removeFromScene() { }

    public virtual void bringIntoScene(bool andActivate) { }

}
