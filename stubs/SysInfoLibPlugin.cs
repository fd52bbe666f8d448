// Stand-in for the native device-info plug-in: web connection, device family and the app's store
// link. Going to the link is logged. Calls answer 1 for yes and 0 for no.
using UnityEngine;

public static class SysInfoLibPlugin
{
	public static bool connectedToWeb = true;
	public static string deviceFamilyName = "Phone";
	public static string appPurchaseLink = "http://store.example/app";

	public static void Reset()
	{
		connectedToWeb = true;
	}

	public static int SI_IsConnectedToWeb() { return connectedToWeb ? 1 : 0; }
	public static string SI_GetDeviceFamilyName() { return deviceFamilyName; }
	public static string SI_GetAppPurchaseLink() { return appPurchaseLink; }

	public static void SI_GoToAppPurchaseLink()
	{
		Debug.Log("Opened the purchase link: " + appPurchaseLink);
	}
}
