/*
 * Restarts every child particle system as non-looping whenever the object is enabled, if
 * resetOnAwake is set, and can also stop them all.
 */
using UnityEngine;

public class ParticleReset : MonoBehaviour {
    
    /// <summary>
    /// When set, inactive children are included, and Reset switches their GameObjects on while Stop
    /// switches them off.
    /// </summary>
    public bool includeInActive;

    public bool resetOnAwake = true;

    void OnEnable() {
        if( resetOnAwake ) {
            Reset();
        }
    }

    public void Reset() {
        
        var psList = GetComponentsInChildren<ParticleSystem>( includeInActive );

        foreach( var ps in psList ) {

            if( includeInActive ) ps.gameObject.SetActive( true );

            ps.loop = false;
            ps.Play( true );
        }
    }

    public void Stop() {

        var psList = GetComponentsInChildren<ParticleSystem>( includeInActive );

        foreach( var ps in psList ) {

            if( includeInActive ) ps.gameObject.SetActive( false );

            ps.loop = false;
            ps.Stop();
            
        }

    }

}
