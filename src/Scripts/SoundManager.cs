/*
 * Plays character voices, background music and sound effects through one shared instance, and
 * keeps the comma-separated list of voice tables in voiceDataSet. PlayVoiceCategory finds the
 * speaking player's slot and actor, works out a costume set number from the equipped parts, and
 * checks the slot's current category. It then plays either a fixed line or a random one through
 * PlayVoiceRand; both end in PlayVoiceAssetBundleStringPath, which looks the clip up among the
 * loaded voice bundle objects and otherwise falls back to Resources. voiceDataSet is state shared
 * by several methods: homeDataTablesSet parses it into tables and flags, RemoveSound swaps one
 * entry for another, and AddSound/UpdateSound turn it into PathDic before the load coroutines read
 * PathDic. LateUpdate clears the per-frame SE flags, so a given SE starts at most once per frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public partial class SoundManager : MonoBehaviour {

	#region method
	/// <summary> 音声を再生 </summary>
	/// <param name="userID"> user </param>
	/// <param name="index"> 連想配列若しくは配列の指数 </param>
	/// <param name="actorID">キャラクター番号</param>
	/// <param name="category">type</param>
	/// <param name="isFirst">True:最初のアタック音声か</param>
	public static void PlayVoiceCategory(int userID, int actorID, int index, VOICEChannel.VoiceCategory category, bool isFirst = false)
	{
		// This reads the volume before actorID is resolved below, so a call that names the speaker
		// only by userID or index looks up key -1 and gets 1.0 unless charaVoiceTables holds that
		// key.
		float volume = GetCharaVoiceVolume(actorID);

		// Slot in CoopPlayerList for the speaker; it also picks the voice channel. If no slot is
		// found it stays -1, and the in-game path returns before playing anything.
		int nowChara = -1;
		//ボイス追加
		//category ボイスタイプによって音声を変更できます
		if(GameManager.GameStatus != GameManager.EnumGameStatus.NONE)
		{
			// With an empty player list no lookup runs, nowChara stays -1, and the method returns
			// after the name lookup.
			if(GameManager.CoopPlayerList.Count > 0)
			{
				// Exactly one of the three identifiers is expected to be set (not -1). Any other
				// mix matches none of these branches and leaves nowChara at -1.
				if(userID != -1 && index == -1 && actorID == -1 )
				{
					// Only the first six slots are searched, and the first matching UserID wins.
					for(int i=0;i<6 && i<GameManager.CoopPlayerList.Count;i++)
					{
						// UserID is turned into text and parsed back to int, so it must print as a
						// plain integer; otherwise int.Parse throws a FormatException.
						if(userID == int.Parse(string.Empty + GameManager.CoopPlayerList[i].UserID))
						{
							actorID = (int)GameManager.CoopPlayerList[i].ActName;
							nowChara = i;
							break;
						}
					}
				}
				else if(userID == -1 && index != -1 && actorID == -1 )
				{
					// An index past the end of the list logs an error and returns without stopping
					// or playing any voice.
					if(GameManager.CoopPlayerList.Count > index)
					{
						actorID = (int)GameManager.CoopPlayerList[index].Actor.MyActorName;
						userID = int.Parse(string.Empty + GameManager.CoopPlayerList[index].UserID);
						nowChara = index;
					}
					else
					{
						Debug.LogError("要素数内に存在しない番号です：" + index);
						return;
					}

				}
				else if(userID == -1 && index == -1 && actorID != -1 )
				{
					// Reverse lookup from actor to slot. If two slots share an actor, the first
					// one is used.
					for(int i=0;i<6 && i<GameManager.CoopPlayerList.Count;i++)
					{
						if(actorID == (int)GameManager.CoopPlayerList[i].ActName)
						{
							userID = int.Parse(string.Empty + GameManager.CoopPlayerList[i].UserID);
							nowChara = i;
							break;
						}
					}
				}
			}
			
			// Only actor IDs 1–6 get a name here. Any other ID leaves name empty, so the paths
			// built later have no character prefix.
			string name = String.Empty;
			switch (actorID)
			{
			case 1:
				name = "lily";
				break;
			case 2:
				name = "dasen";
				break;
			case 3:
				name = "ranat";
				break;
			case 4:
				name = "sing";
				break;
			case 5:
				name = "noel";
				break;
			case 6:
				name = "alber";
				break;
			}

			// Shared static copy of the resolved actor. It is written before the nowChara check,
			// so it changes even when nothing plays.
			charCopy = actorID;
			
			int parSetNum = 0;
			if (nowChara == -1)
			{
				return;
			}
			// The equipped body, leg and head-accessory codes, as ints, decide the costume set
			// below.
			int bodyNum = (int)GameManager.CoopPlayerList [nowChara].Actor.PartsChange.NowBodyParts;
			int legNum = (int)GameManager.CoopPlayerList [nowChara].Actor.PartsChange.NowLegParts;
			int crownNum = (int)GameManager.CoopPlayerList [nowChara].Actor.PartsChange.NowHeadAccessory;
			
			// Each case group is four consecutive codes ending in 00–03. Bodies in the 21xxxxx
			// groups need legs from the listed group to give a nonzero set; bodies in the 23xxxxx
			// groups check the head accessory instead. Any other combination gives 0. For example,
			// body 2100201 with legs 4103902 gives 13, but the same body with legs 4100100 gives
			// 0.
			switch (bodyNum)
			{
			case 2100100:
			case 2100101:
			case 2100102:
			case 2100103:
				//ここから算出
				switch (legNum) 
				{
				case 4100100:
				case 4100101:
				case 4100102:
				case 4100103:
					parSetNum = 1;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2100200:
			case 2100201:
			case 2100202:
			case 2100203:
				//ここから算出
				switch (legNum) 
				{
				case 4100200:
				case 4100201:
				case 4100202:
				case 4100203:
				case 4103900:
				case 4103901:
				case 4103902:
				case 4103903:
					parSetNum = 13;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2100300:
			case 2100301:
			case 2100302:
			case 2100303:
				//ここから算出
				switch (legNum) 
				{
				case 4100300:
				case 4100301:
				case 4100302:
				case 4100303:
					parSetNum = 2;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2102700:
			case 2102701:
			case 2102702:
			case 2102703:
				//ここから算出
				switch (legNum) 
				{
				case 4102700:
				case 4102701:
				case 4102702:
				case 4102703:
					// Bodies 21027xx and 21028xx both lead to set 7 with their matching legs.
					// Several other pairs below also share one set number (12, 10, 9, 8, 11).
					parSetNum = 7;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2102800:
			case 2102801:
			case 2102802:
			case 2102803:
				//ここから算出
				switch (legNum) 
				{
				case 4102800:
				case 4102801:
				case 4102802:
				case 4102803:
					parSetNum = 7;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2102900:
			case 2102901:
			case 2102902:
			case 2102903:
				//ここから算出
				switch (legNum) 
				{
				case 4102900:
				case 4102901:
				case 4102902:
				case 4102903:
					parSetNum = 12;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103000:
			case 2103001:
			case 2103002:
			case 2103003:
				//ここから算出
				switch (legNum) 
				{
				case 4103000:
				case 4103001:
				case 4103002:
				case 4103003:
					parSetNum = 12;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103100:
			case 2103101:
			case 2103102:
			case 2103103:
				//ここから算出
				switch (legNum) 
				{
				case 4103100:
				case 4103101:
				case 4103102:
				case 4103103:
					parSetNum = 10;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103200:
			case 2103201:
			case 2103202:
			case 2103203:
				//ここから算出
				switch (legNum) 
				{
				case 4103200:
				case 4103201:
				case 4103202:
				case 4103203:
					parSetNum = 10;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103300:
			case 2103301:
			case 2103302:
			case 2103303:
				//ここから算出
				switch (legNum) 
				{
				case 4103300:
				case 4103301:
				case 4103302:
				case 4103303:
					parSetNum = 9;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103400:
			case 2103401:
			case 2103402:
			case 2103403:
				//ここから算出
				switch (legNum) 
				{
				case 4103400:
				case 4103401:
				case 4103402:
				case 4103403:
					parSetNum = 9;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103500:
			case 2103501:
			case 2103502:
			case 2103503:
				//ここから算出
				switch (legNum) 
				{
				case 4103500:
				case 4103501:
				case 4103502:
				case 4103503:
					parSetNum = 8;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103600:
			case 2103601:
			case 2103602:
			case 2103603:
				//ここから算出
				switch (legNum) 
				{
				case 4103600:
				case 4103601:
				case 4103602:
				case 4103603:
					parSetNum = 8;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103700:
			case 2103701:
			case 2103702:
			case 2103703:
				//ここから算出
				switch (legNum) 
				{
				case 4103700:
				case 4103701:
				case 4103702:
				case 4103703:
					parSetNum = 11;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2103800:
			case 2103801:
			case 2103802:
			case 2103803:
				//ここから算出
				switch (legNum)
				{
				case 4103800:
				case 4103801:
				case 4103802:
				case 4103803:
					parSetNum = 11;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			// From here on, the head accessory decides the set instead of the legs. For example,
			// body 2300100 with accessory 7100402 gives 3.
			case 2300000:
			case 2300001:
			case 2300002:
			case 2300003:
				//ここから算出
				switch (crownNum) 
				{
				case 7100300:
				case 7100301:
				case 7100302:
				case 7100303:
					parSetNum = 6;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2300100:
			case 2300101:
			case 2300102:
			case 2300103:
				//ここから算出
				switch (crownNum) 
				{
				case 7100400:
				case 7100401:
				case 7100402:
				case 7100403:
					parSetNum = 3;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2300200:
			case 2300201:
			case 2300202:
			case 2300203:
				//ここから算出
				switch (crownNum) 
				{
				case 7100500:
				case 7100501:
				case 7100502:
				case 7100503:
					parSetNum = 4;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			case 2300300:
			case 2300301:
			case 2300302:
			case 2300303:
				//ここから算出
				switch (crownNum) 
				{
				case 7100600:
				case 7100601:
				case 7100602:
				case 7100603:
					parSetNum = 5;
					break;
				default:
					parSetNum = 0;
					break;
				}
				break;
			default:
				parSetNum = 0;
				break;
			}
			
			// Shared static copy of the computed set number, kept alongside charCopy.
			parSetNumCopy = parSetNum;
			
			
			
			// The request goes ahead only if the slot's current category, cast to int, is greater
			// than or equal to the requested one. When it does, the slot's voice is stopped and
			// the new category recorded before anything plays, so a lower or equal value
			// interrupts the voice already playing.
			if(nowChara != -1 && actorID != -1 && ( (int)VOICEChannel.getCategory(nowChara) >= (int)category) )
			{
				VoiceStopLocal(nowChara);
				VOICEChannel.setCategory(nowChara, category);
				
				// A request made directly with ATTACK_NORMAL_COMBO falls through both branches:
				// the slot's voice is stopped and the category recorded, but nothing new plays.
				if (category != VOICEChannel.VoiceCategory.COMMUNICATION && category != VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO)
				{
					if (category == VOICEChannel.VoiceCategory.ATTACK_NORMAL)
					{
						if(!isFirst)
						{
							//そのクエストに入った際、最初の音声を発声させた際に発生するコメントなど。
							if(GameManager.ComboNum == 0)
							{
								// A combo count of 0 clears all five milestone flags, so each
								// milestone line can play again in the next combo.
								for(int i=0;i<5;i++)
								{
									comboBool[i] = false;
								}
							}

							// Above 100, every multiple of 10 clears flag 4 just before the checks
							// below. The last range therefore replays its line on each tenth hit:
							// at 120, flag 4 is cleared, then the final branch sees it false and
							// plays entry 43.
							if(GameManager.ComboNum > 100 && GameManager.ComboNum % 10 == 0)
							{
								comboBool[4] = false;
							}

							//コンボ数による変更
							if((10 <= GameManager.ComboNum) && (GameManager.ComboNum < 30))
							{
								if(! comboBool[0])
								{
									comboBool[0] = true;
									
									// Records the combo category so the check at the top of this
									// block compares later requests against it while the milestone
									// line plays.
									VOICEChannel.setCategory(nowChara, VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO);
									
									// Milestone lines use fixed entries 39–43 of
									// VoiceRandomData.arrayStrSemi. The character name serves as
									// both directory and file prefix.
									PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[39], volume );
								}
								else
								{
									if(! _instance._VoiceChannel.GetVoiceIsPlay(0))
									{
										PlayVoiceRand(name, actorID, parSetNum, category, volume);
									}
								}
							}
							else if((30 <= GameManager.ComboNum) && (GameManager.ComboNum < 50))
							{
								if(! comboBool[1])
								{
									comboBool[1] = true;
									
									VOICEChannel.setCategory(nowChara, VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO);
									
									PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[40], volume );
								}
								else
								{
									if(! _instance._VoiceChannel.GetVoiceIsPlay(0))
									{
										PlayVoiceRand(name, actorID, parSetNum, category, volume);
									}
								}
							}
							else if((50 <= GameManager.ComboNum) && (GameManager.ComboNum < 100))
							{
								if(! comboBool[2])
								{
									comboBool[2] = true;
									
									VOICEChannel.setCategory(nowChara, VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO);
									
									PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[41], volume );
								}
								else
								{
									if(! _instance._VoiceChannel.GetVoiceIsPlay(0))
									{
										PlayVoiceRand(name, actorID, parSetNum, category, volume);
									}
								}
							}
							else if((100 <= GameManager.ComboNum) && (GameManager.ComboNum < 110))
							{
								if(! comboBool[3])
								{
									comboBool[3] = true;
									
									VOICEChannel.setCategory(nowChara, VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO);
									
									PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[42], volume );
								}
								else
								{
									if(! _instance._VoiceChannel.GetVoiceIsPlay(0))
									{
										PlayVoiceRand(name, actorID, parSetNum, category, volume);
									}
								}
							}
							else if(110 <= GameManager.ComboNum && GameManager.ComboNum % 10 == 0)
							{
								//100以上から10連ごとに発声

								if(! comboBool[4])
								{
									comboBool[4] = true;
									
									VOICEChannel.setCategory(nowChara, VOICEChannel.VoiceCategory.ATTACK_NORMAL_COMBO);
									
									PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[43], volume );
								}
								else
								{
									if(! _instance._VoiceChannel.GetVoiceIsPlay(0))
									{
										PlayVoiceRand(name, actorID, parSetNum, category, volume);
									}
								}
							}
							else
							{
								// Combo counts under 10, and counts of 110 or more that are not
								// multiples of 10, always get a random attack line with no channel
								// check.
								PlayVoiceRand(name, actorID, parSetNum, category, volume);
							}
						}
						else
						{
							//最初のアタック音声の場合、コンボ数を無視して、初期のアタック音声を返す
							PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[52], volume );
						}
					}
					else
					{
						// Only SKILL, QUEST_START, QUEST_CLEAR and HOME lines use a
						// costume-specific directory. Every other category uses the bare character
						// name.
						string directoryName = String.Empty;
						
						if( category == VOICEChannel.VoiceCategory.SKILL || 
						   	category == VOICEChannel.VoiceCategory.QUEST_START ||
						   	category == VOICEChannel.VoiceCategory.QUEST_CLEAR ||
						   	category == VOICEChannel.VoiceCategory.HOME )
						{


							// The switch above only assigns 0–13, so one of these branches always
							// matches. For example, actor 1 with set 13 uses directory
							// "lilyStudent".
							if(parSetNum == 0)
							{
								directoryName = name + "Default";
							}
							else if(parSetNum == 1)
							{
								directoryName = name + "Housemaid";
							}
							else if(parSetNum == 2)
							{
								directoryName = name + "Ouendan";
							}
							else if(parSetNum == 3)
							{
								directoryName = name + "Neko";
							}
							else if(parSetNum == 4)
							{
								directoryName = name + "Tanu";
							}
							else if(parSetNum == 5)
							{
								directoryName = name + "Kuma";
							}
							else if(parSetNum == 6)
							{
								directoryName = name + "Usa";
							}
							else if(parSetNum == 7)
							{
								directoryName = name + "Sword";
							}
							else if(parSetNum == 8)
							{
								directoryName = name + "Hanmmer";
							}
							else if(parSetNum == 9)
							{
								directoryName = name + "Bow";
							}
							else if(parSetNum == 10)
							{
								directoryName = name + "Fist";
							}
							else if(parSetNum == 11)
							{
								directoryName = name + "Gun";
							}
							else if(parSetNum == 12)
							{
								directoryName = name + "Axes";
							}
							else if(parSetNum == 13)
							{
								directoryName = name + "Student";
							}
						}
						else
						{
							directoryName = name;
						}
						
						// parSetNum is passed along as well, because the random pick depends on
						// actor, set and category.
						PlayVoiceRand( directoryName, actorID, parSetNum, category, volume );
					}
				}
				else if( category == VOICEChannel.VoiceCategory.COMMUNICATION)
				{
					// The pending communication name comes from SetPlayVoiceCommunication. It is
					// reset to NONE before the clip plays, so each request plays once. If it is
					// NONE, the slot is stopped and nothing plays.
					if(GetPlayVoiceCommunication() == VoiceCommunicationName.AISATU)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						// All communication lines share the "inGameCommunication" directory and
						// use fixed entries 45–51.
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[45], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.KANSHA)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[46], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.SHAZAI)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[47], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.OWAKARE)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[48], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.NETA)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[49], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.RUN)
					{

						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[50], volume );
					}
					else if(GetPlayVoiceCommunication() == VoiceCommunicationName.OK)
					{
						SetPlayVoiceCommunication(VoiceCommunicationName.NONE);
						PlayVoiceAssetBundleStringPath( "inGameCommunication", name, VoiceRandomData.arrayStrSemi[51], volume );
					}
				}
			}
		}
		else
		{
			// Outside a game the same 1–6 name mapping applies. No player lookup runs, so only
			// calls that give actorID alone reach playback.
			string name = String.Empty;
			switch (actorID)
			{
			case 1:
				name = "lily";
				break;
			case 2:
				name = "dasen";
				break;
			case 3:
				name = "ranat";
				break;
			case 4:
				name = "sing";
				break;
			case 5:
				name = "noel";
				break;
			case 6:
				name = "alber";
				break;
			}


			if (userID == -1 && index == -1 && actorID != -1)
			{
				// This path always uses voice slot 0, whatever the actor.
				VoiceStopLocal(0);

				//NPCの場合、ゲーム中のボイスは未設定なのでとりあえず0番にのみ設定されているものをだします。
				if(category != VOICEChannel.VoiceCategory.LV_UP)
				{
					// Only set 0 is used here, as the existing comment notes.
					int parSetNum = 0;
					
					PlayVoiceRand(name, actorID, parSetNum, category, volume);
				}
				else if(category == VOICEChannel.VoiceCategory.LV_UP)
				{
					// A level-up plays fixed entry 44 instead of a random pick.
					PlayVoiceAssetBundleStringPath( name, name, VoiceRandomData.arrayStrSemi[44], volume );
				}
			}
		}
	}
	
	//ボイスの設定
	public static void SetPlayVoiceCommunication(VoiceCommunicationName _CommunicationName)
	{
		// Stored in static state; the next COMMUNICATION request in PlayVoiceCategory reads it and
		// clears it.
		CommunicationName = _CommunicationName;
	}
	
	public static VoiceCommunicationName GetPlayVoiceCommunication()
	{
		return CommunicationName;
	}

	//ボイスが現在存在しているかを調べる。
	public static bool GetVoiceIsPlay(int num)
	{
		// Static pass-through to the voice channel's per-slot playing check.
		return _instance._VoiceChannel.GetVoiceIsPlay(num);
	}

	/// <summary>
	/// ランダムな音声を再生する
	/// </summary>
	/// <param name="directoryName">Directory name.</param>
	/// <param name="ActerID">Acter I.</param>
	/// <param name="parSetNum">Par set number.</param>
	/// <param name="category">Category.</param>
	/// <param name="volume">Volume.</param>
	public static void PlayVoiceRand(string directoryName, int ActerID, int parSetNum, VOICEChannel.VoiceCategory category, float volume = 1.0f)
	{
		// The channel picks the random file name from actor, set and category. The name mapping
		// here also covers 1001–1012, and an unmapped ID leaves the prefix empty. For example,
		// directory "lilyStudent", actor 1 and file f give the path "lilyStudent/lily_f".
		string filename = _instance._VoiceChannel.getRandDataReturn(ActerID, parSetNum, category);

		string name = String.Empty;
		
		switch (ActerID)
		{
		case 1:
			name = "lily";
			break;
		case 2:
			name = "dasen";
			break;
		case 3:
			name = "ranat";
			break;
		case 4:
			name = "sing";
			break;
		case 5:
			name = "noel";
			break;
		case 6:
			name = "alber";
			break;
		case 1001:
			name = "fritz";
			break;
		case 1002:
			name = "gaudi";
			break;
		case 1003:
			name = "xena";
			break;
		case 1004:
			name = "nunly";
			break;
		case 1005:
			name = "popo";
			break;
		case 1006:
			name = "kluge";
			break;
		case 1007:
			name = "misak";
			break;
		case 1008:
			name = "theo";
			break;
		case 1009:
			name = "tibe";
			break;
		case 1010:
			name = "lmel";
			break;
		case 1011:
			name = "mugu";
			break;
		case 1012:
			name = "echo";
			break;
		}
		
		PlayVoiceAssetBundleStringPath(directoryName, name, filename, volume);
	}


	/// <summary>
	/// アセットバンドルのボイスを再生する
	/// </summary>
	/// <param name="directoryName">Enum.DirName.~</param>
	/// <param name="charName">キャラの名前</param>
	/// <param name="commonfileName">音声ファイルの名前</param>
	/// <param name="volume">Volume.</param>
	public static void PlayVoiceAssetBundleStringPath(string directoryName, string charName, string commonfileName, float volume = 1.0f)
	{
		//ボイスオフなら処理しない
		if(!isVoiceOn)
		{
			// With voices off, nothing is looked up or logged.
			return;
		}

		// Only the clip found for this path is used from the VoiceData. The same path string is
		// rebuilt on the next line for the lookup.
		VoiceData data = new VoiceData(volume, (directoryName + "/" + charName + "_" + commonfileName));
		AudioClip clip = null;
		string strFile = directoryName + "/" + charName + "_" + commonfileName;
		// Finds the clip among the loaded voice bundle objects, or falls back to Resources.
		data.audioClip = GetVoiceData(strFile);
		clip = data.audioClip;
		
		//より古い音声は上書きで再生
		if(clip == null)
		{
			// A missing clip only logs a warning: nothing plays and no exception escapes.
			Debug.LogWarning("audioClipNull:" + strFile);
		}

		if (clip != null) {
			_instance._VoiceChannel.PlayVoice (clip, volume);
		}

	}
	
	/// <summary> 指定したVoiceを止める </summary>
	public static void VoiceStopLocal(int num)
	{
		// Stops only the given slot. PlayVoiceCategory passes the player's slot index here.
		_instance._VoiceChannel.VoiceStopLocal(num);
	}
	
	/// <summary> 全てのVoiceを止める </summary>
	public static void VoiceStopAll()
	{
		_instance._VoiceChannel.VoiceStopAll();
	}

	/// <summary> BGMOnOff </summary>
	/// <param name="BGMOnName">再生するBGM</param>
	public static void BGMOnOff(string BGMOnName = "")
	{
		// Toggles the flag. Turning it on starts music only when a name is given, so the default
		// empty name turns BGM on without playing anything. The string overload of PlayBGM uses
		// Enum.Parse, which throws ArgumentException for an unknown name.
		isBGMOn = !isBGMOn;
		if (isBGMOn)
		{
			if(BGMOnName != string.Empty)
			{
				PlayBGM( BGMOnName );
			}
		}
		else
		{
			StopBGM();
		}
	}
	
	/// <summary> SEOnOff </summary>
	public static void SEOnOff()
	{
		// Toggling either way stops every SE now playing.
		isSEOn = !isSEOn;
		SEStopAll();
	}
	
	/// <summary>
	/// AssetBundle用
	/// </summary>
	public static void homeDataTablesSet()
	{

		// The null test comes first so that Length can be read. The Length and Empty tests are the
		// same condition.
		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{

			string[] stArrayData = voiceDataSet.Split(',');
			
			// vcount is the shared entry count. RemoveSound also loops to vcount, so it must match
			// voiceDataSet as last parsed here.
			vcount = stArrayData.Length;

			string copyDataSet = string.Empty;

			// Only one leading empty entry is removed. For example, ",lilyHome,npcDefault" becomes
			// "lilyHome,npcDefault" with vcount 2. Empty entries elsewhere stay.
			if(stArrayData[0] == string.Empty)
			{
				//先頭がからだったら、カラを抜いて配列をずらす。
				for(int i=0;i<vcount - 1;i++)
				{
					if(i != 0)
					{
						copyDataSet += "," + stArrayData[i+1];
					}
					else
					{
						copyDataSet += stArrayData[i+1];
					}
				}
				
				voiceDataSet = copyDataSet;
				
				stArrayData = voiceDataSet.Split(',');


				vcount = stArrayData.Length;
			}

			// Only indexes below vcount are reset, so index 6 is preset to 1 only when there are
			// at least seven entries.
			for(int i=0;i<vcount;i++)
			{
				//npcDefaultは常に適応する。
				if(i == 6)
				{
					voiceDataBool[i] = 1;
				}
				else
				{
					voiceDataBool[i] = 0;
				}
			}

			// Tables are stored by the entry's position (i), but the flags by a fixed slot per
			// name (0–6). An unknown entry leaves voiceCharDataTables[i] as it was.
			for(int i=0;i<vcount;i++)
			{

				switch (stArrayData[i])
				{
				case "lilyHome":
					
					voiceCharDataTables[i] = voiceLilyHomeDataTables;
					voiceDataBool[0] = 1;
					break;

				case "dasenHome":
					
					voiceCharDataTables[i] = voiceDasenHomeDataTables;
					voiceDataBool[1] = 1;
					break;
					
				case "ranatHome":
					
					voiceCharDataTables[i] = voiceRanatHomeDataTables;
					voiceDataBool[2] = 1;
					break;

				case "singHome":
					
					voiceCharDataTables[i] = voiceSingHomeDataTables;
					voiceDataBool[3] = 1;
					break;
					
				case "noelHome":
					
					voiceCharDataTables[i] = voiceNoelHomeDataTables;
					voiceDataBool[4] = 1;
					break;
					
				case "alberHome":
					
					voiceCharDataTables[i] = voiceAlberHomeDataTables;
					voiceDataBool[5] = 1;
					break;
					
				case "npcDefault":
					
					voiceCharDataTables[i] = voiceNPCDefaultDataTables;
					voiceDataBool[6] = 1;
					break;
				}
			}
		}
	}
	
	//引き継ぎ実行系ボイス入れ替え
	
	public static void RemoveSoundSub(int ActerID0, int ActerID1)
	{
		// Public entry that forwards to RemoveSound.
		RemoveSound( ActerID0, ActerID1 );
	}
	
	/// <summary>
	/// Replaces ActerID0's entry in voiceDataSet with the entry name for ActerID1. ID 0 means
	/// "npcDefault" and IDs 1–6 the character home tables. Equal IDs are rejected with a warning.
	/// </summary>
	private static void RemoveSound(int ActerID0, int ActerID1)
	{
		string addData = String.Empty;
		string copyString = String.Empty;

		int tableIndex = -1;

		if (ActerID0 == ActerID1)
		{
			Debug.LogWarning("同じテーブルが入力さています。" + ActerID0 + "," + ActerID1);
			return;
		}

		switch (ActerID0)
		{
		case 1:
			
			addData = "lilyHome";
			break;
		case 2:
			
			addData = "dasenHome";
			break;
		case 3:
			
			addData = "ranatHome";
			break;
		case 4:
			
			addData = "singHome";
			break;
		case 5:
			
			addData = "noelHome";
			break;
		case 6:
			
			addData = "alberHome";
			break;
		case 0:

			addData = "npcDefault";
			break;
		default:
			
			Debug.LogWarning("テーブルが存在しません" + ActerID0 + "," + ActerID1);
			break;
		}

		// Position of ActerID0's entry in the list. It is also used as the index into
		// voiceCharDataTables, which homeDataTablesSet fills by the same positions.
		tableIndex = Array.IndexOf(voiceDataSet.Split(','), addData);
		
		if(tableIndex != -1)
		{
			
			if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
			{
				string[] stArrayData = voiceDataSet.Split(',');
				
				if (stArrayData.Length > 0)
				{
					// For each non-empty entry, copyString is set to ActerID1's entry name only if
					// the table at tableIndex has at least one key. It is assigned after the
					// Insert call, so an exception there skips the assignment, and the empty catch
					// swallows it.
					for (int count = 0; count < stArrayData.Length; count++)
					{
						if (stArrayData[count] != string.Empty)
						{
							try
							{
								switch(ActerID1)
								{
								case 1:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//判別用音声のテーブルをこちらのIDを特定して、真っ先に引っ付けておいてあげる。差し込んでおく
										
										//欲しいデータだけ取得
										
										stArrayData[count].Insert(tableIndex, voiceLilyHomeDataTables[index].fileName);
										
										copyString = "lilyHome";
									}
									
									break;
									
								case 2:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceDasenHomeDataTables[index].fileName);
										
										copyString = "dasenHome";
									}
									
									break;
									
								case 3:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceRanatHomeDataTables[index].fileName);
										
										copyString = "ranatHome";
									}
									
									break;
									
								case 4:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceSingHomeDataTables[index].fileName);
										
										copyString = "singHome";
									}
									
									break;
									
								case 5:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceNoelHomeDataTables[index].fileName);
										
										copyString = "noelHome";
									}
									
									break;
									
								case 6:
									
									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceAlberHomeDataTables[index].fileName);
										
										copyString = "alberHome";
									}
									
									break;
									
								case 0:

									foreach(int index in voiceCharDataTables[tableIndex].Keys)
									{
										//欲しいデータだけ取得
									
										stArrayData[count].Insert(tableIndex, voiceNPCDefaultDataTables[index].fileName);
										
										copyString = "npcDefault";
									}
									
									break;
									
								default:
									
									Debug.LogWarning("テーブルが存在しません:" + ActerID0 + "," + ActerID1);
									break;
								}
							}
							catch
							{
							}
							
							
						}
						
					}
					
					
				}
			}
			
			
		}
		else
		{
			Debug.LogWarning("テーブルが存在しません" + ActerID0 + "," + ActerID1);
		}
		
		// Every entry equal to addData is replaced with copyString, then the first vcount entries
		// are joined again with commas. For example, RemoveSound(1, 2) turns "lilyHome,npcDefault"
		// into "dasenHome,npcDefault". If copyString was never set, the matching entry is blanked.
		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{
			
			string[] stArrayData = voiceDataSet.Split(',');
			
			for(int i=0;i<vcount;i++)
			{
				
				if(stArrayData[i] == string.Empty)
				{
					continue;
				}
				
				//vcopyには入れ替えて後のデータを入れる
				if(addData == stArrayData[i])
				{
					stArrayData[i] = copyString;
					
				}
			}
			
			voiceDataSet = string.Empty;
			
			// Rebuilt by concatenation, with a comma before every entry except the first, so the
			// layout stays as homeDataTablesSet expects.
			for(int i=0;i<vcount;i++)
			{
				
				if(i != 0)
				{
					voiceDataSet += "," + stArrayData[i];
				}
				else
				{
					voiceDataSet += stArrayData[i];
				}
			}

		}
	}
	
	/// <summary>
	/// Resets FinishLoading and rebuilds PathDic: six fixed bundle keys mapped to themselves, then
	/// one voice entry per position. It then starts DataUpdateLoad with the actor numbers.
	/// </summary>
	private void UpdateSound(int removeActorNum,  int addActorNum)
	{
		FinishLoading = false;
		
		PathDic = new Dictionary<string, string>();
		PathDic.Add("BGM", "BGM");
		PathDic.Add("SE", "SE");
		PathDic.Add("adv", "adv");
		PathDic.Add("all", "all");
		PathDic.Add("battle", "battle");
		PathDic.Add("jingle", "jingle");
		
		
		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{
			string[] stArrayData = voiceDataSet.Split(',');
			if (stArrayData.Length > 0)
			{
				for (int i = 0; i < stArrayData.Length; i++)
				{
					if (stArrayData[i] != string.Empty)
					{
						try
						{
							// Entries line up with array by position, and empty entries still use
							// up a position. For example, "lilyHome,,npcDefault" maps array[0] to
							// lilyHome and array[2] to npcDefault. A duplicate key or an index
							// past the end of array is skipped by the catch.
							PathDic.Add(array[i], stArrayData[i]);
						}
						catch
						{
						}
					}
				}
			}
		}
		
		SoundUpdateLoad(removeActorNum,addActorNum);
	}

	/// <summary>
	/// Same PathDic rebuild as UpdateSound, followed by a full load. PathDic must be filled first,
	/// because LoadData looks every name up in it.
	/// </summary>
	private void AddSound()
	{
		FinishLoading = false;
		
		PathDic = new Dictionary<string, string>();
		PathDic.Add("BGM", "BGM");
		PathDic.Add("SE", "SE");
		PathDic.Add("adv", "adv");
		PathDic.Add("all", "all");
		PathDic.Add("battle", "battle");
		PathDic.Add("jingle", "jingle");
		
		
		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{
			string[] stArrayData = voiceDataSet.Split(',');
			if (stArrayData.Length > 0)
			{
				for (int i = 0; i < stArrayData.Length; i++)
				{
					if (stArrayData[i] != string.Empty)
					{
						try
						{
							PathDic.Add(array[i], stArrayData[i]);
						}
						catch
						{
						}
					}
				}
			}
		}

		SoundLoad();
	}


	
	public void SoundLoad()
	{
		// The coroutine runs on this instance; the method returns at once.
		StartCoroutine(DataLoad());
	}

	public void SoundUpdateLoad(int removeActorNum, int addActorNum)
	{
		StartCoroutine(DataUpdateLoad(removeActorNum, addActorNum));
	}

	/// <summary>
	/// BGM and SE bundles load only when their flags are false; this coroutine does not set those
	/// flags. Each LoadData waits for AssetBundleManager to be idle and then starts the load
	/// without waiting for it. The yields here therefore only order the starts, and the final loop
	/// waits for the loads to finish.
	/// </summary>
	public IEnumerator DataLoad()
	{
		NowLoading = true;
		List<string> voiceDataList = new List<string>();
		if (!BGMLoaded)
		{
			List<string> bgmDataList = new List<string>();
			bgmDataList.Add("BGM");
			yield return StartCoroutine(LoadData(bgmDataList, "BGM"));
		}
		if (!SELoaded)
		{
			List<string> seDataList = new List<string>();
			seDataList.Add("adv");
			seDataList.Add("all");
			seDataList.Add("battle");
			seDataList.Add("jingle");
			yield return StartCoroutine(LoadData(seDataList, "SE"));
		}

		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{
			string[] stArrayData = voiceDataSet.Split(',');
			if (stArrayData.Length > 0)
			{
				for (int i = 0; i < stArrayData.Length; i++)
				{
					if (stArrayData[i] != string.Empty)
					{
						try
						{
							// The list holds PathDic keys (array[i]), not paths; LoadData resolves
							// them through PathDic.
							voiceDataList.Add(array[i]);
						}
						catch
						{
						}
					}
				}
			}
		}
		yield return StartCoroutine(LoadData(voiceDataList, "VOICE"));
		
		while (AssetBundleManager.NowLoading)
		{
			yield return null;
		}
		
		NowLoading = false;

		yield break;
	}

	/// <summary>
	/// Builds the same voice key list as DataLoad and marks NowLoading for the whole call.
	/// </summary>
	public IEnumerator DataUpdateLoad(int removeActorNum, int addActorNum)
	{
		NowLoading = true;

		List<string> voiceDataList = new List<string>();

		if(voiceDataSet != null && voiceDataSet.Length > 0 && voiceDataSet != string.Empty)
		{
			string[] stArrayData = voiceDataSet.Split(',');
			if (stArrayData.Length > 0)
			{
				for (int i = 0; i < stArrayData.Length; i++)
				{
					if (stArrayData[i] != string.Empty)
					{
						try
						{
							voiceDataList.Add(array[i]);
						}
						catch
						{
						}
					}
				}
			}
		}

		UpdateLoad(voiceDataList, "VOICE", removeActorNum, addActorNum);

		while (AssetBundleManager.NowLoading)
		{
			yield return null;
		}
		
		NowLoading = false;
		
		yield break;
	}

	
	/// <summary>
	/// 指定したリストのサウンドを読み込む
	/// </summary>
	public void Load(List<string> _nameList, string kind)
	{
		// Starts LoadData without waiting for it.
		StartCoroutine(LoadData(_nameList, kind));
	}

	public void UpdateLoad(List<string> _nameList, string kind, int RemoveActorNum, int AddActorNum)
	{
	}

	/// <summary>
	/// Each kind clears its own list before refilling it, so clips of that kind loaded earlier are
	/// no longer found by the Get…Data lookups until the new load fills the list.
	/// </summary>
	private IEnumerator LoadData(List<string> _nameList, string kind)
	{
		while (AssetBundleManager.NowLoading)
		{
			yield return null;
		}
		
		if (kind == "BGM")
		{
			loadBGMDataList.Clear();
			StartCoroutine(AssetBundleManager.Instance.SOLoadData(_nameList, PathDic, loadBGMDataList));
		}
		else if (kind == "SE")
		{
			loadSEDataList.Clear();
			StartCoroutine(AssetBundleManager.Instance.SOLoadData(_nameList, PathDic, loadSEDataList));
		}
		else if (kind == "VOICE")
		{
			string checkName = string.Empty;
			if (_nameList.Count > 0)
			{
				foreach (string name in _nameList)
				{
					// A name missing from PathDic throws KeyNotFoundException here and ends the
					// coroutine. The voice load starts only if at least one mapped path is
					// non-empty.
					checkName += PathDic[name];
				}
				
				if (checkName != string.Empty && _nameList.Count != 0)
				{
					loadVoiceDataList.Clear();

					StartCoroutine(AssetBundleManager.Instance.SOLoadData(_nameList, PathDic, loadVoiceDataList));
				}
			}
		}
		yield break;
	}
	//ここまで
	
	private void SetFlag()
	{
		// The load methods reset this to false before each load.
		FinishLoading = true;
	}

	private static UnityEngine.AudioClip GetSEData(string _name)
	{
		// Matching uses only the file name without extension against the clip name, and the first
		// match wins. Resources.Load returns null if nothing is at the path either.
		string seFilename = Path.GetFileNameWithoutExtension(_name);

		foreach (UnityEngine.Object o in loadSEDataList)
		{
			UnityEngine.AudioClip ao = o as UnityEngine.AudioClip;	// クリップ以外は飛ばす
			if( null != ao &&  seFilename == ao.name)
			{
				return ao;
			}
		}

		return Resources.Load<UnityEngine.AudioClip>(Path.ChangeExtension(_name, null));	// バンドルに無ければ Resources から
	}

	private static UnityEngine.AudioClip GetVoiceData(string _name)
	{
		// The directory is ignored in the bundle match. "lilyStudent/lily_x" and
		// "lilyDefault/lily_x" both resolve to the first loaded clip named "lily_x"; only the
		// Resources fallback uses the full path.
		string seFilename = Path.GetFileNameWithoutExtension(_name);

		foreach (UnityEngine.Object o in loadVoiceDataList)
		{
			UnityEngine.AudioClip ao = o as UnityEngine.AudioClip;	// クリップ以外は飛ばす
			if( ao != null)
			{
				if(seFilename == ao.name)
				{
					return ao;
				}
			}
		}

		return Resources.Load<UnityEngine.AudioClip>(Path.ChangeExtension(_name, null));	// バンドルに無ければ Resources から
	}

	private static UnityEngine.AudioClip GetBGMData(int count)
	{
		// Looks the BGM up by its table index, using the table's file name.
		string bgmFilename = Path.GetFileNameWithoutExtension(bgmDataTables[count].fileName);

		foreach (UnityEngine.Object o in loadBGMDataList)
		{
			UnityEngine.AudioClip ao = o as UnityEngine.AudioClip;	// クリップ以外は飛ばす
			if( null != ao &&  bgmFilename == ao.name)
			{
				return ao;
			}
		}

		return Resources.Load<UnityEngine.AudioClip>(Path.ChangeExtension(bgmDataTables[count].fileName, null));	// バンドルに無ければ Resources から
	}

	private void ClearSePlayed()
	{
		// Called from LateUpdate, so the once-per-frame limit in PlaySEWithSeNo resets each frame.
		foreach (int index in seDataTables.Keys)
		{
			seDataTables[index].isPlayed = false;
		}
	}

	/// <summary> BGMを再生（Primary チャンネル） </summary>
	public static void PlayBGM(BgmNo _no, int _priority = 0, float _delay = 0.0f, float _volume = 1.0f, float _pitch = 1.0f, float _pan = 0.0f, float _panLevel = 1.0f, float _spread = 0.0f)
	{
		if (!isBGMOn)
		{
			return;
		}
		// The clip is loaded on first use and cached in the table entry. Final volume is the table
		// volume times the argument times Config.bgmVolume; for example, 0.8 × 1.0 × 0.5 = 0.4.
		BgmData data = bgmDataTables[(int)_no];
		if (data.audioClip == null)
		{
			data.audioClip = GetBGMData((int)_no);
		}
		_instance._BGMChannelPrimary.Play(data.audioClip, data.Volume * _volume * Config.bgmVolume, data.isLoop, _delay, _pitch, _pan);
	}

	public static void PlayBGM(string _name)
	{
		PlayBGM((BgmNo)Enum.Parse(typeof(BgmNo), _name));
	}

	/// <summary> 今のBGMをフェードアウトで止め、もう一方のチャンネルで次のBGMを鳴らす </summary>
	public static void FadeStopPlayBGM(BgmNo _no, float _fadeTime, int _priority = 0, float _volume = 1.0f, float _pitch = 1.0f, float _pan = 0.0f, float _panLevel = 1.0f, float _spread = 0.0f)
	{
		// The two channels swap roles. The old primary fades out while the new primary starts the
		// next track. With BGM off, the fade still runs but PlayBGM returns without playing.
		BGMChannel fadeChannel = _instance._BGMChannelPrimary;
		_instance._BGMChannelPrimary = _instance._BGMChannelSecondary;
		_instance._BGMChannelSecondary = fadeChannel;
		fadeChannel.FadeStop(_fadeTime);
		PlayBGM(_no, _priority, 0.0f, _volume, _pitch, _pan, _panLevel, _spread);
	}

	public static void StopBGM()
	{
		// Stops both channels, including one that is fading out.
		_instance._BGMChannelPrimary.Stop();
		_instance._BGMChannelSecondary.Stop();
	}

	public static void PauseBGM()
	{
		// Pause and unpause act only on the current primary channel.
		_instance._BGMChannelPrimary.Pause();
	}

	public static void UnPauseBGM()
	{
		_instance._BGMChannelPrimary.UnPause();
	}

	/// <summary> SEを再生（同じSEは1フレームに1回） </summary>
	public static AudioSource PlaySEWithSeNo(SeNo _no, float _delay = 0.0f, float _volume = 1.0f, bool _isLoop = false)
	{
		// Returns null when SE is off or this SE already started this frame, so callers must
		// handle null, as PlayJingle_BgmHarfVol does. Volume is the table volume times the
		// argument times Config.seVolume.
		SeData data = seDataTables[(int)_no];
		if (!isSEOn || data.isPlayed)
		{
			return null;
		}
		if (data.audioClip == null)
		{
			data.audioClip = GetSEData(data.fileName);
		}
		data.isPlayed = true;
		return _instance._SEChannel.Play(data.audioClip, data.Volume * _volume * Config.seVolume, _isLoop, _delay);
	}

	public static void PlaySEWithNo(int _no)
	{
		// Casts a plain int to SeNo and uses the default delay, volume and loop settings.
		PlaySEWithSeNo((SeNo)_no);
	}

	public static void SeStop(SeNo _no)
	{
		// Stops by clip. If this SE has never played, its clip is still null when passed.
		_instance._SEChannel.Stop(seDataTables[(int)_no].audioClip);
	}

	public static void SEStopAll()
	{
		_instance._SEChannel.StopAll();
	}

	/// <summary> ジングルを再生 </summary>
	public static void PlayJingle(SeNo _no, bool _isLoop, bool _isBGMStop)
	{
		// Optionally stops both BGM channels, then plays the jingle as an SE with no delay and
		// full volume.
		if (_isBGMStop)
		{
			StopBGM();
		}
		PlaySEWithSeNo(_no, 0.0f, 1.0f, _isLoop);
	}

	/// <summary> ジングルを再生、鳴っている間はBGMを半分の音量に </summary>
	public static void PlayJingle_BgmHarfVol(SeNo _no)
	{
		// The half-volume coroutine starts only if the SE actually started.
		AudioSource source = PlaySEWithSeNo(_no);
		if (source != null)
		{
			_instance.StartCoroutine(_instance.BgmHarfVol(source));
		}
	}

	private IEnumerator BgmHarfVol(AudioSource _source)
	{
		// Halves the primary channel's rate, polls each frame until the source stops, then
		// restores 1.0.
		_BGMChannelPrimary.SetVolumeRate(0.5f);
		while (_source.isPlaying)
		{
			yield return null;
		}
		_BGMChannelPrimary.SetVolumeRate(1.0f);
	}

	/// <summary> キャラごとのボイス音量（Config のボイス音量に掛ける） </summary>
	public static float GetCharaVoiceVolume(int _actorID)
	{
		// Uses entry 0 of the actor's table. An unknown actor gets 1.0, but a table without key 0
		// throws KeyNotFoundException.
		Dictionary<int, VoiceData> table;
		if (charaVoiceTables.TryGetValue(_actorID, out table))
		{
			return table[0].Volume;
		}
		return 1.0f;
	}

	public static Coroutine SetCoroutine(IEnumerator _routine)
	{
		// Lets static code run coroutines on the single instance; _instance must already be set.
		return _instance.StartCoroutine(_routine);
	}

	private void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so SE played during the frame can play
		// again next frame.
		ClearSePlayed();
	}
	#endregion method
}
