/*
 * Answers device-class questions for a Unity app: iOS family and quality tier, Android tablet
 * status and screen density, and a single retina-or-not verdict. The iOS flags are static fields
 * filled lazily by setupDeviceKinds, which each iOS query calls first, so the first such query
 * fixes them for the rest of the run. Density answers read Screen.dpi on every call, and the
 * Android tablet check asks a Java class through JNI each time it runs.
 */
using UnityEngine;

public class DeviceInspectorPlugin : MonoBehaviour
{
	static bool ipadLow;
	static bool ipadHigh;
	static bool iphoneLow;
	static bool iphoneHigh;
	static bool notsupported;
	static bool ipadDevice;
	static bool iphoneDevice;	
	
	
	/// <summary>
	/// Once set it stays true, so on a device the probe methods run at most once per run.
	/// </summary>
	static bool deviceKindInitialized;
	

	/// <summary>
	/// Return values for isRetinaDevice; they are public static fields, not constants, so other
	/// code can reassign them.
	/// </summary>
	public static bool RETINA_DEVICE = true;
	public static bool NO_RETINA_DEVICE = false;
	
	/// <summary>
	/// Density bucket codes returned by getDeviceResType; isRetinaDevice treats HDPI and above as
	/// retina.
	/// </summary>
	public static int MDPI = 1;
	public static int LDPI = 0;
	public static int HDPI = 2;
	public static int XHDPI = 3;
	public static int XXHDPI = 4;
	
	private static bool is_iPadLowQuality() {
		return false;
	}
	
	private static bool is_iPadHighQuality() {
		return false;
	}
	
	private static bool is_iPhoneLowQuality() {
		return false;
	}
	
	private static bool is_iPhoneHighQuality() {return false; }
	private static bool is_notSupportedDevice() {return false; }	
	private static bool is_iPadDevice() {return false;}	
	private static bool is_iPhoneDevice() {return false; }
	private static bool is_retinaDevice() {return false;}
	
	// SETUP DEVICE INFO
	
	private static void setupDeviceFamily() {
		
		// The iPad probe runs only when the device is not an iPhone, so at most one family flag
		// ends up true.
		iphoneDevice = is_iPhoneDevice();
		if (!iphoneDevice) {
			
			ipadDevice = is_iPadDevice();
		}

	}
	
	private static void setupDeviceVersion() {
		
		// Only the detected family's tier flags are probed; on a device that is neither, all four
		// tiers stay false, while the unsupported flag is probed either way.
		if (iphoneDevice) {
			iphoneHigh = is_iPhoneHighQuality();
			iphoneLow = is_iPhoneLowQuality();
		} else if (ipadDevice) {
			ipadHigh = is_iPadHighQuality();
			ipadLow = is_iPadLowQuality();
		}
		
		notsupported = is_notSupportedDevice();
		
	}

	
	
	private static void setupDeviceKinds() {
		// In the editor the flags are marked initialized without probing, so every iOS query there
		// returns false.
		if (Application.isEditor  ) { deviceKindInitialized = true; }
		else if ( !deviceKindInitialized ) {
			setupDeviceFamily();
			setupDeviceVersion();
			deviceKindInitialized = true;
		}
	}
	
	// GENERAL METHODS
	
	public static bool iPadLow() {
		setupDeviceKinds();
		return ipadLow;
	}
	
	public static bool iPadHigh() {
		setupDeviceKinds();
		return ipadHigh;
	}
	
	public static bool iPhoneLow() {
		setupDeviceKinds();
		return iphoneLow;
	}
	
	public static bool iPhoneHigh() {
		setupDeviceKinds();
		return iphoneHigh;
	}
	
	public static bool notSupportedDevice() {
		setupDeviceKinds();
		return notsupported;
	}
	
	public static bool isIpad() {
		setupDeviceKinds();
		return ipadDevice;
	}
	
	public static bool isIphone() {
		setupDeviceKinds();
		return iphoneDevice;
	}
	
	public static bool isLowQualityDevice() {
		setupDeviceKinds();
		return ipadLow || iphoneLow;
	}
	
	public static bool isHighQualityDevice() {
		setupDeviceKinds();
		return ipadHigh || iphoneHigh;
	}
	
	public static bool isRetinaDeviceApple() {
		// In the editor this returns false without calling the native probe.
		if(! Application.isEditor )
			return is_retinaDevice();
		return false;
	}
	
	public static int getDeviceResType() {
		
		float dpi = Screen.dpi;
		
		// Bands: 120 or below is LDPI (including 0, which Screen.dpi gives when unknown), above
		// 120 and below 230 MDPI, 230 to below 320 HDPI, 320 to below 400 XHDPI, 400 and up
		// XXHDPI. For example 250 passes dpi >= 230, fails the second test and yields HDPI; 450
		// reaches the innermost test and yields XXHDPI.
		if (dpi > 120) {
			return (dpi <= 120 || dpi >= 230) ? (
				(dpi < 230 || dpi >= 320) ? (
					(dpi < 320 || dpi >= 400) ? (
						(dpi < 400) ? 0 : XXHDPI) : XHDPI) : HDPI ) : MDPI;
		} else 
			return LDPI;
	}
	
	public static float getDeviceDPI() {
		return Screen.dpi;
	}
	
	public static bool isRetinaDevice() {
		// On Android the answer comes from the density bucket, so 230 dpi or more counts as
		// retina; elsewhere the Apple probe decides.
		if(Application.platform == RuntimePlatform.Android) {
		
			int device = getDeviceResType();
			
			if((device == LDPI) || (device == MDPI)) 
				return NO_RETINA_DEVICE;
			if ((device == HDPI) || (device == XHDPI) || (device == XXHDPI)) 
				return RETINA_DEVICE;
			
		}
		else {
			return isRetinaDeviceApple() ? RETINA_DEVICE : NO_RETINA_DEVICE;
		}
		return false;
	}
	
	public static bool isAndroidHDPI() {
		float dpi = Screen.dpi;
		
		// Same band as HDPI in getDeviceResType, but true only on Android.
		bool hdpi = (dpi >= 230) && (dpi < 320);
		bool android = isAndroid();
		
		return android && hdpi;
	}
	
	public static bool isAndroid() {
		return Application.platform == RuntimePlatform.Android;
	}

	private static double getAndroidScreenInches() {
		double size = 0;

		// The thread must be attached to the JVM before the Java class is called; only
		// isAndroidTablet calls this, and on Android only.
		AndroidJNI.AttachCurrentThread();
		AndroidJavaClass jc = new AndroidJavaClass("com.zenrerix.ar.icaganer.iCaganerMain");
		size = jc.CallStatic<double>("getScreenSizeInches", new object[] { });

		Debug.Log("OK!");
		return size;
	}

	public static bool isAndroidTablet() {
		// Seven inches or more counts as a tablet; off Android there is no Java side to ask.
		return isAndroid() && getAndroidScreenInches() >= 7;
	}
	
	public static bool isAndroidHQSceneDevice() {
		float dpi = Screen.dpi;
		
		bool android = isAndroid();
		bool hdpi = (dpi >= 120);
		// The tablet check runs before the && chain, yet it guards itself with isAndroid, so the
		// JNI call happens only on Android; the density threshold here is 120 inclusive, unlike
		// the bucket boundaries.
		bool tablet = isAndroidTablet();
		
		return android && hdpi && tablet;
	}
}
