/*
 * Maps a player's equipped outfit parts to a small costume-set code, and checks whether a
 * character's last home voice clip can be found. setCos reads the parts from a coop player's
 * actor, while setCosSelect takes the same three part IDs as arguments. Both run the same
 * two-level lookup, store the code in the charCosSet slot for the given index and return it. A top
 * in the 21xxxxx groups is matched against the bottom ID, a top in the 23xxxxx groups against the
 * head accessory ID, and any pair that does not match yields 0. LoadEndHome is independent of the
 * costume lookup and only queries GetVoiceData.
 */
using UnityEngine;

	public partial class SoundManager: MonoBehaviour {
	
		/// <summary>
		/// Derives the costume-set code for coop player num from what that player currently wears.
		/// It overwrites charCosSet[num] on every call, with 0 when nothing matches. num must be a
		/// valid index into both GameManager.CoopPlayerList and charCosSet.
		/// </summary>
		public static int setCos(int num){		
	
			// The part values are cast to int so they can be compared with the numeric part IDs in
			// the case labels below. All three are read up front, although each branch uses only
			// one of leg or head.
			int body = (int)GameManager.CoopPlayerList[num].Actor.PartsChange.NowBodyParts;
			int leg = (int)GameManager.CoopPlayerList[num].Actor.PartsChange.NowLegParts;
			int head = (int)GameManager.CoopPlayerList[num].Actor.PartsChange.NowHeadAccessory;
	
	
			// Each body case lists a base ID ending in 00 plus the three IDs ending 01 to 03, so
			// all four variants of a top count alike, and the inner switch does the same for the
			// matching bottom or accessory. Example: body 2102801 with leg 4102803 lands in the
			// 21028xx group and sets 7.
			switch(body) {
			case 2100100:
			case 2100101:
			case 2100102:
			case 2100103:
				switch (leg) {
					case 4100100:
					case 4100101:
					case 4100102:
					case 4100103:
					charCosSet[num] =1; //가늘바, 뷰티에센셜
					break;
				// A listed top paired with a bottom from another set falls to this default and
				// clears the code. For example, body 2100102 with leg 4100300 gives 0 rather than
				// 1 or 2.
				default:
					charCosSet[num] = 0;
					break;
				}
			break;
	
	
			case 2100200:
			case 2100201:
			case 2100202:
			case 2100203:
				// This top accepts two separate bottom groups, 41002xx and 41039xx, so body
				// 2100201 with leg 4103902 also gives 13.
				switch (leg) {
					case 4100200:
					case 4100201:
					case 4100202:
					case 4100203:
					case 4103900:
					case 4103901:
					case 4103902:
					case 4103903:
						charCosSet[num] =13; //도로시원피스, 헐랭이
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2100300:
			case 2100301:
			case 2100302:
			case 2100303:
				switch (leg) {
					case 4100300:
					case 4100301:
					case 4100302:
					case 4100303:
						charCosSet[num] =2; //단추quor, 바니텐평
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2102700:
			case 2102701:
			case 2102702:
			case 2102703:
				switch (leg) {
					case 4102700:
					case 4102701:
					case 4102702:
					case 4102703:
						charCosSet[num] =7; //하운드, 심블뤼엘
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			// Codes are not unique per top: this group yields 7 like the one above, and 12, 10, 9,
			// 8 and 11 are likewise each shared by two top groups. A caller therefore cannot
			// recover the exact outfit from the code.
			case 2102800:
			case 2102801:
			case 2102802:
			case 2102803:
				switch (leg) {
					case 4102800:
					case 4102801:
					case 4102802:
					case 4102803:
					charCosSet[num] =7; //D마마, 타이츠
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2102900:
			case 2102901:
			case 2102902:
			case 2102903:
				switch (leg) {
					case 4102900:
					case 4102901:
					case 4102902:
					case 4102903:
					charCosSet[num] =12; //프레젠트, 모던슬카
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103000:
			case 2103001:
			case 2103002:
			case 2103003:
				switch (leg) {
					case 4103000:
					case 4103001:
					case 4103002:
					case 4103003:
						charCosSet[num] =12; //엄브렐라, 모던슬카
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103100:
			case 2103101:
			case 2103102:
			case 2103103:
				switch (leg) {
					case 4103100:
					case 4103101:
					case 4103102:
					case 4103103:
					charCosSet[num] =10; //어전, 오페라백
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
			case 2103200:
			case 2103201:
			case 2103202:
			case 2103203:
				switch (leg) {
					case 4103200:
					case 4103201:
					case 4103202:
					case 4103203:
					charCosSet[num] =10; //솔저, 심플서니
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103300:
			case 2103301:
			case 2103302:
			case 2103303:
				switch (leg) {
					case 4103300:
					case 4103301:
					case 4103302:
					case 4103303:
					charCosSet[num] =9; //세일러, 새노동자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103400:
			case 2103401:
			case 2103402:
			case 2103403:
				switch (leg) {
					case 4103400:
					case 4103401:
					case 4103402:
					case 4103403:
					charCosSet[num] =9; //a마마, 노동자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103500:
			case 2103501:
			case 2103502:
			case 2103503:
				switch (leg) {
					case 4103500:
					case 4103501:
					case 4103502:
					case 4103503:
					charCosSet[num] =8; //개러지, 그린카고
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103600:
			case 2103601:
			case 2103602:
			case 2103603:
				switch (leg) {
					case 4103600:
					case 4103601:
					case 4103602:
					case 4103603:
					charCosSet[num] =8; //개러지, 요리사
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
	
			case 2103700:
			case 2103701:
			case 2103702:
			case 2103703:
				switch (leg) {
					case 4103700:
					case 4103701:
					case 4103702:
					case 4103703:
					charCosSet[num] =11; //퍼스트, 클리너
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
			case 2103800:
			case 2103801:
			case 2103802:
			case 2103803:
				switch (leg) {
					case 4103800:
					case 4103801:
					case 4103802:
					case 4103803:
					charCosSet[num] =11; //퍼스트, 학자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
				// From here the tops belong to the 23xxxxx range, the leg value is ignored and the
				// pair is completed by the head accessory instead. Example: body 2300101 with head
				// 7100402 sets 3, while the same body with any head outside 71004xx sets 0,
				// whatever the leg is.
				case 2300000:
				case 2300001:
				case 2300002:
				case 2300003:
				switch (head) {
					case 7100300:
					case 7100301:
					case 7100302:
					case 7100303:
						charCosSet[num] =6; //케네스, 도로시 원피스
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
			case 2300100:
			case 2300101:
			case 2300102:
			case 2300103:
				switch (head) {
					case 7100400:
					case 7100401:
					case 7100402:
					case 7100403:
						charCosSet[num] =3; //루디, 레그심
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
					break;
				case 2300200:
				case 2300201:
				case 2300202:
				case 2300203:
					switch (head) {
						case 7100500:
						case 7100501:
						case 7100502:
						case 7100503:
						charCosSet[num] =4; // 기어, 갬블러
							break;
						default:
							charCosSet[num] = 0;
							break;
					}
					break;
			case 2300300:
			case 2300301:
			case 2300302:
			case 2300303:
				switch (head) {
					case 7100600:
					case 7100601:
					case 7100602:
					case 7100603:
					charCosSet[num] =5; //빨통, 모더니스트
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
			// A top outside every listed group also resets the slot to 0, so a code from an
			// earlier outfit never survives a call.
			default:
				charCosSet[num] = 0;
				break;
		}
			// Logs the stored code so each live lookup shows in the Unity console; setCosSelect
			// has no such log.
			Debug.Log("SET***"+charCosSet[num]);
			// Returns the value just written, so callers can use either the return value or
			// charCosSet[num] afterwards.
			return charCosSet[num];
		}

		/// <summary>
		/// Uses the same lookup table as setCos, but takes explicit top, bottom and head IDs
		/// instead of the coop player's current parts. This lets a code be computed for an outfit
		/// that is only being chosen. It still writes charCosSet[num], so calling it replaces
		/// whatever setCos stored for that index. Example: tops 2103500 with bottoms 4103501
		/// returns 8.
		/// </summary>
		public static int setCosSelect(int num,int tops, int bottoms, int heads){		


			// A change to any case here has to be mirrored in setCos, since the two switches carry
			// the same IDs and codes and nothing ties them together.
			switch(tops) {
			case 2100100:
			case 2100101:
			case 2100102:
			case 2100103:
				switch (bottoms) {
					case 4100100:
					case 4100101:
					case 4100102:
					case 4100103:
					charCosSet[num] =1; //가늘바, 뷰티에센셜
					break;
				default:
					charCosSet[num] = 0;
					break;
				}
			break;
	
	
			case 2100200:
			case 2100201:
			case 2100202:
			case 2100203:
				switch (bottoms) {
					case 4100200:
					case 4100201:
					case 4100202:
					case 4100203:
					case 4103900:
					case 4103901:
					case 4103902:
					case 4103903:
						charCosSet[num] =13; //도로시원피스, 헐랭이
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2100300:
			case 2100301:
			case 2100302:
			case 2100303:
				switch (bottoms) {
					case 4100300:
					case 4100301:
					case 4100302:
					case 4100303:
						charCosSet[num] =2; //단추quor, 바니텐평
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2102700:
			case 2102701:
			case 2102702:
			case 2102703:
				switch (bottoms) {
					case 4102700:
					case 4102701:
					case 4102702:
					case 4102703:
						charCosSet[num] =7; //하운드, 심블뤼엘
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2102800:
			case 2102801:
			case 2102802:
			case 2102803:
				switch (bottoms) {
					case 4102800:
					case 4102801:
					case 4102802:
					case 4102803:
					charCosSet[num] =7; //D마마, 타이츠
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2102900:
			case 2102901:
			case 2102902:
			case 2102903:
				switch (bottoms) {
					case 4102900:
					case 4102901:
					case 4102902:
					case 4102903:
					charCosSet[num] =12; //프레젠트, 모던슬카
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103000:
			case 2103001:
			case 2103002:
			case 2103003:
				switch (bottoms) {
					case 4103000:
					case 4103001:
					case 4103002:
					case 4103003:
						charCosSet[num] =12; //엄브렐라, 모던슬카
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103100:
			case 2103101:
			case 2103102:
			case 2103103:
				switch (bottoms) {
					case 4103100:
					case 4103101:
					case 4103102:
					case 4103103:
					charCosSet[num] =10; //어전, 오페라백
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
			case 2103200:
			case 2103201:
			case 2103202:
			case 2103203:
				switch (bottoms) {
					case 4103200:
					case 4103201:
					case 4103202:
					case 4103203:
					charCosSet[num] =10; //솔저, 심플서니
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103300:
			case 2103301:
			case 2103302:
			case 2103303:
				switch (bottoms) {
					case 4103300:
					case 4103301:
					case 4103302:
					case 4103303:
					charCosSet[num] =9; //세일러, 새노동자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103400:
			case 2103401:
			case 2103402:
			case 2103403:
				switch (bottoms) {
					case 4103400:
					case 4103401:
					case 4103402:
					case 4103403:
					charCosSet[num] =9; //a마마, 노동자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103500:
			case 2103501:
			case 2103502:
			case 2103503:
				switch (bottoms) {
					case 4103500:
					case 4103501:
					case 4103502:
					case 4103503:
					charCosSet[num] =8; //개러지, 그린카고
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
	
			case 2103600:
			case 2103601:
			case 2103602:
			case 2103603:
				switch (bottoms) {
					case 4103600:
					case 4103601:
					case 4103602:
					case 4103603:
					charCosSet[num] =8; //개러지, 요리사
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
	
			case 2103700:
			case 2103701:
			case 2103702:
			case 2103703:
				switch (bottoms) {
					case 4103700:
					case 4103701:
					case 4103702:
					case 4103703:
					charCosSet[num] =11; //퍼스트, 클리너
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
			case 2103800:
			case 2103801:
			case 2103802:
			case 2103803:
				switch (bottoms) {
					case 4103800:
					case 4103801:
					case 4103802:
					case 4103803:
					charCosSet[num] =11; //퍼스트, 학자
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
			break;
				// As in setCos, these 23xxxxx tops pair with heads and ignore bottoms. For
				// example, tops 2300300 with heads 7100601 returns 5.
				case 2300000:
				case 2300001:
				case 2300002:
				case 2300003:
				switch (heads) {
					case 7100300:
					case 7100301:
					case 7100302:
					case 7100303:
						charCosSet[num] =6; //케네스, 도로시 원피스
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
			case 2300100:
			case 2300101:
			case 2300102:
			case 2300103:
				switch (heads) {
					case 7100400:
					case 7100401:
					case 7100402:
					case 7100403:
						charCosSet[num] =3; //루디, 레그심
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
					break;
				case 2300200:
				case 2300201:
				case 2300202:
				case 2300203:
					switch (heads) {
						case 7100500:
						case 7100501:
						case 7100502:
						case 7100503:
						charCosSet[num] =4; // 기어, 갬블러
							break;
						default:
							charCosSet[num] = 0;
							break;
					}
					break;
			case 2300300:
			case 2300301:
			case 2300302:
			case 2300303:
				switch (heads) {
					case 7100600:
					case 7100601:
					case 7100602:
					case 7100603:
					charCosSet[num] =5; //빨통, 모더니스트
						break;
					default:
						charCosSet[num] = 0;
						break;
				}
				break;
			// An unknown top gives 0 here too, so the slot is always rewritten.
			default:
				charCosSet[num] = 0;
				break;
			}
			return charCosSet[num];
		}

	/// <summary>
	/// Returns true when the voice data named by the last entry of the chosen character's home
	/// voice table can be fetched, which tells the caller whether that final clip is available. num
	/// selects one of six tables, numbered 1 to 6. Each of those tables needs at least one entry,
	/// because the index used is Count-1.
	/// </summary>
	public static bool LoadEndHome(int num) {
		string fileName = string.Empty;
		// Any num outside 1 to 6 matches no case. fileName then stays string.Empty and is passed
		// to GetVoiceData unchanged.
		switch(num) {
		case 1:
			fileName = voiceLilyHomeDataTables[voiceLilyHomeDataTables.Count-1].fileName;
			break;
		case 2:
			fileName = voiceDasenHomeDataTables[voiceDasenHomeDataTables.Count-1].fileName;
			break;
		case 3:
			fileName = voiceRanatHomeDataTables[voiceRanatHomeDataTables.Count-1].fileName;
			break;
		case 4:
			fileName = voiceSingHomeDataTables[voiceSingHomeDataTables.Count-1].fileName;
			break;
		case 5:
			fileName = voiceNoelHomeDataTables[voiceNoelHomeDataTables.Count-1].fileName;
			break;
		case 6:
			fileName = voiceAlberHomeDataTables[voiceAlberHomeDataTables.Count-1].fileName;
			break;
		}

		// Only a non-null result counts as loaded; the returned data itself is not kept.
		if(SoundManager.GetVoiceData(fileName) != null) return true;

		return false;
	}
}
