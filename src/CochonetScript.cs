/*
 * Runs one match of a ball game in which a small target ball named "cochonet" is thrown first,
 * then each side throws balls at it. Update polls the shared static phase counters every frame.
 * mstep tracks the match and step tracks the target ball. The target is thrown from a touch swipe
 * or a random force, and the camera follows it while it rolls. Control then passes to
 * BouleComputerThrowScript and BouleJoueurThrowScript through their static step and myTime, and
 * both are read back through their n counts. newRound scores each round by distance to the target,
 * nextRound clears the pitch and settles the rank, and OnGUI draws labels from the same counters.
 */
using UnityEngine;
using System.Collections;

public class CochonetScript : MonoBehaviour
{
   /// <summary>
   /// Balls each side gets per round; newGame and nextRound copy these into cshoot and pshoot.
   /// </summary>
   public static int ncshoot;
   public static int npshoot;
   /// <summary>
   /// Target-ball phase: 1 waiting for a throw, 2 rolling, 4 too short, 5 out of bounds, 100
   /// exiting.
   /// </summary>
   public static int step = 1;
   /// <summary>
   /// Match phase: -11 intro, -10 reset, 0 target throw, 1 computer ball, 2 player ball, 5 pick
   /// next thrower, 6 round result, 10 game over, 100/101 leaving.
   /// </summary>
   public static int mstep = -100;
   int cshoot;
   int pshoot;
   bool cturn; 
   private GameObject cochonet_prefab;
   private Rigidbody cochonet;
   float throwForceX = 0f;
   float throwForceY = 0f;
   float throwForceZ = 0f;
   private float bx;
   private float by;
   private float ex;
   private float ey;
   private float et;
   private float bt;
   public static int level;
   int n = 0;
   /// <summary>
   /// Total camera pitch added while following the target, so Rotate(-rotx) can undo it on reset.
   /// </summary>
   float rotx = 0;
   private bool outside = false;
   private bool tooshort = false;
   /// <summary>
   /// Target x on the previous frame; used for the camera rotation delta and set to 0 on each
   /// reset.
   /// </summary>
   private float oldx = 20f;
   private bool firstShot = true;
   private bool newgame;
   private GUISkin mySkin;
   private bool lift = false;
   private bool touchBegan = false;
   private bool pwinner;

   /// <summary>
   /// Points scored in the round just settled by newRound, shown with the round winner.
   /// </summary>
   private int sc;
   
   static bool pturn;
   static int pscore;
   static int cscore;
   /// <summary>
   /// Side holding the closest ball: 1 player, 2 computer, 0 none; drives the "leads" label.
   /// </summary>
   static int leader;
   /// <summary>
   /// Timestamp for the 2 to 4 second delays between phases; reset at every phase change that
   /// waits.
   /// </summary>
   static float myTime;
   static bool csleeping = false;
   private int frameFreq = 30;
   public static bool btgame;
   public static bool upgraded;
    private string player2name;
   /// <summary>
   /// X positions of every Moved touch sample from the current swipe; cleared when a new touch
   /// begins.
   /// </summary>
   private ArrayList bxarray = new ArrayList();
   public static int rank = 0;
   string winnerphrase;
   public static int winscore;
   string rankphrase;
   /// <summary>
   /// Divisor scale for the forward throw force; a larger value means weaker throws for the same
   /// swipe.
   /// </summary>
   public int hratio;
   private AudioClip mercigale;
   private int throwd =0;
   void Start()
   {
        AdMobAndroid.requestInterstital("ca-app-pub-0000000000000000/0000000000");
        // Prefab for the target ball, instantiated once per throw by createBoule.
        cochonet_prefab = Resources.Load("main") as GameObject;
              // Narrow screens get a smaller GUI skin; the same 640 px threshold picks the larger
              // layout in OnGUI.
              if(Screen.width < 640)
              {
                     mySkin = Resources.Load("mySkin_s") as GUISkin;
              }
              else
              {
                     mySkin = Resources.Load("mySkin") as GUISkin;
              }
              // Start puts mstep at -10 and newgame at true, so the first Update runs newGame.
              // newGame moves mstep to -11 before the -10 check, and the challenge label therefore
              // shows for 2 seconds before play starts.
              oldx = 0f;
              mstep = -10;
              newgame = true;
              // With pturn false at start, the computer throws the first target.
              pturn = false;
              firstShot = true;
        
              player2name= iPhoneSettings.model; 
              if(Screen.height > 500)
              {
					 hratio= 30;
	          }
	          else
	          {
					 hratio= 30;
	          }
	      
              mercigale = (AudioClip)Resources.Load("mercigale");
              // The clip loops, so this track plays for as long as its audio object exists.
              playAudio(mercigale, 0.4f, true);
   }
   /// <summary>
   /// Plays a clip only when MenuScript.soundfx is on. Each call creates its own GameObject
   /// carrying an AudioSource.
   /// </summary>
   void playAudio(AudioClip clip, float volume, bool loop)
   {
        if (MenuScript.soundfx)
        {
           GameObject audioObject = new GameObject("audio");
           AudioSource audio = (AudioSource)audioObject.AddComponent("AudioSource");
           audio.clip = clip;
           audio.volume = volume;
           audio.loop = loop;
           audio.Play();
        }
    }
    
    void Update()
    {
       if(Time.frameCount%frameFreq == 0)
       {
            System.GC.Collect();
        }
        
           
        // Exit sets mstep to 100; setting 101 right after loading stops the load from repeating on
        // later frames.
        if(mstep == 100)
        {
               Application.LoadLevel("menu_scene");
               mstep = 101;
        }
        if(!btgame)
        {
           // Swipe input is read only while the player owes a target throw: mstep 0, step 1 and
           // pturn.
           if (mstep == 0 && step == 1 && pturn ) {
                foreach(Touch touch in Input.touches)
                {
                   if (touch.phase == TouchPhase.Began)
                   {
                      touchBegan = true;
                      bx = touch.position.x;
                      by = touch.position.y;
                      bt = Time.time;
                      bxarray.Clear();
                   }
                   if (touchBegan && touch.phase == TouchPhase.Moved) {
                       bxarray.Add(touch.position.x);
                   
                   }
                   if (touchBegan && touch.phase == TouchPhase.Ended) {
                      Debug.Log("touch ended");
                      ex = touch.position.x;
                      ey = touch.position.y;
                      et = Time.time;

                      // Aim is taken a quarter of the way through the drag samples. With 8 samples
                      // it is index 2, which favours the early direction of the swipe over where
                      // the finger ended.
                      int position = bxarray.Count/4;
                    
                      float aimx;
                      if(bxarray.Count > 0)
                      {
                              aimx = (float)bxarray[position];
                      }
                      else
                      {
                              aimx = bx;
                      }
                      // A downward drag is clamped to 0, so it still throws, with the minimum
                      // force -2/((duration+0.1)*hratio).
                      float dragy= ey-by;
                      if(dragy < 0)
                      {
                         dragy = 0;
                      }
                      // Screen.width / 30 is integer division. For width 960 the divisor is 32, so
                      // aiming 64 px sideways gives throwForceZ 2.
                      throwForceZ = (aimx-bx) / (Screen.width / 30);
                      // Negative X is down the pitch, and faster swipes throw further. For
                      // example, dragging 298 px up in 0.4 s gives -(300)/(0.5*30) = -20.
                      throwForceX = (float)(-(dragy+2)/((et - bt + 0.1) * hratio));
                      // bx becomes a 0..1 fraction of the screen width, which createBoule turns
                      // into a starting z.
                      bx = bx / Screen.width;
                      createBoule();
                      // Moving to step 2 ends swipe handling and starts the rolling, camera and
                      // bounds checks below.
                      step = 2;
                      lift = true;
                      touchBegan = false;
                      outside = false;
                      tooshort = false;
                      throwd = 0;
                   }
                }
                
          }
           if(newgame)
           {
                newGame();
           }
           // The -10 reset state always advances to 0/1 on the next pass, so every round restarts
           // with a target throw.
           if (mstep == -10)
           {
               mstep = 0;
               step = 1;
           }

           // Computer-ball phase. If the computer has no balls left, play passes to the player, or
           // the round is scored once both are empty. Otherwise one ball is spent and
           // BouleComputerThrowScript is started.
           if (mstep == 1 && step != 5)
           {
                   if(cshoot == 0)
                   {
                          if(pshoot == 0)
                          {
                                newRound();
                          }
                          else
                          {
                             mstep = 2;
                          }
                   }
                   else
                   {
                        cshoot--;
                        BouleComputerThrowScript.step = 1;
                        BouleComputerThrowScript.myTime = Time.time;
                        // No branch of this script handles mstep -1, so it stays idle until mstep
                        // is changed from outside this method.
                        mstep = -1;
                   }
           }
                   
           // Mirror of the computer phase, for the player's balls through BouleJoueurThrowScript
           // and mstep -2.
           if (mstep == 2)
                {
                        if(pshoot == 0)
                        {
                            if(cshoot == 0)
                            {
                                    newRound();
                            }
                            else
                            {
                               mstep = 1;
                            }
                        }
                        else
                        {
                                pshoot--;
                                BouleJoueurThrowScript.step = 1;
                                BouleJoueurThrowScript.myTime = Time.time;
                                mstep = -2;
                        }
                }          
                   
           if (mstep == 0) {
               if (step == 1 && !pturn) {
                   // The computer's target throw is random: sideways force -6..5 and forward force
                   // -26..-35 (integer Random.Range excludes the maximum), always from the centre.
                   throwForceZ = Random.Range(-6, 6);
                   throwForceX = -Random.Range(26, 36);
                   bx = 0.5f;
                   createBoule();
                   step = 2;
                   GameObject.FindWithTag("MainCamera").transform.position = new Vector3(30, 10, 0);
                   GameObject.FindWithTag("MainCamera").transform.Rotate(-rotx, 0, 0);
                   rotx = 0f;
                   oldx = 0f;
                   outside = false;
                   lift = false;
                   throwd = 0;
               }
              // Once the target rests, x above -10 means it did not travel far enough. The throw
              // is then voided and the turn passes to the other side.
              if (step == 2 && cochonet.rigidbody.IsSleeping()) {
                   SoundScript.stop();
                   GameObject.FindWithTag("MainCamera").transform.position = new Vector3(30, 10, 0);
                   GameObject.FindWithTag("MainCamera").transform.Rotate(-rotx, 0, 0);
                   rotx = 0f;
                   oldx = 0f;
                   if(cochonet.rigidbody.position.x > -10f)
                   {
                           tooshort = true;
                           step = 4;
                           myTime = Time.time;
                           pturn = !pturn;
                            
                   }
                   else
                   {
                           // Whoever threw the target throws the first ball: mstep 1 for the
                           // computer, mstep 2 for the player.
                           if(!pturn)
                           {
                                   mstep = 1;
                           }
                           else
                           {
                                   mstep = 2;
                           }
               }
               }
               if (step == 2 && !cochonet.rigidbody.IsSleeping()) {   

                  // The target is out when |z| > 12 or x < -67. Step 5 then voids the throw after
                  // a 2 second pause.
                  if (cochonet.transform.position.z < -12 || cochonet.transform.position.z > 12 || cochonet.transform.position.x < -67)
                  {
                     outside = true;
                     step = 5;
                     myTime = Time.time;
                  }
                  if(cochonet != null)
                  {
                     if (cochonet.rigidbody.position.y < -12f || Mathf.Abs(cochonet.rigidbody.position.z - oldx) < -50.0f) {
     
                         cochonet.rigidbody.Sleep();
                        }
                  }
                  // Once the target drops below y -10, a single sideways force is applied from the
                  // swipe's curve. The swipe's middle x minus its last x, times forward velocity /
                  // 4, lets a curved swipe bend the roll.
                  if (cochonet.transform.position.y < -10f && lift) {
                      if(bxarray.Count > 0)
                      {
                              float lastx = (float)bxarray[bxarray.Count-1];
                              float midx = (float)bxarray[(int)(bxarray.Count*0.5)];
                              cochonet.rigidbody.AddForce(0.0f, 0f, (midx - lastx) * cochonet.rigidbody.velocity.x / 4.0f);
                      }
                      lift = false;
                  }
                  if(cochonet.transform.position.x - oldx != 0)
                  {
                          // The camera trails the target along x at 0.8 scale. It tilts by a fifth
                          // of each frame's x movement, so moving from 0 to -5 adds 1 degree, and
                          // rotx records the tilt.
                          GameObject.FindWithTag("MainCamera").transform.position = new Vector3((float)(35+(cochonet.rigidbody.position.x-20f)*0.8),10,0);
                          GameObject.FindWithTag("MainCamera").transform.Rotate((oldx- cochonet.transform.position.x)/5.0f, 0, 0);
                          rotx += (oldx- cochonet.transform.position.x)/5.0f;
                  }

                  oldx = cochonet.transform.position.x;

               }
           }

           // mstep 5 is resolved immediately: findCloser returns 1 or 2, which becomes the next
           // ball phase.
           if (mstep == 5) {
                   mstep = findCloser();
                   myTime = Time.time;
                   firstShot = false;
          }
           

           // Too-short target: after 2 seconds the pitch is cleared. pturn was already flipped
           // when the target stopped.
           if (step == 4 && Time.time > myTime + 2f) {
               nextRound();
               Debug.Log("callled");
               tooshort = false;
           }

           if (mstep == -11 && Time.time > myTime + 2f) {
               mstep = -10;
           }
           
           // Out-of-bounds target: after 2 seconds the pitch and camera are reset and the turn
           // flips, so the other side rethrows.
           if (step == 5 && Time.time > myTime + 2f) {
               nextRound();
               Debug.Log("callled");
               outside = false;
               GameObject.FindWithTag("MainCamera").transform.position = new Vector3(30, 10, 0);
               GameObject.FindWithTag("MainCamera").transform.Rotate(-rotx, 0, 0);
               rotx = 0f;
               oldx = 0f;
               pturn = !pturn;
           }
           if (mstep == 6 && Time.time > myTime + 2f) {
               nextRound();
           }
           // Game over: the win or loss phrase stays up for 3 seconds, then the balls are cleared
           // and the menu loads.
           if (mstep == 10 && Time.time > myTime + 3f) {
               clean();
               Application.LoadLevel("menu_scene");
               mstep = 101;
           }
       }
   }

   /// <summary>
   /// Spawns the target at the origin. Its z comes from bx: (bx*W - W/2)/(W/20) with integer W/20,
   /// so for W 960 and bx 0.75, z = 240/48 = 5. bx 0.5 gives z 0.
   /// </summary>
   void createBoule() {
         n++;
        GameObject boule = Instantiate(cochonet_prefab, new Vector3(0,0,0), transform.rotation) as GameObject;
        boule.AddComponent("SoundScript");
        cochonet = boule.GetComponent("Rigidbody") as Rigidbody;
        // Renaming the object lets nextRound and clean find it later with
        // GameObject.Find("cochonet").
        cochonet.name = "cochonet";
        cochonet.transform.position = new Vector3(cochonet.transform.position.x, cochonet.transform.position.y, bx * Screen.width - Screen.width / 2) / (Screen.width / 20);

        // The throw force becomes the initial velocity, taken as a direction in this object's
        // local space.
        cochonet.velocity = transform.TransformDirection(new Vector3(throwForceX, throwForceY, throwForceZ));
   }

   
   void OnGUI()
   {
       // Landscape left is re-applied on every GUI pass.
       if(iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft)
       {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
        }
        int wd= Screen.width/2;
        int hg = Screen.height/2;
        int topm = 0;
        int button_width = 60;
        int button_height = 20;
        int phrase_width = 320;

      // When not upgraded, the score row is pushed down by topm. Screens 640 px or wider get
      // doubled sizes.
      if(!upgraded)
      {
            topm = 50;
             button_width = 60;
             button_height = 20;
             phrase_width = 320;
            
            if(Screen.width >= 640)
            {
                   topm = 100;
                   button_width = 120;
                   button_height = 40;
                   phrase_width= 640;
            }
      }

      if(!btgame)
      {
       GUI.skin = mySkin;

       // The leader label shows for 4 seconds after the last phase change. It is hidden before any
       // ball has been ranked and during the round or game result screens.
       if(mstep != 6 && mstep != 10 && leader == 2 && Time.time < myTime + 4 && !firstShot) {
                           GUI.Label(new Rect(wd-150, hg+30, 300, 40), player2name +  " leads");
       }
       if(mstep != 6 && mstep != 10 && leader == 1 && Time.time < myTime + 4 && !firstShot) {
                           GUI.Label(new Rect(wd-150, hg+30, 300, 40), "Player leads");
       }

       if(mstep == 0 && step == 1 && pturn ) {
                           GUI.Label(new Rect(wd-150, hg, 300, 40), "Player Throws");
                   }

       // Widths are measured with four-digit templates, so the score labels keep a fixed size as
       // scores grow.
       float lwd1 = mySkin.GetStyle("Label").CalcSize(new GUIContent("Player: 0000")).x;
       GUI.Label(new Rect(0,topm,lwd1, 40), "Player: "+pscore);
       float lwd2 = mySkin.GetStyle("Label").CalcSize(new GUIContent(player2name + ": 0000")).x;
       GUI.Label(new Rect(wd*2-10-lwd2,topm,lwd2, 40), player2name + ": "+cscore);
       
       // Exit parks both throw scripts and this script at 100 and clears the pitch. The menu then
       // loads on the next Update.
       if(GUI.Button (new Rect(0, topm+40,button_width,button_height), "Exit"))
       {
                   BouleJoueurThrowScript.step = 100;
                   BouleComputerThrowScript.step = 100;
                   mstep = 100;
                   step = 100;
                   clean();
   
       }
       if (outside) {
           GUI.Label(new Rect(wd - 150, hg - 30, 300, 40), "outside");
       }
       if (tooshort) {
           GUI.Label(new Rect(wd - 150, hg - 30, 300, 40), "Too short");
       }
       if (mstep == 10) {
           GUI.Label(new Rect(wd - phrase_width/2, hg , phrase_width, 40), winnerphrase);
                   GUI.Label(new Rect(wd - phrase_width/2, hg+30, phrase_width, 40), rankphrase);
          
       }
       if ( mstep == -11 ) {
           GUI.Label(new Rect(wd - phrase_width/2, hg, phrase_width, 40), "Challenging " + player2name  + " rank " + level);
       }
       if (mstep == 6) {
           string winner;
           if(pwinner)
           {
               winner = "Player";
           }
           else
           {
               winner = player2name;
           }
           GUI.Label(new Rect(wd - 150, hg , 300, 40), winner);
           GUI.Label(new Rect(wd - 150, hg+30, 300, 40), "scores " + sc);
       }
       } 
   }

   /// <summary>
   /// Decides who throws next, which is the side not holding the closest in-bounds ball. Distances
   /// of in-bounds balls are collected and the smallest becomes min. Balls whose distance equals
   /// min are then checked, with player balls checked last, so a tie goes to the player. When no
   /// ball is in bounds, the side with more balls left throws, and the computer throws on equal
   /// counts.
   /// </summary>
   int findCloser() {
       int next = 0;
           
       ArrayList dlist = new ArrayList();

       float distance;
       GameObject boule;

       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
           boule = GameObject.Find("boule_computer" + i);
           
       if(boule.transform.position.z >=  -12f && boule.transform.position.z <= 12f && boule.transform.position.x >= -65f)
       {
           distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
           dlist.Add(distance);
           }
       }
   
       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           boule = GameObject.Find("boule_joueur" + i);
       if(boule.transform.position.z >=  -12f && boule.transform.position.z <= 12f && boule.transform.position.x >= -65f)
       {

           distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
           dlist.Add(distance);
     }
       }
       dlist.Sort();
       float min = 0f;
       if (dlist.Count > 0) {
           min = (float) dlist[0];
       }
       
       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
           boule = GameObject.Find("boule_computer" + i);
           distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
           if (distance == min) {
               // A computer ball is closest, so the player throws next (phase 2).
               next = 2;
               leader = 2;
           }
       }

       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           boule = GameObject.Find("boule_joueur"+i);
           
       if(boule.transform.position.z >=  -12f && boule.transform.position.z <= 12f && boule.transform.position.x >= -65f)
       {

           distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
                 
           if (distance == min)
           {
               // A player ball is closest, so the computer throws next (phase 1).
               next = 1;
               leader = 1;
           }
        }
       }

       if(next == 0)
       {
           leader = 0;
           if(pshoot > cshoot)
           {
                   next =2;
           }
           else{
                   next = 1;
           }
       } 
       return next;
   }

   /// <summary>
   /// Scores the round and flips pturn. Each side earns a point for every ball closer than the
   /// opponent's best, found as the length of the prefix where its sorted list matches the combined
   /// sorted list. For example, computer {3,7} and player {4,5} give combined {3,4,5,7}. The player
   /// scores 0 because 4 ≠ 3, and the computer scores 1 because 3 matches and 7 ≠ 4.
   /// </summary>
   void newRound() {
       sc = 0;
           
       pturn = !pturn;
       myTime = Time.time;
       GameObject boule;
       ArrayList dlist = new ArrayList();
       ArrayList clist = new ArrayList();
       ArrayList plist = new ArrayList();

       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
           boule = GameObject.Find("boule_computer" + i);
       if(boule.transform.position.z >=  -12f && boule.transform.position.z <= 12f && boule.transform.position.x >= -65f)
       {

                       float distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
           dlist.Add(distance);
           clist.Add(distance);
           }
       }
   
       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           boule = GameObject.Find("boule_joueur" + i);
       if(boule.transform.position.z >=  -12f && boule.transform.position.z <= 12f && boule.transform.position.x >= -65f)
       {
                       float distance = Vector3.Distance(boule.transform.position, cochonet.transform.position);
           dlist.Add(distance);
           plist.Add(distance);
           }
       }
       dlist.Sort();
       plist.Sort();
       clist.Sort();
       bool same = true;
       for (int i = 0; i < plist.Count; i++) {
           if (same && (float) plist[i] == (float) dlist[i]) {
               pscore++;
               pwinner = true;
               sc++;             
           } else {
               same = false;
           }
           Debug.Log("pscore:" + pscore);
       }
       same = true;
       for (int i = 0; i < clist.Count; i++) {
           if (same && (float) clist[i] == (float) dlist[i]) {
               cscore++;
               sc++;
               pwinner = false;
           } else {
               same = false;
           }
           Debug.Log("sscore:" + cscore);
       }
          // Phase 6 shows the round winner and sc for 2 seconds, then Update calls nextRound.
          mstep = 6;
          myTime = Time.time;

   }

   /// <summary>
   /// Clears the pitch and refills both sides' balls, so it serves both after a scored round and
   /// after a voided target.
   /// </summary>
   void nextRound() {
       Destroy(GameObject.Find("cochonet"));
       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
           Destroy(GameObject.Find("boule_computer" + i));
       }
       BouleComputerThrowScript.n = 0;
       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           Destroy(GameObject.Find("boule_joueur" + i));
       }
       BouleJoueurThrowScript.n =0;
       mstep= -10;
       step = 1;
       leader = 0;
           
       pshoot = npshoot;
       cshoot = ncshoot;
           
          System.GC.Collect();

          // Rank moves only once a score reaches winscore. A win halves the gap toward a higher
          // level or adds 1: rank 4 at level 10 becomes 4 + 6/2 = 7. A loss moves a quarter of the
          // way toward a lower level or subtracts 1: rank 10 at level 3 becomes 10 + (-7)/4 = 9,
          // because integer division truncates toward zero.
          int myrank = MenuScript.rank;
          if(pscore >= winscore)
          {
                  if(MenuScript.level > myrank)
                  {
                      myrank = myrank +(MenuScript.level - myrank)/2;
                  }
                  else
                  {
                      myrank++;
                  }

                  winnerphrase = "Player wins";
                  // Phase 10 overrides the -10 reset set above, so no new target is thrown after a
                  // win.
                  mstep= 10;
          } 
          if(cscore >= winscore)
          {
                  if(MenuScript.level < myrank)
                  {
                      myrank = myrank + (MenuScript.level - myrank)/4;
                  }
                  else
                  {
                      myrank--;
                  }
  
                  winnerphrase = player2name + " wins";
                  mstep= 10;
          } 
           
          // The phrase and the saved "rank" are written on every call, even when no one has won
          // and the rank is unchanged.
          rankphrase = "Your rank is now " + myrank;
           
          MenuScript.rank = myrank;
          PlayerPrefs.SetInt("rank", myrank);
          
          outside = false;
       myTime = Time.time;
   }
   
   /// <summary>
   /// Resets both scores and ball counts. Phase -11 shows the challenge label for 2 seconds before
   /// play.
   /// </summary>
   void newGame() {
           newgame = false;
           Debug.Log("New Game");
           pscore = 0;
       cscore = 0;
       pshoot = npshoot;
       cshoot = ncshoot;
           mstep = -11;

          myTime = Time.time;          
          Debug.Log("pshoot:"+pshoot);
          Debug.Log("level:"+level);
          Debug.Log("winscore:"+winscore);
   }
   /// <summary>
   /// Used on exit and at game over. It puts the target and every numbered ball to sleep, then
   /// destroys them and zeroes both throw scripts' counts. It expects balls named
   /// boule_computer1..n and boule_joueur1..n to exist.
   /// </summary>
   void clean() {
       GameObject coch = GameObject.Find("cochonet");
       if(coch != null){coch.rigidbody.Sleep();}
       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
          GameObject.Find("boule_computer" + i).rigidbody.Sleep(); 
       }
       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           GameObject.Find("boule_joueur" + i).rigidbody.Sleep(); 
       }
       if(coch != null){Destroy(coch);}
       for (int i = 1; i <= BouleComputerThrowScript.n; i++) {
           Destroy(GameObject.Find("boule_computer" + i));
       }
       BouleComputerThrowScript.n = 0;
       for (int i = 1; i <= BouleJoueurThrowScript.n; i++) {
           Destroy(GameObject.Find("boule_joueur" + i));
       }
       BouleJoueurThrowScript.n = 0;
       
       System.GC.Collect();
       outside = false;
   }

   void setAds(){  
   }

}
