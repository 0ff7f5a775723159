/*
 * Relays press, release, hover-while-pressed and exit on this object's collider to UnityEvents set
 * in the Inspector. state_flg marks a press that began here and has not yet been released or left.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventTrigger : MonoBehaviour {
    
    [SerializeField]
    private UnityEvent On_Press;
    [SerializeField]
    private UnityEvent On_Release;
    [SerializeField]
    private UnityEvent On_Hold;
    [SerializeField]
    private UnityEvent On_Exit;

    private bool state_flg;

    private void OnMouseDown()
    {
        if(!state_flg)state_flg = true;
        On_Press.Invoke();
    }

    private void OnMouseUp()
    {
        if(state_flg)state_flg = false;
        On_Release.Invoke();
    }

    private void OnMouseOver()
    {
        // Fires on every call while the cursor stays over a pressed object; after an exit it stays
        // silent until a new press.
        if(state_flg)On_Hold.Invoke();
    }

    private void OnMouseExit()
    {
        if(state_flg){
            state_flg = false;
            On_Exit.Invoke();
        }
    }
}
