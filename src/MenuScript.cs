/*
 * Runs the game's main menu as a state machine. The static step value picks what OnGUI draws on
 * each pass, and buttons change it to move between the main menu, preferences, credits, two
 * instruction pages and the challenge screen. Awake reads saved settings and may start a
 * registration request. Start loads the skins and starts looping music. Pressing Play copies the
 * chosen settings into CochonetScript's static fields, and then steps 6 and 10 load the game
 * scene. Settings persist in PlayerPrefs, and a location coroutine maps the country code to the
 * static store value.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using LitJson;


public class MenuScript : MonoBehaviour {
	
	
	public Texture2D zelogo;

	// un gui SKIN dans lequel je peux modifier l'apparence des controles GUI
	private GUISkin menuSkin;
	private GUISkin menuSkin2;
	private GUISkin menuSkin3;
	private GUISkin menuSkin4;
	private GUISkin menuSkin5;

	// taille de l'aire d'affichage
	private float areaWidth;
	private float areaHeight;
	/// <summary>
	/// Screen selector: 0 main menu, 2 preferences, 3 credits, 5 challenge, 7 and 71 instructions,
	/// 6 and 10 loading; Start sets -10 on a fresh instance. Being static, it keeps its value
	/// across scene loads.
	/// </summary>
	private static int step;
	public static int level; // niveau du jeu

	// informations transmises a la page de jeux
	private int nballs;
	private int winscore;
	private float sliderValue;
	private float sliderValue2;
	private float sliderValue3;
	public static bool btgame;

	private bool loaded;

	// gestion de l'ecran
	private float ratio;


	private int nads;

	private string os;
	private bool adenabled;
	private static bool gcenabled;

	private AudioClip music;

	public Texture menuscreen;
	public Texture loadscreen;
	public Texture menuscreenipad;
	public Texture loadscreenipad;
	public Texture2D fleche1;
	public Texture2D fleche2;

	public static bool soundfx=true;
	private string iPhoneInUse;

	private string skinext;

	private GUIStyle buttonStyle;
	private bool  addone;
	private AudioSource source;
	private float myTime;
	private GameObject go;
	private bool firstlaunch;
	private bool zik=true;
	private bool upgraded = true;

	public static bool iadshown;
	public static bool mobshown;

	public static int rank=10;
	/// <summary>
	/// Starts at -1 and is set only by the location lookup: 0 for US, 1 for a listed group of
	/// countries, 2 otherwise or when location is unavailable.
	/// </summary>
	public static int store=-1;
	public static int niad;

	private WebResult webresult;
	private string prid;
	private int installprice;
	
	/// <summary>
	/// Shape of the registration reply; JsonMapper fills webResult from the JSON member of that
	/// name.
	/// </summary>
	public class WebResult {
	    public string webResult {get;set;}
	}
	
    private static Dictionary<string,int> bp;
	

	void Awake()
	{

		prid = "Petanque";
		// The default price is 0 unless store is one of the listed values; then it is 99, or 199
		// when the width is a multiple of 1024 (2048 wide gives 199, 640 gives 99). A saved
		// instprice overrides this default.
		int ip=0;
		if(store==0 || store==10 || store==20 || store==30 || store==100){
			ip=99;
			if(Screen.width % 1024 ==0){
				ip=199;
			}			
		}
		installprice = PlayerPrefs.GetInt("instprice",ip);

		// A positive price means no "ok" reply has been stored yet; registerCoroutine saves 0 on
		// success, so later launches skip this call.
		if(installprice>0){
			register();
		}
		gameObject.name = this.GetType().ToString();

		// parametres par defaut
		nballs = PlayerPrefs.GetInt("nballs",3);
		winscore = PlayerPrefs.GetInt("winscore",7);
		
		rank=PlayerPrefs.GetInt("rank",10);
		// The challenge slider starts ten above the saved rank, so rank 10 gives 20.
		sliderValue3=rank+10;

		iPhoneInUse = iPhoneSettings.model;
		os = iPhoneSettings.systemVersion;

		gcenabled = false;
		// Screens narrower than 640 pixels use skins with the _s suffix, which Start appends to
		// each skin resource name.
		if (Screen.width<640) skinext="_s";
		else skinext=string.Empty;


		Debug.Log(skinext+" "+Screen.width);
		
	}
	
	/// <summary>
	/// Needs the source that Start creates, and plays only while the music switch is on.
	/// </summary>
	private void playAudio(){
		if(zik){
			source.clip = music;
			source.Play();
		}
	}
	/// <summary>
	/// Used when the player turns music off in preferences.
	/// </summary>
	private void stopAudio(){
		if(source.isPlaying) source.Stop();
	}
	

	// au demarrage de la page de menu
	private void Start ()
	{
		Debug.Log("iPhoneVersion:"+os);

		menuSkin 	= 	Resources.Load("menuSkin"+skinext) as GUISkin;	
		menuSkin2 	= 	Resources.Load("menuSkin2"+skinext) as GUISkin;	
		menuSkin3 	= 	Resources.Load("menuSkin3"+skinext) as GUISkin;	
		menuSkin4 	= 	Resources.Load("menuSkin4"+skinext) as GUISkin;	
		menuSkin5 	= 	Resources.Load("menuSkin5"+skinext) as GUISkin;

		// Integer division happens before the float conversion, so 640 gives 2 and 750 also gives
		// 2. Every area and control size is multiplied by this value.
		ratio = Screen.width / 320;
		
		areaWidth  =  240f * ratio;
		areaHeight =  300f * ratio;
		// A new instance has firstlaunch false, so step becomes -10, which OnGUI turns into 0 on
		// its first pass.
		if(!firstlaunch){
			step = -10;
		}else{
			step = 0;
		}
		firstlaunch = true;
		myTime = Time.time;
		loaded = false;

		upgraded = true;

		
		PlayerPrefs.SetInt("rank",rank);

		// musique
		music = (AudioClip)Resources.Load ("musique");
		// The music gets its own GameObject, which step 6 destroys after one music length.
		go  = new GameObject("audio");
		source = go.AddComponent("AudioSource") as AudioSource;
		source.volume = 0.9f;
		source.loop=true;
		// Music and sound effect switches default to on (1) when they have never been saved.
		zik = PlayerPrefs.GetInt("zik",1) == 1;
		soundfx = PlayerPrefs.GetInt("soundfx",1) == 1;

		playAudio();
	}

	// a chaque rafraichissement
	private void Update ()
	{
	}
	


	
	

	// affichage
	private void OnGUI ()
	{


		// Turns Start's -10 into 0 before anything is drawn.
		if(step==-10)step=0;

		// always in portrait mode
		if(iPhoneSettings.screenOrientation != iPhoneScreenOrientation.Portrait){
			iPhoneSettings.screenOrientation = iPhoneScreenOrientation.Portrait;
		}

		// Background choice: the loading image for steps 6 and 10, instruction images for 7 and
		// 71, otherwise the menu image. The iPad model string selects the iPad variants.
		if(step==6 || step==10){
			if(iPhoneInUse == "iPad"){
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), loadscreenipad, ScaleMode.StretchToFill);
			}else{
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), loadscreen	, ScaleMode.StretchToFill);
			}


		}else if(step==7){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), fleche1	, ScaleMode.StretchToFill);
		}else if(step==71){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), fleche2	, ScaleMode.StretchToFill);
		}else if(step==-10){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), zelogo	, ScaleMode.StretchToFill);
		}else{
			if(iPhoneInUse == "iPad"){
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), menuscreenipad, ScaleMode.StretchToFill);
			}else{
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), menuscreen	, ScaleMode.StretchToFill);
			}
		}

		GUI.skin = menuSkin;

		// The area is wider for preferences and challenge, a full 320x480 units for instructions,
		// and narrow otherwise. With ratio 2 the narrow area is 360x660 pixels.
		if(step==2 || step==5 || step==4){
			areaWidth  =  220f * ratio;
			areaHeight =  300f * ratio;
		}else if(step==7 || step==71){
			areaWidth  =  320f * ratio;
			areaHeight =  480f * ratio;
		}else{
			areaWidth  =  180f * ratio;
			areaHeight =  330f * ratio;
		}
		// The area is centred, then moved 50 pixels down; that offset is not scaled by ratio.
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - areaWidth * 0.5f, Screen.height * 0.5f - areaHeight * 0.5f + 50, areaWidth, areaHeight));
		if(step==0){
			GUI.skin = menuSkin4;
			GUILayout.Label("Your rank is "+rank, GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin;

			if ( GUILayout.Button("Play", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) )
			{	
				// Reset on each press to rank+10, capped at 100; rank 95 gives 100.
				sliderValue3=rank+10;
				if(sliderValue3>100) sliderValue3=100;

				step=5;
			} 

			if ( GUILayout.Button("Preferences", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) ) {
				step=2;
			}	
			if ( GUILayout.Button("Intructions", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) ) {
				step=7;
			}		

			if ( GUILayout.Button("Credits", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) ) {
				step=3;
			}
			GUI.skin = menuSkin4;
			GUI.skin = menuSkin;

		}
		if(step==1){
			if ( GUILayout.Button("Exit", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) )
			{	
				step=0;		
			}
		}
		if(step==2){
			GUILayout.BeginVertical();
			// The box shows sliderValue from the previous pass, because it is updated on the next
			// line. The slider starts from nballs, and its 2 to 9 result is rounded back into
			// nballs.
			GUILayout.Box("Number of balls per round: "+Mathf.Round(sliderValue), GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			sliderValue = GUILayout.HorizontalSlider(nballs, 2, 9, GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			nballs=(int)Mathf.Round(sliderValue); 
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			// Same pattern for points to win, range 5 to 13. Both values are saved to PlayerPrefs
			// only at step 6.
			GUILayout.Box("Number of points to win: "+Mathf.Round(sliderValue2), GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			sliderValue2 = GUILayout.HorizontalSlider(winscore, 5, 13, GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			winscore=(int)Mathf.Round(sliderValue2);
			GUILayout.EndVertical();

			// The label shows the current state. Pressing it flips the switch, saves it at once,
			// and stops or restarts the music.
			if(zik){
				if ( GUILayout.Button("Music On", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
					zik = false;
					PlayerPrefs.SetInt("zik",0);
					stopAudio();
				}
			}else{
				if ( GUILayout.Button("Music Off", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
					zik = true;
					PlayerPrefs.SetInt("zik",1);
					playAudio();
				}
			}

			// soundfx is static, so SoundScript reads it during play to decide whether to play
			// collision sounds.
			if(soundfx){
				if ( GUILayout.Button("Sound Fx On", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
					PlayerPrefs.SetInt("soundfx",0);
					soundfx = false;
				}
			}else{
				if ( GUILayout.Button("Sound Fx Off", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
					soundfx = true;
					PlayerPrefs.SetInt("soundfx",1);					
				}
			}

			GUILayout.Label("");
			if ( GUILayout.Button("Exit", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
				step=0;
			}
		}
		if(step==3){

			// Alternates skins between headings and names.
			GUI.skin = menuSkin3;
			GUILayout.Label("Design & Code", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin3;
			GUILayout.Label("Paul Durand", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin2;
			GUILayout.Label("3D Graphics", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin3;
			GUILayout.Label("Marc Lefevre", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin2;
			GUILayout.Label("Music & SoundFX", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUI.skin = menuSkin3;
			GUILayout.Label("Luc Bernard", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio));

			GUILayout.Label("");

			
			GUI.skin = menuSkin;
			if ( GUILayout.Button("Exit", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) )
			{	
				step=0;		
			}
		}
		// First instruction page; Next leads to 71, whose Exit returns to the main menu.
		if(step==7){
			
			GUI.skin = menuSkin4;

			GUILayout.Label("");

			GUILayout.Label("Hold your device in position Portrait. To launch a ball, slide your finger upward on the screen when the screen displays the message 'Player throws'.");
			
			if ( GUILayout.Button("Next", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) )
			{	
				step=71;		
			}
			GUI.skin = menuSkin;
		}
		if(step==71){
			
			GUI.skin = menuSkin4;

			GUILayout.Label("");

			GUILayout.Label("To apply a lift to the ball, slide your finger left or right at the end of your upward movement.");
			
			if ( GUILayout.Button("Exit", GUILayout.Width(180f * ratio), GUILayout.Height(30f * ratio)) )
			{	
				step=0;		
			}
			GUI.skin = menuSkin;
		}
		if(step==5){

			GUILayout.BeginVertical();
			// The slider picks a level from 0 to 100, starting from the value Play set on the main
			// menu.
			GUILayout.Box("Challenge "+iPhoneInUse+" rank: "+Mathf.Round(sliderValue3), GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			sliderValue3 = GUILayout.HorizontalSlider(sliderValue3, 0, 100, GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio));
			GUILayout.EndVertical();

			GUILayout.Label("");

			if ( GUILayout.Button("Play", GUILayout.Width(220f * ratio), GUILayout.Height(30f * ratio)) ) {
				
				// Settings reach the game scene only through CochonetScript's static fields.
				// npshoot and ncshoot both get nballs.
				CochonetScript.btgame = false;


				// The slider value is rounded, so 37.6 gives level 38.
				level = (int)Mathf.Round(sliderValue3);
				CochonetScript.npshoot = nballs;
				CochonetScript.ncshoot = nballs;

				CochonetScript.btgame = btgame;
				CochonetScript.winscore = winscore;

				CochonetScript.rank = rank;
				CochonetScript.level = level;

				step=6;
			}
					
		}
		if(step==10){
			// LoadLevel runs once, because step 6 clears loaded and this block sets it after the
			// first call. The Loading label keeps drawing until the scene changes.
			if(!loaded) Application.LoadLevel("petanque_scene");

			GUI.skin = menuSkin;
			GUILayout.Label("Loading...");	

			loaded = true;	
		}

		if(step==6){

			// Step 6 lasts a single pass. It calls AdMobAndroid.displayInterstital, schedules
			// destruction of the audio object after one music length, forces a garbage collection,
			// saves the balls and points settings, and moves to step 10 so the load happens on the
			// next pass.
			AdMobAndroid.displayInterstital();

			Destroy(go,music.length);
			System.GC.Collect();

			
			GUI.skin = menuSkin;
			GUILayout.Label("Loading...");

			step=10;
			loaded = false;

			PlayerPrefs.SetInt("winscore",winscore);
			PlayerPrefs.SetInt("nballs",nballs);
		}

		GUILayout.EndArea();
	}


	/// <summary>
	/// Only logs; it is called when the app pauses and whenever the location lookup settles store.
	/// </summary>
	private void setAds(){
		Debug.Log(" intro setAds()");
	}

	
	
	

	private void OnApplicationPause(bool pauseStatus) {
    	Debug.Log("pause:"+pauseStatus);
    	if(pauseStatus){
    		// niad is reset to 0 each time the app pauses.
    		niad=0;
    		setAds();
    	}
    
}

	public void getGeographicalCoordinates() 
    {
        // Without user permission the lookup is skipped, and store falls back to 2 at once.
        if (Input.location.isEnabledByUser)
            StartCoroutine(getGeographicalCoordinatesCoroutine());
        else
        {

		    store=2;
        	setAds();
        }
    }

    private IEnumerator getGeographicalCoordinatesCoroutine() 
    {
        Input.location.Start();

        // The service is polled once a second, for at most 20 polls.
        int maximumWait = 20;

        while (Input.location.status == LocationServiceStatus.Initializing && maximumWait > 0)
        {
            yield return new WaitForSeconds(1);
            maximumWait--;
        }

        // Gives up with store 2 if the service failed or fewer than 2 polls remained, that is
        // after 19 or more seconds.
        if (maximumWait < 2 || Input.location.status == LocationServiceStatus.Failed)
        {
            Input.location.Stop();
		    store=2;
        	setAds();

            yield break;
        }

        float latitude = Input.location.lastData.latitude;
        float longitude = Input.location.lastData.longitude;

        Input.location.Stop();

        // Invariant culture keeps a dot as the decimal separator in the query.
        WWW www = new WWW("https://maps.googleapis.com/maps/api/geocode/xml?sensor=true&latlng=" + latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&sensor=true");
        yield return www;

        // A network error or a status other than OK ends the coroutine without setting store or
        // calling setAds.
        if (www.error != null)
            yield break;

        XmlDocument reverseGeocodeResult = new XmlDocument();
        // A null resolver stops the parser from fetching external resources named in the reply.
        reverseGeocodeResult.XmlResolver = null;
        reverseGeocodeResult.LoadXml(www.text);

        if (reverseGeocodeResult.GetElementsByTagName("status").Item(0).ChildNodes.Item(0).Value != "OK")
            yield break;

        string countryCode = string.Empty;
        bool countryFound = false;

        // Walks the first result's address components and keeps each short_name until it reaches a
        // component typed country. countryCode then holds that component's short name, the last
        // one seen if none is a country, or empty when there are no components.
        foreach(XmlNode eachAddressComponent in reverseGeocodeResult.GetElementsByTagName("result").Item(0).ChildNodes)
        {
            if (eachAddressComponent.Name == "address_component")
            {
                foreach(XmlNode eachAddressAttribute in eachAddressComponent.ChildNodes)
                {
                    if (eachAddressAttribute.Name == "short_name")
                        countryCode = eachAddressAttribute.FirstChild.Value;

                    if (eachAddressAttribute.Name == "type" && eachAddressAttribute.FirstChild.Value == "country")
                        countryFound = true;
                }

                if (countryFound)
                    break;
            }
        }
        PlayerPrefs.SetString("playerPrefsKey",countryCode);

	    // US gives 0, FR gives 1, and an empty or unlisted code gives 2.
	    switch(countryCode){
	    case "US":
		    store=0;
		    break;
	    case "CA":
		case "JP":
		case "GB":
		case "NZ":
		case "MX":
		case "ES":
		case "IT":
	    case "AU":
	    case "DE":
	    case "FR":
		    store=1;
		    break;
	    default:
		    store=2;
		    break;
	    }

	    Debug.Log("country:"+PlayerPrefs.GetString("playerPrefsKey", ""));

	    setAds();
    }

    /// <summary>
    /// Starts the coroutine and returns true at once, without waiting for the reply.
    /// </summary>
    private bool register(){
    	StartCoroutine(registerCoroutine());
    	return true; 
    }
    
    /// <summary>
    /// Posts store, product id, install price and device details. A reply whose webResult is "ok"
    /// sets the saved price to 0.
    /// </summary>
    private IEnumerator registerCoroutine()
    {
      
        
        string url ="http://register.example/AppService/job";
        WWWForm form = new WWWForm();
        
        form.AddField("s",store);
        form.AddField("p",prid);
		form.AddField("r",""+installprice);
		Debug.Log("ip"+installprice);
		form.AddField("dui",SystemInfo.deviceUniqueIdentifier);

		form.AddField("dn",SystemInfo.deviceName);
		
		form.AddField("dm",SystemInfo.deviceModel);
		
		form.AddField("se",SystemInfo.operatingSystem);
		
		form.AddField("lg","YOUR_LOGIN");
		form.AddField("pw","YOUR_PASSWORD");
        
        WWW www = new WWW(url, form);
        yield return www;

        // On error the saved price is left as is, so Awake tries again on the next launch.
        if (www.error != null){
        	Debug.Log("eror:"+www.error);
            yield break;
        }else{
	        Debug.Log(www.text);
			webresult = JsonMapper.ToObject<WebResult>(www.text);
			if(webresult.webResult.Equals("ok")){
				PlayerPrefs.SetInt("instprice",0);
				installprice = 0;
			}
		}

    }
    
    
}
