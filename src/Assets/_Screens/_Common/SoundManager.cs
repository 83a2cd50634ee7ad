using UnityEngine;

public partial class SoundManager : MonoBehaviour 
{
class BgmData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isLoop;
	public BgmData(float _volume, string _fileName, bool _isLoop)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isLoop		= _isLoop;
	}
}
	
class SeData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isPlayed;
	public SeData(float _volume, string _fileName)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isPlayed	= false;
	}
}
	
class VoiceData
{
	public AudioClip	audioClip;
	public float		Volume;
	public string		fileName;
	public bool			isPlayed;
	public VoiceData(float _volume, string _fileName)
	{
		audioClip	= null;
		Volume		= _volume;
		fileName	= _fileName;
		isPlayed	= false;
	}
}

void ClearVoicePlayed()
{
	voiceCharDataTables[0]	=voiceDataTablesNull;
	voiceCharDataTables[1]	=voiceDataTablesNull;
	voiceCharDataTables[2]	=voiceDataTablesNull;
	voiceCharDataTables[3]	=voiceDataTablesNull;
	voiceCharDataTables[4]	=voiceDataTablesNull;
	voiceCharDataTables[5]	=voiceDataTablesNull;
	voiceCharDataTables[6]	=voiceDataTablesNull;

	if( voiceCharDataTables[0] != null && voiceCharDataTables[0].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[0].Keys)
			{
				voiceCharDataTables[0][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[1] != null && voiceCharDataTables[1].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[1].Keys)
			{
				voiceCharDataTables[1][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[2] != null && voiceCharDataTables[2].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[2].Keys)
			{
				voiceCharDataTables[2][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[3] != null && voiceCharDataTables[3].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[3].Keys)
			{
				voiceCharDataTables[3][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[4] != null && voiceCharDataTables[4].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[4].Keys)
			{
				voiceCharDataTables[4][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[5] != null && voiceCharDataTables[5].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[5].Keys)
			{
				voiceCharDataTables[5][id].isPlayed = false;
			}
		}

	if( voiceCharDataTables[6] != null && voiceCharDataTables[6].Count > 0 )
		{
			foreach( var id in voiceCharDataTables[6].Keys)
			{
				voiceCharDataTables[6][id].isPlayed = false;
			}
		}

	if( voiceOtherDataTables.Count > 0 )
		{
			foreach( var id in voiceOtherDataTables.Keys)
			{
				voiceOtherDataTables[id].isPlayed = false;
			}
		}

	

	voiceSetDataTables[0]	=voiceDataTablesNull;
	voiceSetDataTables[1]	=voiceDataTablesNull;
	voiceSetDataTables[2]	=voiceDataTablesNull;
	voiceSetDataTables[3]	=voiceDataTablesNull;
	voiceSetDataTables[4]	=voiceDataTablesNull;
	voiceSetDataTables[5]	=voiceDataTablesNull;
	voiceSetDataTables[6]	=voiceDataTablesNull;

	if( voiceSetDataTables[0] != null && voiceSetDataTables[0].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[0].Keys)
			{
				voiceSetDataTables[0][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[1] != null && voiceSetDataTables[1].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[1].Keys)
			{
				voiceSetDataTables[1][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[2] != null && voiceSetDataTables[2].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[2].Keys)
			{
				voiceSetDataTables[2][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[3] != null && voiceSetDataTables[3].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[3].Keys)
			{
				voiceSetDataTables[3][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[4] != null && voiceSetDataTables[4].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[4].Keys)
			{
				voiceSetDataTables[4][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[5] != null && voiceSetDataTables[5].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[5].Keys)
			{
				voiceSetDataTables[5][id].isPlayed = false;
			}
		}

	if( voiceSetDataTables[6] != null && voiceSetDataTables[6].Count > 0 )
		{
			foreach( var id in voiceSetDataTables[6].Keys)
			{
				voiceSetDataTables[6][id].isPlayed = false;
			}
		}
}
}
