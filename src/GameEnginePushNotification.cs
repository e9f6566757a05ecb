using Prime31;

using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;


[Prefab("GameEnginePushNotification")]
public class GameEnginePushNotification : GameEngineSingleton<GameEnginePushNotification>
{
	// flag to indicate we have registered for receiving push notifications
	public bool pushNotificationsEnabled;

	// the token from GCM to receive push notifications
	public string token;

	public void Awake()
	{
		if(!GameEngine.buildConfiguration.isPushNotificationSupported)
			return;

		InvokeRepeating("UpdateDeviceToken", 1, 1);

	}

	public void RegisterPushNotifications()
	{
		if(!GameEngine.buildConfiguration.isPushNotificationSupported)
			return;

		// A received token means registration already succeeded, so nothing is redone.
		if(token != null)
			return;

		// Handlers are attached only on the first call, so a retry after a failure calls register
		// again without subscribing twice.
		if(!pushNotificationsEnabled)
		{
			// Set the key/value pair to display if no message is in the push payload. Ensure you define a R.string for the notification this maps to. This call is required
			GoogleCloudMessaging.setPushNotificationDefaultValueForKey("title", GameEngine.buildConfiguration.appDisplayName);

			// If you are using the default push notifications, you need to map the title and subtitle keys to the dictionary. Optional if you use your own values in SetPushNotificationAlternateKey above
			GoogleCloudMessaging.setPushNotificationAlternateKey("subtitle", "default");
			GoogleCloudMessaging.setPushNotificationAlternateKey("title", "gcm.notification.title");

			// Listen for the registration event which gives up the device token to send along to the 3rd party push notification when needed
			GoogleCloudMessagingManager.registrationSucceededEvent += (token_) =>
			{
				token = token_;
				RelinkPlayerAccount();
			};

			GoogleCloudMessagingManager.registrationFailedEvent += (error_) =>
			{
				Debug.Log("GameEnginePushNotification: Failed to register for push notification with " + error_);
				// Clearing the token lets a later RegisterPushNotifications call try again.
				token = null;
			};

			// (optional) listen for the push notification, this will fire if your app is running when the notification is received
			GoogleCloudMessagingManager.notificationReceivedEvent += (dict_) =>
			{
			};
		}

		GoogleCloudMessaging.register(GameEngine.buildConfiguration.android_apiConsoleProjectID);

		pushNotificationsEnabled = true;
	}

	public void UpdateDeviceToken()
	{
	}

	public void RelinkPlayerAccount()
	{
		if(!GameEngine.buildConfiguration.isPushNotificationSupported)
			return;

		// There is nothing to link until a token exists. A successful registration calls this
		// again.
		if (token != null) 
		{
			// No confirmation push is requested when the token is linked.
			AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest(){ DeviceToken = token, SendPushNotificationConfirmation = false};

			PlayFab.PlayFabClientAPI.AndroidDevicePushNotificationRegistration( request, (result)=>{}, (errorRegistration)=>
				{
					Debug.LogWarning("GameEnginePushNotification: Failed to enable push notifications");
				}, null, null);
		}
	}

	public void SendPushNotification(string playerID, string message)
	{
		// These key names must match the ones the cloud script reads. The result and any error are
		// ignored.
		GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("SendPushNotification", new Dictionary<string, object>(){ { "OtherPlayerID", playerID }, { "Message", message } }, (result, resultArguments) =>
		{
		}, 
			(error) =>
			{
			}
		);
	}

	public bool ArePushNotificationEnabled()
	{
		// True only once a token has arrived, not merely after register was called.
		if(token == null)
			return false;
		return true;
	}
}
