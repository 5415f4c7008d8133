/*
 * Static hub for shared game state and helpers: number and date formatting, hashing, resource
 * loading, pixel-level texture building, immediate-mode toast and popup drawing, and binary save
 * files for four data objects. Each Save method writes one static data field to its own file under
 * persistentDataPath. Each matching Load method reads that file back through a SaveDataBinder
 * limited to that one type, or puts a fresh default object in the field. Run a Load before its
 * Save so the field is set. The GUI helpers issue GUI calls, so they belong inside OnGUI;
 * ActivatePopup prepares state that ShowPopup draws, counts and finally clears.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class App {

	public static string emailAddress = "email address";
	public static string userName = "user name";
	public static string address = string.Empty; 
	public static string status = string.Empty;
	public static string version = "0.9";

	public static float volume = 1.0f;

	/// <summary>
	/// ASCII encoding turns any non-ASCII character into '?', so different non-ASCII inputs can
	/// give the same hash. BitConverter gives dash-separated uppercase hex; removing the dashes and
	/// lowering the case gives a 40-character lowercase digest.
	/// </summary>
	public static string Sha1Sum(string strToEncrypt)
	{
		System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create ();
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes (strToEncrypt);
		byte[] hash = sha1.ComputeHash (bytes);
		return System.BitConverter.ToString(hash).Replace("-","").ToLowerInvariant();
    }

	/// <summary>
	/// Treats value as a percentage: 75 gives 0.75. The value is not clamped, so 150 gives 1.5.
	/// </summary>
	public static void SetVolume(int value)
	{
		volume = value * 0.01f;
	}

	public static Texture2D image0;
	public static Texture2D image1;
	public static Texture2D image2;
	public static Texture2D image3;
	public static Texture2D image4;

	public const string image0Name = "image0";
	public const string image1Name = "image1";
	public const string image2Name = "image2";
	public const string image3Name = "image3";
	public const string image4Name = "image4";

	/// <summary>
	/// Resources.Load looks up path under a Resources folder, without file extension, and returns
	/// null when nothing of that type is found.
	/// </summary>
	public static Texture2D GetTexture2D(string path)
	{
		return (Texture2D) Resources.Load(path,typeof(Texture2D));
	}

	public static Sprite GetSprite(string path)
	{
		return (Sprite) Resources.Load(path,typeof(Sprite)); 
	}

	/// <summary>
	/// Inputs below ten million keep every digit, grouped in threes with dots. Larger inputs are
	/// shortened to one truncated decimal and a suffix, as in the int overload.
	/// </summary>
	public static string GetFormatedNumber(long input)
	{
		string result = string.Empty;
		
		if(input < 10000000)
		{
			string digits = input+ string.Empty;
			int count = 0;
			// Walks the digits from the right and prepends a dot after every third one. For
			// 1234567 the dots go in before index 4 and index 1, giving "1.234.567".
			for(int i = digits.Length - 1;i >= 0;i--)
			{
				result = digits[i] + result;
				count++;
				if(count == 3)
				{
					count = 0;
					// Stops a leading dot when the digit count is a multiple of three: 123456
					// becomes "123.456", not ".123.456".
					if(i!=0)
					{
						result = "." + result;
					}
				}
			}
		}
		else
		{
			// Example: 1234567890 divides to 1 billion with remainder 234567890. That remainder
			// divided by 100000000 gives 2, so the result is "1.2B". The decimal is truncated,
			// never rounded.
			long pembagi = input / 1000000000;
			long sisa;
			if(pembagi > 0)
			{
				sisa = input % 1000000000;
				result += pembagi + ".";
				pembagi = sisa / 100000000;
				result += pembagi + "B";
			}
			else
			{
				pembagi = input / 1000000;

				if(pembagi > 0)
				{
					sisa = input % 1000000;
					result += pembagi + ".";
					pembagi = sisa / 100000;
					result +=  pembagi +"M";

				}
				else
				{
					pembagi = input / 1000;
					if(pembagi > 0)
					{
						sisa = input % 1000;
						result += pembagi + ".";
						pembagi = sisa / 100;
						result +=  pembagi +"K";
					}
					else
					{
						result += input;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Maps the RESULT_ constants below to display names. Any value outside 0 to 9 gives an empty
	/// string.
	/// </summary>
	public static string GetCardName(int val)
	{
		switch(val)
		{
		case 0: return "Royal Flush";
		case 1: return "Straight Flush";
		case 2: return "4 Of A Kind";
		case 3: return "Full House";
		case 4: return "Flush";
		case 5: return "Straight";
		case 6: return "3 Of A Kind";
		case 7: return "Dual Pairs";
		case 8: return "Pairs";
		case 9: return "High Card";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Picks the largest unit that fits and keeps one truncated decimal: 1500 gives "1.5K",
	/// 12345678 gives "12.3M", 999 gives "999". Zero and negative inputs fail every "&gt; 0" test
	/// and are printed as they are, so -5000 gives "-5000".
	/// </summary>
	public static string GetFormatedNumber(int input)
	{
		string result = string.Empty;
		int pembagi = input / 1000000000;
		int sisa;
		
		if(pembagi > 0)
		{
			sisa = input % 1000000000;
			result += pembagi + ".";
			pembagi = sisa / 100000000;
			result += pembagi + "B";
		}
		else
		{
			pembagi = input / 1000000;

			if(pembagi > 0)
			{
				sisa = input % 1000000;
				result += pembagi + ".";
				pembagi = sisa / 100000;
				result +=  pembagi +"M";
				
			}
			else
			{
				pembagi = input / 1000;
				if(pembagi > 0)
				{
					sisa = input % 1000;
					result += pembagi + ".";
					pembagi = sisa / 100;
					result +=  pembagi +"K";
				}
				else
				{
					result += input;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// File.Create overwrites any earlier save. Unlike the load path, no binder is used when
	/// writing.
	/// </summary>
	public static void SaveDailyMission() {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (Application.persistentDataPath + "/dailymission.dat");
		// The same variable is set before every serialize and deserialize call in this class.
		System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		bf.Serialize(file, App.dailyMissionData);
		file.Close();
	}
	
	/// <summary>
	/// When the file is missing or cannot be read, a fresh object with a zero timer replaces it, so
	/// dailyMissionData is never left null after this call.
	/// </summary>
	public static void LoadDailyMission() {
		
		try {
			if (File.Exists(Application.persistentDataPath + "/dailymission.dat"))
			{
				
				BinaryFormatter bf = new BinaryFormatter();
				// The binder makes deserialization throw on any type name other than
				// DailyMissionData. The catch below then turns that into a fresh default object.
				bf.Binder = new SaveDataBinder(typeof(DailyMissionData));
				using FileStream file = File.Open(Application.persistentDataPath + "/dailymission.dat",FileMode.Open);
				System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
				App.dailyMissionData = (DailyMissionData) bf.Deserialize(file);
				file.Close();
			}
			else
			{
				App.dailyMissionData = new DailyMissionData();
			}
		}
		catch(System.Exception e)
		{
			App.dailyMissionData = new DailyMissionData();
		}
	}

	/// <summary>
	/// Same pattern as SaveDailyMission, writing rouleteData to roulete.dat.
	/// </summary>
	public static void SaveRoulete() {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (Application.persistentDataPath + "/roulete.dat");
		System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		bf.Serialize(file, App.rouleteData);
		file.Close();
	}
	
	/// <summary>
	/// A missing file, an unreadable stream or an unexpected type all leave rouleteData as a new
	/// RouleteData with a zero timer.
	/// </summary>
	public static void LoadRoulete() {
		
		try {
			if (File.Exists(Application.persistentDataPath + "/roulete.dat"))
			{
				
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder(typeof(RouleteData));
				using FileStream file = File.Open(Application.persistentDataPath + "/roulete.dat",FileMode.Open);
				System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
				App.rouleteData = (RouleteData) bf.Deserialize(file);
				file.Close();
			}
			else
			{
				App.rouleteData = new RouleteData();
			}
		}
		catch(System.Exception e)
		{
			App.rouleteData = new RouleteData();
		}
	}

	/// <summary>
	/// Same pattern as SaveDailyMission, writing bonusData to bonusData1.dat.
	/// </summary>
	public static void SaveBonus() {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (Application.persistentDataPath + "/bonusData1.dat");
		System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		bf.Serialize(file, App.bonusData);
		file.Close();
	}

	/// <summary>
	/// A missing file, an unreadable stream or an unexpected type all leave bonusData as a new
	/// BonusData with a zero timer.
	/// </summary>
	public static void LoadBonus() {

		try {
			if (File.Exists(Application.persistentDataPath + "/bonusData1.dat"))
			{

				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder(typeof(BonusData));
				using FileStream file = File.Open(Application.persistentDataPath + "/bonusData1.dat",FileMode.Open);
				System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
				App.bonusData = (BonusData) bf.Deserialize(file);
				file.Close();
			}
			else
			{
				App.bonusData = new BonusData();
			}
		}
		catch(System.Exception e)
		{
			App.bonusData = new BonusData();
		}
	}

	/// <summary>
	/// Writes userData to userData.dat, replacing any earlier file.
	/// </summary>
	public static void Save() {

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (Application.persistentDataPath + "/userData.dat");
		System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		bf.Serialize(file, App.userData);
		file.Close();
	}

	/// <summary>
	/// Any failure leaves userData as a new UserData, with the placeholder strings set by its
	/// constructor.
	/// </summary>
	public static void Load() {

		try {
			if (File.Exists(Application.persistentDataPath + "/userData.dat"))
			{
				
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder(typeof(UserData));
				using FileStream file = File.Open(Application.persistentDataPath + "/userData.dat",FileMode.Open);
				System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
				App.userData = (UserData) bf.Deserialize(file);
				file.Close();
			}
			else
			{
				App.userData = new UserData();
			}
		}
		catch(System.Exception e)
		{
			App.userData = new UserData();
		}
	}

	/// <summary>
	/// Hand ranks ordered from royal flush at 0 to high card at 9. GetCardName depends on this
	/// exact numbering.
	/// </summary>
	public const int RESULT_ROYALFLUSH = 0;
	public const int RESULT_STRAIGHTFLUSH = 1;
	public const int RESULT_4OFAKIND = 2;
	public const int RESULT_FULLHOUSE = 3;
	public const int RESULT_FLUSH = 4;
	public const int RESULT_STRAIGHT = 5;
	public const int RESULT_3OFAKIND = 6;
	public const int RESULT_DUALPAIRS = 7;
	public const int RESULT_PAIRS = 8;
	public const int RESULT_HIGHCARD = 9;

	public const int SCENE_LOGIN = 0;
	public const int SCENE_MENU = 1;
	public const int SCENE_ROOM = 2;
	public const int SCENE_GAME = 3;
	public const int SCENE_SETTING = 4;
	public const int SCENE_TOURNAMENT = 5;
	public const int SCENE_HOWTOPLAY = 6;
	public const int SCENE_SHOP = 7;
	public const int SCENE_TOOL = 8;
	public const int SCENE_EVENT = 9;
	public const int SCENE_MESSAGE = 10;
	public const int SCENE_INTERACT = 11;
	public const int SCENE_SUPPORT = 12;
	public const int SCENE_DETAILPROFILE = 13;
	public const int SCENE_ACHIEVEMENT = 14;
	public const int SCENE_DAILYMISSION = 15;
	public const int SCENE_ALL_USER = 16;
	public const int SCENE_ALL_FEEDBACK = 17;
	



	/// <summary>
	/// Null until the matching Load method runs. The Save methods serialize whatever these fields
	/// hold at that moment.
	/// </summary>
	public static UserData userData;
	public static BonusData bonusData;
	public static RouleteData rouleteData;
	public static DailyMissionData dailyMissionData;

	/// <summary>
	/// Despite the name, the result is whole seconds since the Unix epoch. The cast takes the
	/// milliseconds to a long first, and the integer division by 1000 then truncates.
	/// </summary>
	public static long GetCurrentTimeMillis()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds / 1000;
	}

	/// <summary>
	/// The argument is seconds since the Unix epoch, as text. double.Parse throws on text that is
	/// not a number. The result is shown in the device's local time zone as two-digit day, short
	/// month name and four-digit year.
	/// </summary>
	public static string ConvertUnixToDate(string unixTimestamp)
	{
		System.DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
		dtDateTime = dtDateTime.AddSeconds( double.Parse( unixTimestamp ) ).ToLocalTime();
		return dtDateTime.ToString("dd MMM yyyy");
	}

	/// <summary>
	/// Same conversion, with a caller-supplied DateTime format string.
	/// </summary>
	public static string ConvertUnixToDate(string unixTimestamp,string format)
	{
		System.DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
		dtDateTime = dtDateTime.AddSeconds( double.Parse( unixTimestamp ) ).ToLocalTime();
		return dtDateTime.ToString(format);
	}

	static Texture2D toastBackground;

	/// <summary>
	/// Draws with immediate-mode GUILayout, so it must be called from OnGUI on every frame the
	/// toast should stay visible. The background texture is made once and kept.
	/// </summary>
	public static void MakeToast(string message)
	{
		// The toast spans the middle 60% of the screen width and the full screen height. The label
		// inside is 80% of that width, with padding of 10% of it on all sides.
		Rect menuRect = new Rect(Screen.width * 0.2f,0,Screen.width * 0.6f,Screen.height);
		GUIStyle refstyle = new GUIStyle ();
		refstyle.fixedWidth = menuRect.width * 0.8f;
		refstyle.padding.left = (int)(menuRect.width * 0.1f);
		refstyle.padding.right = refstyle.padding.left;
		refstyle.padding.top = refstyle.padding.left;
		refstyle.padding.bottom = refstyle.padding.left;
		refstyle.fontSize = (int)(Screen.height * 0.04f);
		refstyle.normal.textColor = Color.white;
		refstyle.alignment = TextAnchor.MiddleCenter;
		// MakeTexture(0,0,0,150) resolves to the int overload, so this is black at alpha 150/255,
		// about 0.59.
		if (toastBackground == null) toastBackground = MakeTexture(0,0,0,150);
		refstyle.normal.background = toastBackground;
		refstyle.wordWrap = true;
		
		GUIStyle mainStyle = new GUIStyle ();
		mainStyle.fixedWidth = menuRect.width;
		mainStyle.fixedHeight= menuRect.height;
		mainStyle.alignment = TextAnchor.MiddleCenter;
		
		GUILayout.BeginArea (menuRect,mainStyle);
		GUILayout.Label (message,refstyle);
		GUILayout.EndArea ();

	}

 	#region image library
 
    /// <summary>
    /// Returns a darker copy: each of r, g and b drops by 0.1 and is clamped at 0, so 0.5 becomes
    /// 0.4 and 0.05 becomes 0. Alpha is left as it is.
    /// </summary>
    public static Texture2D MakeDepthTexture(Texture2D input)
    {
		// The copy is made by encoding the input to PNG and loading it into a new linear ARGB32
		// texture. The input must therefore be readable for EncodeToPNG.
		Texture2D tex = new Texture2D(input.width, input.height, TextureFormat.ARGB32, false, true);
		tex.LoadImage (input.EncodeToPNG());
		Color[] colors = tex.GetPixels();
		
		for (int i=0;i<colors.Length;i++)
		{
			
			
			
			if(colors[i].r - 0.1f >= 0)
			{
				colors[i].r -= 0.1f;
			}
			else
			{
				colors[i].r = 0;
			}
			
			if(colors[i].g - 0.1f >= 0)
			{
				colors[i].g -= 0.1f;
			}
			else
			{
				colors[i].g = 0;
			}
			
			if(colors[i].b - 0.1f >= 0)
			{
				colors[i].b -= 0.1f;
			}
			else
			{
				colors[i].b = 0;
			}
		}
		
		tex.SetPixels(colors);
		
		// The pixels are compressed in the call before Apply uploads them.
		tex.Compress (false);
		tex.Apply();
		return tex;
	}

    /// <summary>
    /// These overloads each build a 1x1 texture of a single color, used as a stretchable GUI
    /// background.
    /// </summary>
    public static Texture2D MakeTexture(Color color)
    {
        Texture2D result = new Texture2D(1, 1);
        result.SetPixel(0, 0, color);
        result.Apply();
        return result;
    }

    public static Texture2D MakeTexture(float r, float g, float b)
    {
        Texture2D result = new Texture2D(1, 1);
        result.SetPixel(0, 0, new Color(r, g, b));
        result.Apply();
        return result;
    }

    public static Texture2D MakeTexture(float r, float g, float b, float a)
    {
        Texture2D result = new Texture2D(1, 1);
        result.SetPixel(0, 0, new Color(r, g, b, a));
        result.Apply();
        return result;
    }

    /// <summary>
    /// Scales 0 to 255 channels into Unity's 0 to 1 range: 255 becomes 1.0, 128 about 0.5.
    /// </summary>
    public static Texture2D MakeTexture(int r, int g, int b, int a)
    {
        return MakeTexture(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static Texture2D MakeTexture(int r, int g, int b)
    {
        return MakeTexture(r / 255f, g / 255f, b / 255f);
    }

    public static Color MakeColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    public static Color MakeColor(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

	public static Texture2D MakeCopyWWWTexture(WWW www)
	{
		Texture2D texture = www.texture;
		Texture2D result = new Texture2D (texture.width, texture.height,TextureFormat.DXT1,false);
		
		www.LoadImageIntoTexture(result);
		
		UnityEngine.Object.DestroyImmediate(texture,true);
		
		www.Dispose();
		www = null;
		return result;
	}
	
	/// <summary>
	/// Crops rather than scales: it cuts a centered region from tex with the aspect ratio of width
	/// by height. The output keeps source pixel density, so it is not width by height in size. A
	/// null tex gives null.
	/// </summary>
	public static Texture2D MakeScalledCopyTexture(Texture2D tex,int width,int height)
	{
		if (tex != null)
		{
			
			int sourceWidth = tex.width;
			int sourceHeight = tex.height;
			int toWidth = sourceWidth;
			int toHeight = sourceHeight;
			float sourceAR = (float)toHeight / (float)toWidth;
			float targetAR = (float)height / (float)width;
			int x = 0;
			int y = 0;
			
			// Example: a 300x400 source (ratio 1.33) with a square target (ratio 1.0) keeps the
			// width and cuts toHeight to 300, starting at y = 50. A 400x300 source instead keeps
			// height 300 and starts at x = 50.
			if (targetAR < sourceAR)
			{
				toHeight = (toWidth * height) / width;
				y = (int)((tex.height - toHeight) * 0.5f);
			}
			else
			{
				toWidth = (toHeight * width) / height;
				x = (int)((tex.width - toWidth) * 0.5f);
			}
			
			Color[] colors = tex.GetPixels();
			Texture2D result = new Texture2D(toWidth,toHeight,TextureFormat.RGB24,false);
			
			for (int x1 = 0; x1 < toWidth; x1++)
			{
				for (int y1 = 0; y1 < toHeight; y1++)
				{  
					// GetPixels is row-major from the bottom row, so the source pixel at (x1 + x,
					// y1 + y) is found at column + row * sourceWidth. RGB24 drops alpha.
					result.SetPixel (x1, y1, colors [(x1 + x) + (y1 + y) * sourceWidth]);
				}
			}
			
			result.Apply();
			tex = null;
			colors = null;
			
			return result;
		}
		return null;
	}
	
	/// <summary>
	/// Same centered crop as MakeScalledCopyTexture. When the two aspect ratios are exactly equal,
	/// no crop is applied and the whole source is copied.
	/// </summary>
	public static Texture2D MakeScalledTexture(Texture2D tex,int width,int height)
	{
		if (tex != null)
		{
			
			int sourceWidth = tex.width;
			int sourceHeight = tex.height;
			int toWidth = sourceWidth;
			int toHeight = sourceHeight;
			float sourceAR = (float)toHeight / (float)toWidth;
			float targetAR = (float)height / (float)width;
			int x = 0;
			int y = 0;
			
			// This is an exact float comparison, so ratios that differ only by rounding still go
			// through the crop branch.
			if (targetAR != sourceAR)
			{
				if (targetAR < sourceAR)
				{
					toHeight = (toWidth * height) / width;
					y = (int)((tex.height - toHeight) * 0.5f);
				}
				else
				{
					toWidth = (toHeight * width) / height;
					x = (int)((tex.width - toWidth) * 0.5f);
				}
			}
			
			Color[] colors = tex.GetPixels();
			Texture2D result = new Texture2D(toWidth,toHeight,TextureFormat.RGB24,false);
			
			for (int x1 = 0; x1 < toWidth; x1++)
			{
				for (int y1 = 0; y1 < toHeight; y1++)
				{  
					result.SetPixel (x1, y1, colors [(x1 + x) + (y1 + y) * sourceWidth]);
				}
			}
			
			result.Apply();
			tex = null;
			colors = null;
			
			return result;
		}
		return null;
	}
	
	/// <summary>
	/// Fills a width by height texture with col and passes it to the circle crop, giving a solid
	/// disc.
	/// </summary>
	public static Texture2D MakeCircleTexture(Color col,int width,int height)
	{
		Texture2D texture = new Texture2D(width,height);
		
		for(int x = 0; x < width;x++)
		{
			for(int y = 0;y < height;y++)
			{
				texture.SetPixel(x,y,col);
			}
		}
		
		texture.Apply();
		return MakeCircleTexture(texture,col);
	}

	public static Texture2D MakeCircleTexture(Texture2D tex)
	{
		return MakeCircleTexture (tex,Color.black);
	}
	
	/// <summary>
	/// The radius is half the shorter side and the center is the middle pixel: a 200x100 texture
	/// gives R = 50 at (100, 50).
	/// </summary>
	public static Texture2D MakeCircleTexture(Texture2D tex,UnityEngine.Color col)
	{
		int R;
		
		if(tex.width > tex.height)
			R =(int)(tex.height * 0.5f);
		else
			R=(int)(tex.width * 0.5f);
		
		int cx = (int)(tex.width * 0.5f);
		int cy = (int)(tex.height * 0.5f);
		
		return MakeCircleTexture(tex,cx,cy,R,col);
	}
	
	/// <summary>
	/// Draws a filled circle with the midpoint circle algorithm. Each step x copies four horizontal
	/// source spans: rows cy ± R across cx ± x, and rows cy ± x across cx ± R. The rest of those
	/// rows is set to transparent.
	/// </summary>
	public static Texture2D MakeCircleTexture(Texture2D tex, int cx, int cy, int r,Color col)
	{
		int R = r,x = 0;
		float d = 0 - r;
		Color[] texColors;
		// One octant spans x from 0 to r/√2; the spans for the other octants are mirrored from it.
		// For r = 2 this gives ceil(1.41) = 2, so x runs 0, 1, 2.
		int sizeX = (int)Mathf.Ceil(r / Mathf.Sqrt(2));
		int w = tex.width;
		int h = tex.height;
		Texture2D newTex;
		
		int dx = 0;
		int dy = 0;
		
		// The output is a square of the shorter side. dx or dy moves the written pixels left or
		// down so the centered square of the source is kept.
		if(h < w)
		{
			newTex = new Texture2D(h,h);
			dx = (int)((w-h) * 0.5f);
		}
		else
			if(h > w)
		{
			newTex = new Texture2D(w,w);
			dy = (int)((h-w) * 0.5f);
		}
		else
		{
			newTex = new Texture2D(w,h);
		}
		
		texColors = tex.GetPixels();
		for(x = 0;x <= sizeX;x++)
		{
			
			int y = cy + R;
			int xx = cx - x;
			for(;xx <= cx + x;xx++)
			{
				try {
					newTex.SetPixel(xx - dx,y - dy,texColors[xx+y*w]);
				}catch(Exception){
				}
				
			}
			if(cx-x != 0)
			for(xx = 0;xx < cx - x;xx++)
			{
				newTex.SetPixel(xx-dx,y-dy,Color.clear);
			}
			if(cx+x < w)
			for(xx = cx+x;xx < w;xx++)
			{
				newTex.SetPixel(xx-dx,y-dy,Color.clear);
			}
			
			// Skips the mirrored row when it is the same row, which happens only when R is 0, so
			// it is not written twice.
			if(cy-R!=y)
			{
				y = cy - R;
				xx = cx-x;
				for(;xx <= cx+x;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,texColors[xx+y*w]);
				}
				if(cx-x != 0)
				for(xx = 0;xx < cx - x;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,Color.clear);
				}
				if(cx+x < w)
				for(xx = cx+x;xx < w;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,Color.clear);
				}
			}
			
			y = cy + x;
			xx = cx - R;
			for(;xx <= cx + R;xx++)
			{
				newTex.SetPixel(xx-dx,y-dy,texColors[xx+y*w]);
			}
			if(cx-R != 0)
			for(xx = 0;xx < cx - R;xx++)
			{
				newTex.SetPixel(xx-dx,y-dy,Color.clear);
			}
			if(cx+R < w)
			for(xx = cx+R;xx < w;xx++)
			{
				newTex.SetPixel(xx-dx,y-dy,Color.clear);
			}
			
			// When x is 0 the rows cy + x and cy - x are the same, so that row is written only
			// once.
			if(cy-x!=y)
			{
				y = cy - x;
				xx = cx - R;
				for(;xx <= cx + R;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,texColors[xx+y*w]);
				}
				if(cx-R != 0)
				for(xx = 0;xx < cx - R;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,Color.clear);
				}
				if(cx+R < w)
				for(xx = cx+R;xx < w;xx++)
				{
					newTex.SetPixel(xx-dx,y-dy,Color.clear);
				}
			}
			
			// Decision term: d starts at -r and grows by 2x + 1 per step. Once it turns positive,
			// R shrinks by one and d drops by 2R - 2, using R before the decrement. For r = 2, d
			// goes -1, then 2, which gives R = 1 and d = 0.
			d += 2 * x + 1;
			if(d > 0)
				d = d + 2 - 2 * R--;
		}
		
		newTex.Apply();
		return newTex;
	}

 #endregion image drawing library

	public static bool isLoading;
	/// <summary>
	/// Keeps isLoading in step with the device's activity indicator, using the small style when
	/// starting it.
	/// </summary>
	public static void Loading(bool val)
	{
		isLoading = val;
		if (val) {
			Handheld.SetActivityIndicatorStyle ( AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator ();
		} else {
			Handheld.StopActivityIndicator();
		}
	}

	public static bool isPopup;
	public static Rect popupRect;
	public static string popupMessage;
	public static int popupCounter;
	/// <summary>
	/// Sizes the window from a unit of 5% of screen width: at 1000 px wide the unit is 50, giving a
	/// rect at (100, 250) that is 800 by 500.
	/// </summary>
	public static void ActivatePopup(string message)
	{
		isPopup = true;
		popupCounter = 0;
		popupMessage = message;
		int distance = (int)(Screen.width * 0.05f);
		popupRect = new Rect (distance * 2, distance * 5, Screen.width - distance * 4, distance * 10);

	}

	/// <summary>
	/// Call from OnGUI while isPopup is true. popupCounter counts calls, not frames, and OnGUI can
	/// run several times per frame. On the 201st call the popup hides itself and clears its
	/// message.
	/// </summary>
	public static void ShowPopup()
	{
		popupRect = GUI.Window (0, popupRect, ArangePopup, "Message");
		popupCounter ++;
		if (popupCounter > 200) {
			isPopup = false;
			popupCounter = 0;
			popupMessage = null;
		}
	}

	/// <summary>
	/// Window body for GUI.Window id 0: one label as wide as the popup.
	/// </summary>
	private static void ArangePopup(int id)
	{
		GUILayout.Label(popupMessage,GUILayout.Width(popupRect.width));
	}

	public const string BASIC_URL_USER = "http://203.0.113.10/golden_poker/index.php/api/user/";
	public const string BASIC_URL_MASTER = "http://203.0.113.10/golden_poker/index.php/api/master/";
	public const string BASIC_URL_IMAGE = "http://203.0.113.10/golden_poker/image/";
	/// <summary>
	/// Removes the trailing "user/" from the user endpoint, leaving the API root with its trailing
	/// slash.
	/// </summary>
	public static readonly string url = BASIC_URL_USER.Substring(0, BASIC_URL_USER.Length - "user/".Length);
	/// <summary>
	/// Removes the trailing "/image/", leaving the server root without a trailing slash.
	/// </summary>
	public static readonly string baseUrl = BASIC_URL_IMAGE.Substring(0, BASIC_URL_IMAGE.Length - "/image/".Length);

	public static string mempictsmall;
	public static string facebookId;
	public static string userId;
	public static long coin;
	public static long chip;
	public static int point;
	public static int level;

	public static string imageUrl;

	public static Texture2D profileImage;


	public const int LANGUAGE_ENGLISH = 0;
	public const int LANGUAGE_BAHASA = 1;
	public const int LANGUAGE_CHINESE = 2;

	public static int language;
	public static int totalWin;
	public static int totalLose;
}

/// <summary>
/// Used by every Load method so a save file can only produce the single type it was built with.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
	private Type allowedType;

	public SaveDataBinder(Type allowedType)
	{
		this.allowedType = allowedType;
	}

	public override Type BindToType(string assemblyName, string typeName)
	{
		// Only the full type name is compared; the assembly name is ignored. Any other name
		// throws, which the Load methods catch.
		if (typeName == allowedType.FullName)
		{
			return allowedType;
		}
		throw new SerializationException("Unexpected type in save data: " + typeName);
	}
}

/// <summary>
/// Each timer class starts at zero when created with new. A failed or missing load in App produces
/// exactly this state.
/// </summary>
[Serializable]
public class DailyMissionData
{
	public long dailyMissionTime;
	public DailyMissionData(){
		dailyMissionTime = 0;
	} 
}

[Serializable]
public class RouleteData
{
	public long rouleteTime;
	public RouleteData(){
		rouleteTime = 0;
	} 
}

[Serializable]
public class BonusData
{
	public long bonusTime;
	public BonusData(){
		bonusTime = 0;
	} 
}

/// <summary>
/// Profile fields saved in userData.dat by App.Save and read back by App.Load.
/// </summary>
[Serializable]
public class UserData
{
	public string uriImage0, uriImage1, uriImage2, uriImage3, uriImage4;
	public string id,token, name, status, address, phone, skype, about, gender, email, street, country, city, yahoo, secondEmail, pin, birthdate;
	public string urlImage1, urlImage2, urlImage3, urlImage4, urlImage5;
	public string password;
	/// <summary>
	/// BinaryFormatter does not run this constructor when deserializing. These placeholders
	/// therefore apply only to objects made with new, such as after a failed or missing load.
	/// </summary>
	public UserData()
	{
		if(uriImage0 == null)uriImage0 = string.Empty;
		if(uriImage1 == null)uriImage1 = string.Empty;
		if(uriImage2 == null)uriImage2 = string.Empty;
		if(uriImage3 == null)uriImage3 = string.Empty;
		if(uriImage4 == null)uriImage4 = string.Empty;
		if(id == null)id = string.Empty;
		if(token == null)token = string.Empty;
		if(name == null)name = "Name";
		if(status == null)status = "Status";
		if(address == null)address = "Address";
		if(phone == null)phone = "Phone";
		if(skype == null)skype = "Skype";
		if(about == null)about = "About";
		if(gender == null)gender = "Gender";
		if(email == null)email = "Email";
		if(street == null)street = "Street";
		if(country == null)country = "Country";
		if(city == null)city = "City";
		if(yahoo == null)yahoo = "Yahoo";
		if(secondEmail == null)secondEmail = "Second Email";
		if(pin == null)pin = "PIN";
		if(birthdate == null)birthdate = "Birthdate";
		if(urlImage1 == null)urlImage1 = string.Empty;
		if(urlImage2 == null)urlImage2 = string.Empty;
		if(urlImage3 == null)urlImage3 = string.Empty;
		if(urlImage4 == null)urlImage4 = string.Empty;
		if(urlImage5 == null)urlImage5 = string.Empty;
		if(password == null)password = "Password";
	}

}
