/*
 * Loads character voice tables for the sound manager and reports when they are ready. Each
 * setStart method stores a mode number in voiseMode and the names of the tables to load in
 * voiceDataSet, and some also set voiceCharDataTables[0]. Where a Loading coroutine is started, it
 * runs on the shared _instance. Loading runs AddSound, waits until NowLoading turns false, marks
 * BGM and SE as loaded and raises freePath. LoadEnd maps the last name in voiceDataSet, under the
 * current voiseMode, to the last row of one table and asks GetVoiceData for that file, with
 * freePath as a single-use fallback. All this state is static, so LoadEnd can only match a name
 * once a setStart call has set both the mode and the name.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Returns true if the resolved voice file is available through GetVoiceData, or if freePath is
	/// up. Calls are not free of side effects: a true result from the freePath branch clears that
	/// flag. So two calls after one finished load can return true and then false when GetVoiceData
	/// finds nothing.
	/// </summary>
	public static bool LoadEnd()
	{
		// text stays empty in several cases: voiceDataSet is null or empty, it ends in a comma, or
		// its last name has no case under the current voiseMode. The result then rests only on
		// GetVoiceData and freePath.
		string text = string.Empty;
		if (SoundManager.voiceDataSet != null && SoundManager.voiceDataSet.Length > 0 && SoundManager.voiceDataSet != string.Empty)
		{
			// Only the last comma-separated name is used and earlier names are ignored. For
			// example, "lilyDefault,dasenSword" splits into ["lilyDefault", "dasenSword"], so
			// "dasenSword" picks the table checked.
			string[] array = SoundManager.voiceDataSet.Split(new char[]
			{
				','
			});
			// A trailing comma, as in "lilyDefault,", leaves an empty last element, so the mode
			// switch is skipped and text stays empty.
			if (array.Length > 0 && array[array.Length - 1] != string.Empty)
			{
				// The mode numbers match what the setters here assign: 0 home, 1 in-game, 3
				// npcMenu, 4 npcMenuPopo, 5 select and 6 result, while 2 covers the Adv names. A
				// name that belongs to a different mode than voiseMode matches no case, and text
				// stays empty.
				switch (SoundManager.voiseMode)
				{
				// Mode 0 resolves the six character home tables plus the npcDefault table, the
				// same mode that setStartHome sets.
				case 0:
					switch (array[array.Length - 1])
					{
					case "lilyHome":
						// Every branch indexes Count - 1, so the selected table must hold at least
						// one row. The fileName of its last row is the one checked, for example
						// row 4 when Count is 5.
						text = SoundManager.voiceLilyHomeDataTables[SoundManager.voiceLilyHomeDataTables.Count - 1].fileName;
						break;
					case "dasenHome":
						text = SoundManager.voiceDasenHomeDataTables[SoundManager.voiceDasenHomeDataTables.Count - 1].fileName;
						break;
					case "ranatHome":
						text = SoundManager.voiceRanatHomeDataTables[SoundManager.voiceRanatHomeDataTables.Count - 1].fileName;
						break;
					case "singHome":
						text = SoundManager.voiceSingHomeDataTables[SoundManager.voiceSingHomeDataTables.Count - 1].fileName;
						break;
					case "noelHome":
						text = SoundManager.voiceNoelHomeDataTables[SoundManager.voiceNoelHomeDataTables.Count - 1].fileName;
						break;
					case "alberHome":
						text = SoundManager.voiceAlberHomeDataTables[SoundManager.voiceAlberHomeDataTables.Count - 1].fileName;
						break;
					case "npcDefault":
						text = SoundManager.voiceNPCDefaultDataTables[SoundManager.voiceNPCDefaultDataTables.Count - 1].fileName;
						break;
					}
					break;
				// Mode 1 has the shared inGameCommunication table plus, for each of lily, dasen,
				// ranat, sing, noel and alber, a Default table and one table per costume or weapon
				// variant. Names must match exactly, including case, since a string switch
				// compares ordinally.
				case 1:
					switch (array[array.Length - 1])
					{
					case "inGameCommunication":
						text = SoundManager.voiceCommuDataTables[SoundManager.voiceCommuDataTables.Count - 1].fileName;
						break;
					case "lilyDefault":
						text = SoundManager.voiceLilyDefaultDataTables[SoundManager.voiceLilyDefaultDataTables.Count - 1].fileName;
						break;
					case "lilyHousemaid":
						text = SoundManager.voiceLilyHousemaidDataTables[SoundManager.voiceLilyHousemaidDataTables.Count - 1].fileName;
						break;
					case "lilyOuendan":
						text = SoundManager.voiceLilyOuendanDataTables[SoundManager.voiceLilyOuendanDataTables.Count - 1].fileName;
						break;
					case "lilyNeko":
						text = SoundManager.voiceLilyNekoDataTables[SoundManager.voiceLilyNekoDataTables.Count - 1].fileName;
						break;
					case "lilyTanu":
						text = SoundManager.voiceLilyTanuDataTables[SoundManager.voiceLilyTanuDataTables.Count - 1].fileName;
						break;
					case "lilyKuma":
						text = SoundManager.voiceLilyKumaDataTables[SoundManager.voiceLilyKumaDataTables.Count - 1].fileName;
						break;
					case "lilyUsa":
						text = SoundManager.voiceLilyUsaDataTables[SoundManager.voiceLilyUsaDataTables.Count - 1].fileName;
						break;
					case "lilySword":
						text = SoundManager.voiceLilySwordDataTables[SoundManager.voiceLilySwordDataTables.Count - 1].fileName;
						break;
					case "lilyHammer":
						text = SoundManager.voiceLilyHammerDataTables[SoundManager.voiceLilyHammerDataTables.Count - 1].fileName;
						break;
					case "lilyBow":
						text = SoundManager.voiceLilyBowDataTables[SoundManager.voiceLilyBowDataTables.Count - 1].fileName;
						break;
					case "lilyFist":
						text = SoundManager.voiceLilyFistDataTables[SoundManager.voiceLilyFistDataTables.Count - 1].fileName;
						break;
					case "lilyGun":
						text = SoundManager.voiceLilyGunDataTables[SoundManager.voiceLilyGunDataTables.Count - 1].fileName;
						break;
					case "lilyAxes":
						text = SoundManager.voiceLilyAxesDataTables[SoundManager.voiceLilyAxesDataTables.Count - 1].fileName;
						break;
					case "lilyStudent":
						text = SoundManager.voiceLilyStudentDataTables[SoundManager.voiceLilyStudentDataTables.Count - 1].fileName;
						break;
					case "dasenDefault":
						text = SoundManager.voiceDasenDefaultDataTables[SoundManager.voiceDasenDefaultDataTables.Count - 1].fileName;
						break;
					case "dasenHousemaid":
						text = SoundManager.voiceDasenHousemaidDataTables[SoundManager.voiceDasenHousemaidDataTables.Count - 1].fileName;
						break;
					case "dasenOuendan":
						text = SoundManager.voiceDasenOuendanDataTables[SoundManager.voiceDasenOuendanDataTables.Count - 1].fileName;
						break;
					case "dasenNeko":
						text = SoundManager.voiceDasenNekoDataTables[SoundManager.voiceDasenNekoDataTables.Count - 1].fileName;
						break;
					case "dasenTanu":
						text = SoundManager.voiceDasenTanuDataTables[SoundManager.voiceDasenTanuDataTables.Count - 1].fileName;
						break;
					case "dasenKuma":
						text = SoundManager.voiceDasenKumaDataTables[SoundManager.voiceDasenKumaDataTables.Count - 1].fileName;
						break;
					case "dasenUsa":
						text = SoundManager.voiceDasenUsaDataTables[SoundManager.voiceDasenUsaDataTables.Count - 1].fileName;
						break;
					case "dasenSword":
						text = SoundManager.voiceDasenSwordDataTables[SoundManager.voiceDasenSwordDataTables.Count - 1].fileName;
						break;
					case "dasenHammer":
						text = SoundManager.voiceDasenHammerDataTables[SoundManager.voiceDasenHammerDataTables.Count - 1].fileName;
						break;
					case "dasenBow":
						text = SoundManager.voiceDasenBowDataTables[SoundManager.voiceDasenBowDataTables.Count - 1].fileName;
						break;
					case "dasenFist":
						text = SoundManager.voiceDasenFistDataTables[SoundManager.voiceDasenFistDataTables.Count - 1].fileName;
						break;
					case "dasenGun":
						text = SoundManager.voiceDasenGunDataTables[SoundManager.voiceDasenGunDataTables.Count - 1].fileName;
						break;
					case "dasenAxes":
						text = SoundManager.voiceDasenAxesDataTables[SoundManager.voiceDasenAxesDataTables.Count - 1].fileName;
						break;
					case "dasenStudent":
						text = SoundManager.voiceDasenStudentDataTables[SoundManager.voiceDasenStudentDataTables.Count - 1].fileName;
						break;
					case "ranatDefault":
						text = SoundManager.voiceRanatDefaultDataTables[SoundManager.voiceRanatDefaultDataTables.Count - 1].fileName;
						break;
					case "ranatHousemaid":
						text = SoundManager.voiceRanatHousemaidDataTables[SoundManager.voiceRanatHousemaidDataTables.Count - 1].fileName;
						break;
					case "ranatOuendan":
						text = SoundManager.voiceRanatOuendanDataTables[SoundManager.voiceRanatOuendanDataTables.Count - 1].fileName;
						break;
					case "ranatNeko":
						text = SoundManager.voiceRanatNekoDataTables[SoundManager.voiceRanatNekoDataTables.Count - 1].fileName;
						break;
					case "ranatTanu":
						text = SoundManager.voiceRanatTanuDataTables[SoundManager.voiceRanatTanuDataTables.Count - 1].fileName;
						break;
					case "ranatKuma":
						text = SoundManager.voiceRanatKumaDataTables[SoundManager.voiceRanatKumaDataTables.Count - 1].fileName;
						break;
					case "ranatUsa":
						text = SoundManager.voiceRanatUsaDataTables[SoundManager.voiceRanatUsaDataTables.Count - 1].fileName;
						break;
					case "ranatSword":
						text = SoundManager.voiceRanatSwordDataTables[SoundManager.voiceRanatSwordDataTables.Count - 1].fileName;
						break;
					case "ranatHammer":
						text = SoundManager.voiceRanatHammerDataTables[SoundManager.voiceRanatHammerDataTables.Count - 1].fileName;
						break;
					case "ranatBow":
						text = SoundManager.voiceRanatBowDataTables[SoundManager.voiceRanatBowDataTables.Count - 1].fileName;
						break;
					case "ranatFist":
						text = SoundManager.voiceRanatFistDataTables[SoundManager.voiceRanatFistDataTables.Count - 1].fileName;
						break;
					case "ranatGun":
						text = SoundManager.voiceRanatGunDataTables[SoundManager.voiceRanatGunDataTables.Count - 1].fileName;
						break;
					case "ranatAxes":
						text = SoundManager.voiceRanatAxesDataTables[SoundManager.voiceRanatAxesDataTables.Count - 1].fileName;
						break;
					case "ranatStudent":
						text = SoundManager.voiceRanatStudentDataTables[SoundManager.voiceRanatStudentDataTables.Count - 1].fileName;
						break;
					case "singDefault":
						text = SoundManager.voiceSingDefaultDataTables[SoundManager.voiceSingDefaultDataTables.Count - 1].fileName;
						break;
					case "singHousemaid":
						text = SoundManager.voiceSingHousemaidDataTables[SoundManager.voiceSingHousemaidDataTables.Count - 1].fileName;
						break;
					case "singOuendan":
						text = SoundManager.voiceSingOuendanDataTables[SoundManager.voiceSingOuendanDataTables.Count - 1].fileName;
						break;
					case "singNeko":
						text = SoundManager.voiceSingNekoDataTables[SoundManager.voiceSingNekoDataTables.Count - 1].fileName;
						break;
					case "singTanu":
						text = SoundManager.voiceSingTanuDataTables[SoundManager.voiceSingTanuDataTables.Count - 1].fileName;
						break;
					case "singKuma":
						text = SoundManager.voiceSingKumaDataTables[SoundManager.voiceSingKumaDataTables.Count - 1].fileName;
						break;
					case "singUsa":
						text = SoundManager.voiceSingUsaDataTables[SoundManager.voiceSingUsaDataTables.Count - 1].fileName;
						break;
					case "singSword":
						text = SoundManager.voiceSingSwordDataTables[SoundManager.voiceSingSwordDataTables.Count - 1].fileName;
						break;
					case "singHammer":
						text = SoundManager.voiceSingHammerDataTables[SoundManager.voiceSingHammerDataTables.Count - 1].fileName;
						break;
					case "singBow":
						text = SoundManager.voiceSingBowDataTables[SoundManager.voiceSingBowDataTables.Count - 1].fileName;
						break;
					case "singFist":
						text = SoundManager.voiceSingFistDataTables[SoundManager.voiceSingFistDataTables.Count - 1].fileName;
						break;
					case "singGun":
						text = SoundManager.voiceSingGunDataTables[SoundManager.voiceSingGunDataTables.Count - 1].fileName;
						break;
					case "singAxes":
						text = SoundManager.voiceSingAxesDataTables[SoundManager.voiceSingAxesDataTables.Count - 1].fileName;
						break;
					case "singStudent":
						text = SoundManager.voiceSingStudentDataTables[SoundManager.voiceSingStudentDataTables.Count - 1].fileName;
						break;
					case "noelDefault":
						text = SoundManager.voiceNoelDefaultDataTables[SoundManager.voiceNoelDefaultDataTables.Count - 1].fileName;
						break;
					case "noelHousemaid":
						text = SoundManager.voiceNoelHousemaidDataTables[SoundManager.voiceNoelHousemaidDataTables.Count - 1].fileName;
						break;
					case "noelOuendan":
						text = SoundManager.voiceNoelOuendanDataTables[SoundManager.voiceNoelOuendanDataTables.Count - 1].fileName;
						break;
					case "noelNeko":
						text = SoundManager.voiceNoelNekoDataTables[SoundManager.voiceNoelNekoDataTables.Count - 1].fileName;
						break;
					case "noelTanu":
						text = SoundManager.voiceNoelTanuDataTables[SoundManager.voiceNoelTanuDataTables.Count - 1].fileName;
						break;
					case "noelKuma":
						text = SoundManager.voiceNoelKumaDataTables[SoundManager.voiceNoelKumaDataTables.Count - 1].fileName;
						break;
					case "noelUsa":
						text = SoundManager.voiceNoelUsaDataTables[SoundManager.voiceNoelUsaDataTables.Count - 1].fileName;
						break;
					case "noelSword":
						text = SoundManager.voiceNoelSwordDataTables[SoundManager.voiceNoelSwordDataTables.Count - 1].fileName;
						break;
					case "noelHammer":
						text = SoundManager.voiceNoelHammerDataTables[SoundManager.voiceNoelHammerDataTables.Count - 1].fileName;
						break;
					case "noelBow":
						text = SoundManager.voiceNoelBowDataTables[SoundManager.voiceNoelBowDataTables.Count - 1].fileName;
						break;
					case "noelFist":
						text = SoundManager.voiceNoelFistDataTables[SoundManager.voiceNoelFistDataTables.Count - 1].fileName;
						break;
					case "noelGun":
						text = SoundManager.voiceNoelGunDataTables[SoundManager.voiceNoelGunDataTables.Count - 1].fileName;
						break;
					case "noelAxes":
						text = SoundManager.voiceNoelAxesDataTables[SoundManager.voiceNoelAxesDataTables.Count - 1].fileName;
						break;
					case "noelStudent":
						text = SoundManager.voiceNoelStudentDataTables[SoundManager.voiceNoelStudentDataTables.Count - 1].fileName;
						break;
					case "alberDefault":
						text = SoundManager.voiceAlberDefaultDataTables[SoundManager.voiceAlberDefaultDataTables.Count - 1].fileName;
						break;
					case "alberHousemaid":
						text = SoundManager.voiceAlberHousemaidDataTables[SoundManager.voiceAlberHousemaidDataTables.Count - 1].fileName;
						break;
					case "alberOuendan":
						text = SoundManager.voiceAlberOuendanDataTables[SoundManager.voiceAlberOuendanDataTables.Count - 1].fileName;
						break;
					case "alberNeko":
						text = SoundManager.voiceAlberNekoDataTables[SoundManager.voiceAlberNekoDataTables.Count - 1].fileName;
						break;
					case "alberTanu":
						text = SoundManager.voiceAlberTanuDataTables[SoundManager.voiceAlberTanuDataTables.Count - 1].fileName;
						break;
					case "alberKuma":
						text = SoundManager.voiceAlberKumaDataTables[SoundManager.voiceAlberKumaDataTables.Count - 1].fileName;
						break;
					case "alberUsa":
						text = SoundManager.voiceAlberUsaDataTables[SoundManager.voiceAlberUsaDataTables.Count - 1].fileName;
						break;
					case "alberSword":
						text = SoundManager.voiceAlberSwordDataTables[SoundManager.voiceAlberSwordDataTables.Count - 1].fileName;
						break;
					case "alberHammer":
						text = SoundManager.voiceAlberHammerDataTables[SoundManager.voiceAlberHammerDataTables.Count - 1].fileName;
						break;
					case "alberBow":
						text = SoundManager.voiceAlberBowDataTables[SoundManager.voiceAlberBowDataTables.Count - 1].fileName;
						break;
					case "alberFist":
						text = SoundManager.voiceAlberFistDataTables[SoundManager.voiceAlberFistDataTables.Count - 1].fileName;
						break;
					case "alberGun":
						text = SoundManager.voiceAlberGunDataTables[SoundManager.voiceAlberGunDataTables.Count - 1].fileName;
						break;
					case "alberAxes":
						text = SoundManager.voiceAlberAxesDataTables[SoundManager.voiceAlberAxesDataTables.Count - 1].fileName;
						break;
					case "alberStudent":
						text = SoundManager.voiceAlberStudentDataTables[SoundManager.voiceAlberStudentDataTables.Count - 1].fileName;
						break;
					}
					break;
				// Mode 2 maps each name ending in Adv to its own table, including the numeric
				// names such as 101Adv or 161Adv. The names are matched as strings, not parsed as
				// numbers.
				case 2:
					switch (array[array.Length - 1])
					{
					case "lilyAdv":
						text = SoundManager.voiceLilyAdvDataTables[SoundManager.voiceLilyAdvDataTables.Count - 1].fileName;
						break;
					case "dasenAdv":
						text = SoundManager.voiceDasenAdvDataTables[SoundManager.voiceDasenAdvDataTables.Count - 1].fileName;
						break;
					case "ranatAdv":
						text = SoundManager.voiceRanatAdvDataTables[SoundManager.voiceRanatAdvDataTables.Count - 1].fileName;
						break;
					case "singAdv":
						text = SoundManager.voiceSingAdvDataTables[SoundManager.voiceSingAdvDataTables.Count - 1].fileName;
						break;
					case "noelAdv":
						text = SoundManager.voiceNoelAdvDataTables[SoundManager.voiceNoelAdvDataTables.Count - 1].fileName;
						break;
					case "alberAdv":
						text = SoundManager.voiceAlberAdvDataTables[SoundManager.voiceAlberAdvDataTables.Count - 1].fileName;
						break;
					case "fritzAdv":
						text = SoundManager.voiceFritzAdvDataTables[SoundManager.voiceFritzAdvDataTables.Count - 1].fileName;
						break;
					case "gaudiAdv":
						text = SoundManager.voiceGaudiAdvDataTables[SoundManager.voiceGaudiAdvDataTables.Count - 1].fileName;
						break;
					case "xenaAdv":
						text = SoundManager.voiceXenaAdvDataTables[SoundManager.voiceXenaAdvDataTables.Count - 1].fileName;
						break;
					case "nunlyAdv":
						text = SoundManager.voiceNunlyAdvDataTables[SoundManager.voiceNunlyAdvDataTables.Count - 1].fileName;
						break;
					case "popoAdv":
						text = SoundManager.voicePopoAdvDataTables[SoundManager.voicePopoAdvDataTables.Count - 1].fileName;
						break;
					case "klugeAdv":
						text = SoundManager.voiceKlugeAdvDataTables[SoundManager.voiceKlugeAdvDataTables.Count - 1].fileName;
						break;
					case "misakAdv":
						text = SoundManager.voiceMisakAdvDataTables[SoundManager.voiceMisakAdvDataTables.Count - 1].fileName;
						break;
					case "theoAdv":
						text = SoundManager.voiceTheoAdvDataTables[SoundManager.voiceTheoAdvDataTables.Count - 1].fileName;
						break;
					case "tibeAdv":
						text = SoundManager.voiceTibeAdvDataTables[SoundManager.voiceTibeAdvDataTables.Count - 1].fileName;
						break;
					case "lmelAdv":
						text = SoundManager.voiceLmelAdvDataTables[SoundManager.voiceLmelAdvDataTables.Count - 1].fileName;
						break;
					case "muguAdv":
						text = SoundManager.voiceMuguAdvDataTables[SoundManager.voiceMuguAdvDataTables.Count - 1].fileName;
						break;
					case "echoAdv":
						text = SoundManager.voiceEchoAdvDataTables[SoundManager.voiceEchoAdvDataTables.Count - 1].fileName;
						break;
					case "101Adv":
						text = SoundManager.voice101AdvDataTables[SoundManager.voice101AdvDataTables.Count - 1].fileName;
						break;
					case "102Adv":
						text = SoundManager.voice102AdvDataTables[SoundManager.voice102AdvDataTables.Count - 1].fileName;
						break;
					case "103Adv":
						text = SoundManager.voice103AdvDataTables[SoundManager.voice103AdvDataTables.Count - 1].fileName;
						break;
					case "111Adv":
						text = SoundManager.voice111AdvDataTables[SoundManager.voice111AdvDataTables.Count - 1].fileName;
						break;
					case "114Adv":
						text = SoundManager.voice114AdvDataTables[SoundManager.voice114AdvDataTables.Count - 1].fileName;
						break;
					case "122Adv":
						text = SoundManager.voice122AdvDataTables[SoundManager.voice122AdvDataTables.Count - 1].fileName;
						break;
					case "131Adv":
						text = SoundManager.voice131AdvDataTables[SoundManager.voice131AdvDataTables.Count - 1].fileName;
						break;
					case "134Adv":
						text = SoundManager.voice134AdvDataTables[SoundManager.voice134AdvDataTables.Count - 1].fileName;
						break;
					case "141Adv":
						text = SoundManager.voice141AdvDataTables[SoundManager.voice141AdvDataTables.Count - 1].fileName;
						break;
					case "144Adv":
						text = SoundManager.voice144AdvDataTables[SoundManager.voice144AdvDataTables.Count - 1].fileName;
						break;
					case "161Adv":
						text = SoundManager.voice161AdvDataTables[SoundManager.voice161AdvDataTables.Count - 1].fileName;
						break;
					}
					break;
				// Modes 3, 4 and 6 each have one table, so the last name is compared directly
				// instead of switched on. setStart writes exactly these names, npcMenu,
				// npcMenuPopo and result.
				case 3:
					if (array[array.Length - 1] == "npcMenu")
					{
						text = SoundManager.voiceNpcMenuDataTables[SoundManager.voiceNpcMenuDataTables.Count - 1].fileName;
					}
					break;
				case 4:
					if (array[array.Length - 1] == "npcMenuPopo")
					{
						text = SoundManager.voiceNpcMenuPopoDataTables[SoundManager.voiceNpcMenuPopoDataTables.Count - 1].fileName;
					}
					break;
				// Mode 5 resolves the six character select tables whose names setStartSelectChar
				// appends to voiceDataSet.
				case 5:
					switch (array[array.Length - 1])
					{
					case "lilySelect":
						text = SoundManager.voiceLilySelectDataTables[SoundManager.voiceLilySelectDataTables.Count - 1].fileName;
						break;
					case "dasenSelect":
						text = SoundManager.voiceDasenSelectDataTables[SoundManager.voiceDasenSelectDataTables.Count - 1].fileName;
						break;
					case "ranatSelect":
						text = SoundManager.voiceRanatSelectDataTables[SoundManager.voiceRanatSelectDataTables.Count - 1].fileName;
						break;
					case "singSelect":
						text = SoundManager.voiceSingSelectDataTables[SoundManager.voiceSingSelectDataTables.Count - 1].fileName;
						break;
					case "noelSelect":
						text = SoundManager.voiceNoelSelectDataTables[SoundManager.voiceNoelSelectDataTables.Count - 1].fileName;
						break;
					case "alberSelect":
						text = SoundManager.voiceAlberSelectDataTables[SoundManager.voiceAlberSelectDataTables.Count - 1].fileName;
						break;
					}
					break;
				case 6:
					if (array[array.Length - 1] == "result")
					{
						text = SoundManager.voiceResultDataTables[SoundManager.voiceResultDataTables.Count - 1].fileName;
					}
					break;
				}
			}
		}
		// A non-null result from GetVoiceData for the resolved file name is the readiness signal.
		// This is checked before freePath, so freePath is left untouched whenever the file is
		// found.
		if (SoundManager.GetVoiceData(text) != null)
		{
			return true;
		}
		// Loading sets freePath true when it ends. This lets LoadEnd report completion once even
		// when no name was resolved or GetVoiceData gave null. Clearing the flag right away makes
		// that pass good for one call only.
		if (SoundManager.freePath)
		{
			SoundManager.freePath = false;
			return true;
		}
		// Stays false until the file is found or the next Loading run raises freePath again.
		return false;
	}

	/// <summary>
	/// Sets up in-game voices from the coop player list. The num argument is not read.
	/// </summary>
	public static void setStartInGame(int num)
	{
		// Mode 1 is set before any checks, so it holds even when the game status check below
		// fails.
		SoundManager.voiseMode = 1;
		// Cleared before the per-player loop so that voiceDataSet holds only what the loop
		// produces and nothing from an earlier mode.
		SoundManager.voiceDataSet = string.Empty;
		// When the status is NONE, the method stops after clearing voiceDataSet, with no Loading
		// started, so freePath is not raised by this call.
		if (GameManager.GameStatus != GameManager.EnumGameStatus.NONE)
		{
			// Player i fills charSet slot i, so the coop list must not be longer than charSet, or
			// the write goes out of range.
			for (int i = 0; i < GameManager.CoopPlayerList.Count; i++)
			{
				// The player's ActName enum value is stored as an int and then passed with the
				// slot index to SelectCharInGame.
				SoundManager.charSet[i] = (int)GameManager.CoopPlayerList[i].ActName;
				SoundManager.SelectCharInGame(i, SoundManager.charSet[i]);
			}
			// Records how many in-game slots were filled, for example 3 when three coop players
			// are listed.
			SoundManager.InGameCharNum = GameManager.CoopPlayerList.Count;
			// Loading starts only after every player has been processed, so it runs against the
			// full per-player setup.
			SoundManager._instance.StartCoroutine(SoundManager._instance.Loading());
		}
	}

	/// <summary>
	/// acterNum 1 to 6 selects the lily, dasen, ranat, sing, noel or alber select table. Any other
	/// value leaves voiceCharDataTables[0] and voiceDataSet unchanged, but Loading still starts.
	/// </summary>
	public static void setStartSelectChar(int acterNum)
	{
		// Mode 5 is set for every acterNum, so a value outside 1 to 6 still switches LoadEnd to
		// the select cases.
		SoundManager.voiseMode = 5;
		switch (acterNum)
		{
		case 1:
			// Slot 0 of voiceCharDataTables now refers to the chosen select table, replacing
			// whatever setStart or an earlier call put there.
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceLilySelectDataTables;
			// The name is appended directly with no comma. LoadEnd finds it as the last name only
			// if voiceDataSet was empty or ended in a comma. From "" this gives "lilySelect",
			// which matches mode 5, while from "npcMenu" it gives "npcMenulilySelect", which
			// matches no case.
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "lilySelect";
			break;
		case 2:
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceDasenSelectDataTables;
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "dasenSelect";
			break;
		case 3:
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceRanatSelectDataTables;
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "ranatSelect";
			break;
		case 4:
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceSingSelectDataTables;
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "singSelect";
			break;
		case 5:
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceNoelSelectDataTables;
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "noelSelect";
			break;
		case 6:
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceAlberSelectDataTables;
			SoundManager.voiceDataSet = string.Empty + SoundManager.voiceDataSet + "alberSelect";
			break;
		}
		// Starts for every acterNum, including values that set no table.
		SoundManager._instance.StartCoroutine(SoundManager._instance.Loading());
	}

	/// <summary> NPCメニューのボイスを読み込む（20:ポポタ 70:リザルト それ以外:NPCメニュー） </summary>
	public static void setStart(int num)
	{
		// Unlike setStartSelectChar, voiceDataSet is replaced rather than appended. It then holds
		// a single name, which is exactly the name LoadEnd compares for modes 3, 4 and 6.
		switch (num)
		{
		case 20:
			SoundManager.voiseMode = 4;
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceNpcMenuPopoDataTables;
			SoundManager.voiceDataSet = "npcMenuPopo";
			break;
		case 70:
			SoundManager.voiseMode = 6;
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceResultDataTables;
			SoundManager.voiceDataSet = "result";
			break;
		// Every num other than 20 and 70 lands here, including 0 and negative values.
		default:
			SoundManager.voiseMode = 3;
			SoundManager.voiceCharDataTables[0] = SoundManager.voiceNpcMenuDataTables;
			SoundManager.voiceDataSet = "npcMenu";
			break;
		}
		// Started after the mode, table and name are all set, so Loading and a later LoadEnd see a
		// matching set.
		SoundManager._instance.StartCoroutine(SoundManager._instance.Loading());
	}

	/// <summary> ホームに並ぶキャラ（charSet）のボイスを読み込む </summary>
	public static void setStartHome()
	{
		// Mode 0 is set first, so LoadEnd uses the home cases for whatever voiceDataSetSystem and
		// homeDataTablesSet produce.
		SoundManager.voiseMode = 0;
		// voiceDataSetSystem is called once per charSet slot, in index order, whatever number each
		// slot holds.
		for (int i = 0; i < SoundManager.charSet.Length; i++)
		{
			SoundManager.voiceDataSetSystem(i);
		}
		// Runs only after every slot has been handed to voiceDataSetSystem.
		SoundManager.homeDataTablesSet();
		// Loading starts last, after the per-slot calls and homeDataTablesSet.
		SoundManager._instance.StartCoroutine(SoundManager._instance.Loading());
	}

	/// <summary> BGM・SE と voiceDataSet のボイスを読み込む </summary>
	public IEnumerator Loading()
	{
		// CopyNowLoading stays true for the whole coroutine, from before AddSound until after
		// SetFlag, so a reader of this static flag sees the load as in progress throughout.
		SoundManager.CopyNowLoading = true;
		// AddSound runs once, before the wait. The loop below depends on NowLoading turning false
		// at some point after this call.
		AddSound();
		// Yields one frame per pass. If NowLoading never turns false, the coroutine never finishes
		// and none of the flags below are set.
		while (NowLoading)
		{
			yield return null;
		}
		// Both are set only after the wait, so neither is true while NowLoading is still true in
		// this run.
		BGMLoaded = true;
		SELoaded = true;
		// Raised before SetFlag, so LoadEnd's single-use fallback is already available while
		// SetFlag runs and after it.
		SoundManager.freePath = true;
		SetFlag();
		// Cleared last, so CopyNowLoading turns false only after freePath and SetFlag have taken
		// effect.
		SoundManager.CopyNowLoading = false;
	}
}
