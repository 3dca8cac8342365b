/*
 * Runs the computer opponent's throw as a small state machine on the static step. Step 1 waits one
 * frame. Step 2 picks a target, adds noise scaled by the level and spawns a ball. Step 3 follows
 * the ball with the camera until it sleeps. The target is the cochonet's lateral position nudged
 * away from balls already lying there, or, by chance, a player ball near the cochonet to knock
 * out. The static n counts spawned balls so each one can be found by the name createBoule gives
 * it, and the player script's static n is read to scan the player's balls.
 */
using UnityEngine;
using System;

public class BouleComputerThrowScript : MonoBehaviour {
	private GameObject bouleComputer;
	private Rigidbody bc;
	private float throwForceX;
	private float throwForceY;
	private float throwForceZ;
	private float tz;
	private float tzforce;
	private float bx;
	private float by;
	private float ex;
	private float ey;
	private float rotx;
	public static int n=0;
	private GUISkin mySkin;
	private bool outside;
	private bool lift;
	private float oldx=20;
	private int frameFreq = 30;
	private float level;
	public static int step=0;
	public static float myTime;
	private string player2name;

	private AudioClip applauselow;
	private AudioClip applausehi;
	private AudioClip hoo;
	private AudioClip pointeoutire;

	private int throwd=0;

	void Start () {
		if (Screen.width<640) {
			mySkin=Resources.Load("mySkin_s") as GUISkin;
		} else {
			mySkin=Resources.Load("mySkin") as GUISkin;
		}

	
		
		bouleComputer = Resources.Load("comp")as GameObject;

		oldx=20;

		// The level arrives as a percentage. As a 0..1 fraction it drives the noise factor
		// 1.1-level, so level 100 keeps 0.1 of the random spread and level 0 keeps 1.1 of it.
		level=CochonetScript.level/100f;
		player2name=iPhoneSettings.model;

		applauselow = (AudioClip)Resources.Load("applauselow");
		applausehi = (AudioClip)Resources.Load("applausehi");
		hoo = (AudioClip)Resources.Load("hoo");
		pointeoutire = (AudioClip)Resources.Load("pointeoutire");
	}

	/// <summary>
	/// Plays the clip on a throwaway object that is destroyed once the clip's length has passed;
	/// nothing plays while MenuScript.soundfx is off.
	/// </summary>
	void playOnce(AudioClip clip,float volume) {
		if (MenuScript.soundfx) {
			GameObject g=new GameObject("audioonce");
			AudioSource source = (AudioSource)g.AddComponent("AudioSource");
			source.volume=volume;
			source.PlayOneShot(clip);
			Destroy(g,clip.length);
		}
	}

	void Update ()
	{	
		// Finds the latest computer ball by the name createBoule gave it, which ends in the
		// current n.
		GameObject go=GameObject.Find("boule_computer"+n);
		if (step==3 && go.rigidbody.IsSleeping()) {
			SoundScript.stop();
			BouleComputerThrowScript.step=0;
			outside=false;
			// Once the ball rests, the turn ends: step returns to 0 and CochonetScript.mstep is
			// set to 5.
			CochonetScript.mstep=5;
			// Undoes every camera tilt summed in rotx during the flight, so the view returns to
			// its starting angle.
			GameObject.FindWithTag("MainCamera").transform.Rotate(-rotx,0,0);
			GameObject.FindWithTag("MainCamera").transform.position=new Vector3(30,10,0);
			rotx=0;
			oldx=20;

			// The rest distance to the cochonet picks the crowd reaction: under 3 loud applause,
			// under 7 soft applause, over 15 a jeer, and from 7 to 15 no sound.
			float d=Vector3.Distance(go.transform.position,GameObject.Find("cochonet").transform.position);
			if (d<3) {
				playOnce(applausehi,0.7f);
			} else if (d<7) {
				playOnce(applauselow,0.7f);
			} else if (d>15) {
				playOnce(hoo,0.7f);
			}
				
		}
		
		if (step==3) {
		
			
			if (go!=null)
			if (go.transform.position.y<-10 && lift) {
				
				go.rigidbody.AddForce(0,0,-tzforce*go.rigidbody.velocity.x*3);
				lift=false;
			}
			if (go!=null)
			if (go.transform.position.x-oldx!=0) {
					GameObject.FindWithTag("MainCamera").transform.position=new Vector3((float)(35+((go.transform.position.x-20)*0.8)),10,0);
					GameObject.FindWithTag("MainCamera").transform.Rotate((oldx-go.transform.position.x)/5,0,0);
					rotx+=((oldx-go.transform.position.x)/5);
				
			}
			oldx=go.transform.position.x;
			if (go!=null && go.transform.position.z<-12 || go.transform.position.z>12 || go.transform.position.x<-67) {
				outside=true;
			}

			
		} 
		
		
		if (step==2) {
			// The aim starts at the cochonet's z. Any ball whose z rounds to within 0.5 of the aim
			// moves the aim 4 units toward the centre line. Balls are checked in order, so a shift
			// can land on a later ball and shift again, but earlier balls are not rechecked.
			tz=GameObject.Find("cochonet").rigidbody.position.z;
			GameObject boule;

			for(int i=1;i<=n;i++) {
					boule=GameObject.Find("boule_computer"+i);
					
				if (boule!=null)
					if (Mathf.Round(Mathf.Abs(boule.rigidbody.position.z-tz))<0.5f){

						if (tz>0) {
							tz=tz-4;
						} else {
							tz=tz+4;
						}
					}
			}
			for(int i=1;i<=BouleJoueurThrowScript.n;i++) {
					boule=GameObject.Find("boule_joueur"+i);
					
					if (boule!=null)
					if (Mathf.Round(Mathf.Abs(boule.rigidbody.position.z-tz))<0.5f){

						if (tz>0) {
							tz=tz-4;
						} else {
							tz=tz+4;
						}
					}
			}
				
			// The aim is kept within -10..10 laterally.
			if(tz>10) {
				tz=10;
			}
			if(tz<-10) {
				tz=-10;
			}

			// Forward speed grows with the cochonet's distance; a cochonet at x -40 gives 5 +
			// (-60)*0.43 = -20.8.
			throwForceX=(float)(5+(GameObject.Find("cochonet").rigidbody.position.x-20)*0.43);
			
			// tzforce is the cochonet's z minus the aim, the gap the later curve works with.
			tzforce=-(tz-GameObject.Find("cochonet").rigidbody.position.z);

			lift=true;
			tzforce+=(float)(UnityEngine.Random.Range(-4f,4f)*(1.1-level));
			throwForceZ=(float) (UnityEngine.Random.Range(-5f,5f)*(1.1-level));
			throwForceX+=(float) (UnityEngine.Random.Range(-8f,8f)*(1.1-level));
			
			for(int i=1;i<=BouleJoueurThrowScript.n;i++) {

				boule=GameObject.Find("boule_joueur"+i);
				
				if (boule!=null) {
					float d=Vector3.Distance(boule.transform.position,(GameObject.Find("cochonet").transform.position));

					// Range on ints excludes the upper bound, so each player ball within 5 of the
					// cochonet gets a 1 in 4 chance, and a later match overrides an earlier one.
					// The shot then aims straight at that ball with the stronger 0.63 factor, half
					// the noise and no curve.
					if (d<5 && UnityEngine.Random.Range(0,4)==2) {
						playOnce(pointeoutire,0.7f);
						tz=boule.rigidbody.position.z;
						throwForceX=(float)(5+(boule.rigidbody.position.x-20)*0.63);
						throwForceZ=(float) (UnityEngine.Random.Range(-2.5f,2.5f)*(1.1-level));
						throwForceX+=(float) (UnityEngine.Random.Range(-4f,4f)*(1.1-level));

						lift=false;
					}

				}
			}

			createBoule ();
			step=3;
			throwd=0;
		}
		
		
		if (step==1) {
			step=2;
		}
	}
	
	void createBoule()
	{
		// n is incremented before naming, so the new ball's name matches what Update looks up.
		n=n+1;
		
		// The ball spawns at lateral position tz, and its velocity is expressed in this object's
		// local axes.
		GameObject go=(GameObject)Instantiate(bouleComputer, new Vector3(0,0,tz), transform.rotation);
		go.AddComponent("SoundScript");
		bc=(Rigidbody)go.GetComponent("Rigidbody");
		bc.name="boule_computer"+n;
		bc.rigidbody.velocity=transform.TransformDirection(new Vector3(throwForceX,throwForceY,throwForceZ));
		

		
	}
	
	void OnGUI() {

		// Portrait orientation is reapplied on every GUI pass.
		if (iPhoneSettings.screenOrientation!=iPhoneScreenOrientation.Portrait) {
			iPhoneSettings.screenOrientation=iPhoneScreenOrientation.Portrait;
		}

		int width=Screen.width/2;
		int height=Screen.height/2;

		GUI.skin=mySkin;


		if (outside) {
			GUI.Label(new Rect(width-150,height-20,300,40),"outside");
		}
	}
	
}
