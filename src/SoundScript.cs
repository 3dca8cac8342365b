/*
 * Plays collision sounds for the object it is attached to, only while MenuScript.soundfx is on.
 * Touching an object tagged sol… plays a rolling clip, and hitting one named boule… plays an
 * impact clip whose volume follows impact speed.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour {

	
	private AudioClip boulequiroule;

	/// <summary>
	/// Static, so all instances share them, and each Start replaces them with new sources.
	/// </summary>
	private static AudioSource source1;
	private static AudioSource source2;
	private AudioClip choc;

	private GameObject go1;
	private GameObject go2;
	
	
	
	// Use this for initialization
	void Start ()
	{
		boulequiroule = (AudioClip)Resources.Load ("boulequiroule");
		go1  = new GameObject("boulequiroule");
		source1 = go1.AddComponent("AudioSource") as AudioSource;
		source1.volume = 0.6f;
		
		choc = (AudioClip)Resources.Load ("entrechoc");
		go2  = new GameObject("entrechoc");
		source2 = go2.AddComponent("AudioSource") as AudioSource;
		source2.volume = 0.6f;
	}
	
	void OnCollisionEnter( Collision collision ) {


        if(MenuScript.soundfx){
        	if(collision.gameObject.tag.StartsWith("sol")){
				source1.PlayOneShot(boulequiroule);
			}
			// si la boule de petanque frappe une autre boule de petanque ou le cochonnet
			if(collision.gameObject.name.StartsWith("boule")){
				// AudioSource clamps volume to 0–1, so any relative speed of 1 or more plays at
				// full volume.
				source2.volume = collision.relativeVelocity.magnitude;
				source2.PlayOneShot(choc);
			}
        }
		
	}
	
	
	/// <summary>
	/// Stops the rolling sound only when effects are on and it is playing.
	/// </summary>
	public static void stop(){
		if(MenuScript.soundfx && source1.isPlaying) source1.Stop();
	}
	
	
}
