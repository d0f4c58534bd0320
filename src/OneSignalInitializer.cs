/*
 * Initializes OneSignal on Start with the app ID and attaches a handler for opened notifications
 * before ending initialization.
 */
using UnityEngine;

public class OneSignalInitializer : MonoBehaviour
{
	static OneSignal.NotificationOpened _handleNotificationOpened;

	// Use this for initialization
	void Start()
	{
		OneSignal.UnityBuilder builder = OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID");
		// The delegate is static, so it is built once and then reused by later Start calls.
		if (_handleNotificationOpened == null)
		{
			_handleNotificationOpened = new OneSignal.NotificationOpened(HandleNotificationOpened);
		}
		builder.HandleNotificationOpened(_handleNotificationOpened).EndInit();
	}


	static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{

	}
}
