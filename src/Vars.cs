/*
 * Holds static state shared across scenes: scores, settings, the opponent's figures for a battle,
 * the stored achievement tiers and the service objects set up at start. Two helpers turn text into
 * 8-bit binary digits and back again.
 */
using UnityEngine;

public class Vars
{
	public static SoundSource soundSource;
	public static int bestScore;
	public static int score;
	public static int animalNum;
	public static int[] getAnimals = new int[30];
	public static int init;
	public static bool tutorial;
	public static int snd;
	public static int bgm;
	public static int refreshCount;
	public static float screenWid;
	public static int viewRanking;
	public static bool change;
	public static bool isTest = false;
	public static string version = "ver 1.0";
	
	public static int multi_win;
	public static int multi_lose;
	public static int multi_point;
	
	public static int guestAnimalNum;
	public static int guestWin;
	public static int guestLose;
	public static int guestPoint;
	public static string guestName = string.Empty;
	public static string guestCountry = string.Empty;
	public static bool isWin;
	
	public static int achievement_1;
	public static int achievement_2;
	public static int achievement_3;
	public static Achievement achievement;
	public static GPGManager gpgmanager;
	public static GoogleMobileAdBanner banner;
	public static GPLeaderBoard battleRank;
	
	/// <summary>
	/// Each character as 8 binary digits: "KR" gives "0100101101010010".
	/// </summary>
	public static string StringToBinary(string s)
	{
		string str = string.Empty;
		foreach(char c in s)
		{
			str += System.Convert.ToString(c, 2).PadLeft(8, '0');
		}
		return str;
	}
	
	/// <summary>
	/// The inverse of StringToBinary for the country number of a battle rank: "19282" gives "KR".
	/// </summary>
	public static string intToCountryCode(string s)
	{
		// Converting to binary drops leading zeros, so 19282 gives 15 digits and is padded to 16,
		// which splits into whole 8-bit groups. int.Parse throws on text that is not a number.
		string bits = System.Convert.ToString(int.Parse(s), 2);
		bits = bits.PadLeft((bits.Length + 7) / 8 * 8, '0');
		string str = string.Empty;
		// Each 8-digit group becomes one character, taken from the left, so the first group gives
		// the first letter.
		for(int i = 0; i < bits.Length; i += 8)
		{
			str += (char)System.Convert.ToInt32(bits.Substring(i, 8), 2);
		}
		return str;
	}
}
