using UnityEngine;
#if SCM_PTP_ENABLE
#else
#endif

public class HSVColor : MonoBehaviour {
	public static Vector3 RGBtoHSV(Vector3 rgb) {
		return RGBtoHSV(rgb.x, rgb.y, rgb.z);
	}
	
	public static Vector3 RGBtoHSV(float r, float g, float b) {
		Vector3 hsv;
		
		float cmin = Mathf.Min(r, g, b);
		float cmax = Mathf.Max(r, g, b);
		hsv.z = cmax;
		
		float delta = cmax - cmin;
		if(cmax > float.Epsilon) {
			hsv.y = delta / cmax;
		} else {
			return Vector3.zero;
		}
		
		if( delta <= 0.0f ) {
			hsv.x = 0.0f;
		} else if( r == cmax ) {
			hsv.x = (g - b) / delta;
		} else if( g == cmax ) {
			hsv.x = 2.0f + (b - r) / delta;
		} else {
			hsv.x = 4.0f + (r - g) / delta;
		}
		hsv.x *= 60.0f;
		
		if( hsv.x < 0.0f ) {
			hsv.x += 360.0f;
		}
		return hsv;
	}

	public static Vector3 HSVtoRGB(Vector3 hsv) {
				return HSVtoRGB (hsv.x, hsv.y, hsv.z);
	}

	public static Vector3 HSVtoRGB(float h, float s, float v) {
		if(s < float.Epsilon) {
			return Vector3.one * v;
		}
		
		h /= 60.0f;
		Vector3 rgb;
		
		int i = Mathf.FloorToInt(h);
		float f = h - i;
		float m = v * (1.0f - s);
		float n = v * (1.0f - s * f);
		float k = v * (1.0f - s * (1.0f - f));
		
		switch(i) {
		case 0:
			rgb.x = v;
			rgb.y = k;
			rgb.z = m;
			break;
		case 1:
			rgb.x = n;
			rgb.y = v;
			rgb.z = m;
			break;
		case 2:
			rgb.x = m;
			rgb.y = v;
			rgb.z = k;
			break;
		case 3:
			rgb.x = m;
			rgb.y = n;
			rgb.z = v;
			break;
		case 4:
			rgb.x = k;
			rgb.y = m;
			rgb.z = v;
			break;
		default:
			rgb.x = v;
			rgb.y = m;
			rgb.z = n;
			break;
		}
		return rgb;
	}
}
