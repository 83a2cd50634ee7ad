using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class DontDestroy : MonoBehaviour {
	
	void Awake(){
		DontDestroyOnLoad(gameObject);
	}
}
