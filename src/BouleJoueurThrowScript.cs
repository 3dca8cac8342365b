/*
 * Turns the player's swipe into a throw and follows the ball, using the same step values as the
 * computer script. Update moves step 1 to 2, LateUpdate reads touches while step is 2, and Update
 * tracks the ball in step 3 until it sleeps. A touch's start point and time, the positions sampled
 * while it moves and its end point set the ball's lateral start, sideways speed, forward speed and
 * a later curve. When the ball rests, the camera is restored, the crowd reacts to the ball's
 * distance from the cochonet and CochonetScript.mstep is set to 5.
 */
using UnityEngine;
using System.Collections;


public class BouleJoueurThrowScript : MonoBehaviour {
	private GameObject bouleJoueur;
	private Rigidbody bj;
	private float throwForceX;
	private float throwForceY;
	private float throwForceZ;
	private float bx;
	private float by;
	private float bt;
	private float ex;
	private float ey;
	private float et;
	public static int n=0;
	private float rotx=0;
	private GUISkin mySkin;
	private bool lift;
	private bool outside;
	private bool touchBegan;

	
	/// <summary>
	/// These hold the swipe positions sampled on each Moved phase and are cleared at each new
	/// touch. The middle sample aims the throw, and the gap from the middle to the last x sample
	/// curves it.
	/// </summary>
	private ArrayList bxarray=new ArrayList();
	private ArrayList byarray=new ArrayList();
	private float oldx=20;
	private int frameFreq = 30;
	public static int step=0;
	public static float myTime;
	public int hratio;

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


		
		bouleJoueur = Resources.Load("joueur")as GameObject;

		oldx=20;

		// hratio is 30 at any screen height; it scales the divisor of the forward speed.
		if (Screen.height>500) {
			hratio=30;
		} else {
			hratio=30;
		}

		applauselow = (AudioClip)Resources.Load("applauselow");
		applausehi = (AudioClip)Resources.Load("applausehi");
		hoo = (AudioClip)Resources.Load("hoo");
		pointeoutire = (AudioClip)Resources.Load("pointeoutire");
	}

	void playOnce(AudioClip clip,float volume) {
		if (MenuScript.soundfx) {
			GameObject g=new GameObject("audioonce");
			AudioSource source = (AudioSource)g.AddComponent("AudioSource");
			source.volume=volume;
			source.PlayOneShot(clip);
			Destroy(g,clip.length);
		}
	}

	
	/// <summary>
	/// LateUpdate runs after Update in the same frame, so a step set to 2 there is seen here at
	/// once.
	/// </summary>
	void LateUpdate ()
	{	
		if (step==2) {

		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				
				touchBegan=true;

				bx=touch.position.x;
				by=touch.position.y;
				bt=Time.time;
				bxarray.Clear();
				byarray.Clear();
			} 

			if (touchBegan && touch.phase == TouchPhase.Moved) {
				bxarray.Add(touch.position.x);
				byarray.Add(touch.position.y);
			}

			if (touchBegan && touch.phase == TouchPhase.Ended) {
				ex=touch.position.x;
				ey=touch.position.y;
				et=Time.time;

				// The aim point is the middle sample, or the end point if the touch never moved.
				int c=bxarray.Count/2;
				float aimx;
				float aimy;

				if (bxarray.Count>0) {
				aimx=(float)bxarray[c];
				aimy=(float)byarray[c];
				} else {
					aimx=ex;
					aimy=ey;
				}

				// Only upward drag counts; a downward drag clamps to 0 and still throws, with the
				// minimal +2 drag.
				float dragy=aimy-by;
				if (dragy<0) {
					dragy=0;
				}
				// Screen.width/30 is integer division; on a width of 320 it gives 10, so a
				// 50-pixel sideways drift gives a z speed of 5.
				throwForceZ=(aimx-bx)/(Screen.width/30);
				// Longer, quicker swipes throw farther. A 200-pixel drag in 0.4 s gives
				// -(202)/((0.2+0.1)*30) ≈ -22.4, and the 0.1 keeps the divisor above zero for an
				// instant swipe.
				throwForceX=(float)(-(dragy+2)/(((et-bt)/2+0.1)*hratio));
				// bx is normalised to a fraction of the screen width so that createBoule can turn
				// it into a lateral position.
				bx=bx/Screen.width;
				createBoule ();
				step=3;
				lift=true;
				touchBegan=false;
				throwd=0;
			} 
		}


		
		}

	}

	
	void Update ()
	{	
		GameObject go=GameObject.Find("boule_joueur"+n);
		if (step==3 && go!=null && go.rigidbody.IsSleeping()) {
			SoundScript.stop();
			BouleJoueurThrowScript.step=0;
			outside=false;
			CochonetScript.mstep=5;
			GameObject.FindWithTag("MainCamera").transform.Rotate(-rotx,0,0);
			GameObject.FindWithTag("MainCamera").transform.position=new Vector3(30,10,0);
			rotx=0;
			oldx=0;
			bxarray.Clear();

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
			if (go!=null && go.transform.position.z<-12 || go.transform.position.z>12 || go.transform.position.x<-67) {
				outside=true;
			}
			if (go!=null) {
				if (go.transform.position.y<-10 && lift) {
					if (bxarray.Count>0) {
						// Below y -10, a single sideways push is applied from the
						// middle-minus-last x sample, scaled by the x velocity; a swipe with no
						// samples gets no curve.
						float lastx=(float)bxarray[bxarray.Count-1];
						float midx=(float)bxarray[(int)(bxarray.Count*0.5f)];
						go.rigidbody.AddForce(0,0,(midx-lastx)*go.rigidbody.velocity.x*0.3f);
					}
					lift=false;
				}

			}
			// The camera follows and tilts exactly as in the computer's throw, summing the tilt in
			// rotx so the rest branch can undo it.
			if (Mathf.Abs(go.transform.position.x-oldx)!=0) {
				GameObject.FindWithTag("MainCamera").transform.position=new Vector3((float)(35+((go.transform.position.x-20)*0.8)),10,0);
				GameObject.FindWithTag("MainCamera").transform.Rotate((oldx-go.transform.position.x)/5,0,0);
				rotx+=((oldx-go.transform.position.x)/5);

			}

			oldx=go.transform.position.x;
		}

		
		if (step==1) {
			step=2;

		}
	}
	
	void createBoule()
	{
		// n is incremented before naming, so Update and the computer script find the new ball
		// under the current n.
		n=n+1;
		
		GameObject go=(GameObject)Instantiate(bouleJoueur, new Vector3(0,0,0), transform.rotation);
		go.AddComponent("SoundScript");
		bj=(Rigidbody)go.GetComponent("Rigidbody");
		// The touch x becomes a lateral z in twentieths of the screen width from centre, spanning
		// -10..10; on a width of 320, a touch at 240 gives (240-160)/16 = 5.
		bj.transform.position=new Vector3(bj.transform.position.x,bj.transform.position.y,(bx*Screen.width-(Screen.width/2))/(Screen.width/20));
		bj.name="boule_joueur"+n;
		bj.rigidbody.velocity=transform.TransformDirection(new Vector3(throwForceX,throwForceY,throwForceZ));
		
	}
	
	void OnGUI() {

		if (iPhoneSettings.screenOrientation!=iPhoneScreenOrientation.Portrait) {
			iPhoneSettings.screenOrientation=iPhoneScreenOrientation.Portrait;
		}

		int width=Screen.width/2;
		int height=Screen.height/2;
		
		
		GUI.skin=mySkin;



		// This prompt shows while the script waits for the player's swipe.
		if (step==2) {
			GUI.Label(new Rect(width-150,height+60,300,40),"Player throws");
		}
		if (outside) {
			GUI.Label(new Rect(width-150,height-20,300,40),"outside");
		}
	}
}
