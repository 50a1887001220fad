/*
 * When activated, shows only the target child under root: every child is deactivated first, then
 * only the child matching target is switched back on.
 */
using UnityEngine;

public class MenuContext : MonoBehaviour {
    
    public GameObject target;
    public GameObject root;

    void OnActivate(bool activate) {

        if(!activate) return;

        ChangeContext();

    }

    public void ChangeContext() {

        foreach( Transform child in root.transform ) {

            child.gameObject.SetActive( false );

        }

        // If target is not a direct child of root, every child stays hidden.
        foreach( Transform child in root.transform ) {

            if( child.gameObject == target ) {

                child.gameObject.SetActive( true );

            }

        }
        
    }

}
