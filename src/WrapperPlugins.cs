/*
 * Forwards Unity calls on Android to static Java helper classes for email, sharing, screen, system
 * info, vibration, gallery saving and runtime permissions, creating each class handle on first use
 * and keeping it in a static field. Permission requests are answered asynchronously: a request
 * stores one pending callback pair, and OnPermit or NotPermit later takes and runs it. A queue
 * chains several requests one after another and fires a completion action when it is empty.
 * SaveIntoGallery falls back to a coroutine on the scene instance when write permission is
 * missing, so a WrapperPlugins component must have run Awake first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WrapperPlugins : MonoBehaviour {
	
	/// <summary>
	/// Member names are sent to Java verbatim through GetPermittionStr, so each must equal the
	/// suffix of the matching android.permission constant; renaming one changes the string
	/// requested.
	/// </summary>
	public enum AndroidPermission 
	{
		ACCESS_COARSE_LOCATION,
		ACCESS_FINE_LOCATION,
		ADD_VOICEMAIL,
		BODY_SENSORS,
		CALL_PHONE,
		CAMERA,
		GET_ACCOUNTS,
		PROCESS_OUTGOING_CALLS,
		READ_CALENDAR,
		READ_CALL_LOG,
		READ_CONTACTS,
		READ_EXTERNAL_STORAGE,
		READ_PHONE_STATE,
		READ_SMS,
		RECEIVE_MMS,
		RECEIVE_SMS,
		RECEIVE_WAP_PUSH,
		RECORD_AUDIO,
		SEND_SMS,
		USE_SIP,
		WRITE_CALENDAR,
		WRITE_CALL_LOG,
		WRITE_CONTACTS,
		WRITE_EXTERNAL_STORAGE
	}

	private const string PackageName = "io.briralix.";
	/// <summary>
	/// Each handle stays null until the first method of its group runs, then is reused for the rest
	/// of the run.
	/// </summary>
	private static AndroidJavaClass emailObject = null;
	private static AndroidJavaClass facebookObject = null;
	private static AndroidJavaClass instagramObject = null;
	private static AndroidJavaClass screenObject = null;
	private static AndroidJavaClass shareObject = null;
	private static AndroidJavaClass systemObject = null;
	private static AndroidJavaClass vibroObject = null;

	/// <summary>
	/// Cached current activity, filled lazily by the Activity property from the UnityPlayer class's
	/// static field.
	/// </summary>
	private static AndroidJavaObject activity;
	private static WrapperPlugins instance;
	/// <summary>
	/// Only one pending pair exists; a second single request made before the first is answered
	/// overwrites the first request's callbacks.
	/// </summary>
	private static Action permitCallBack;
	private static Action notPermitCallBack;

	/// <summary>
	/// Shared by every batch call; permissions enqueued while a chain is running join that same
	/// chain.
	/// </summary>
	public static Queue<AndroidPermission> permissionQueue = new Queue<AndroidPermission>();
	public static Action allPermissionRequested;

	private AndroidJavaClass permissionManager;

	private static void Init()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}

	private static AndroidJavaObject Activity
	{
		get
		{
			if (activity == null)
			{
				Init();
			}
			return activity;
		}
	}

	private void Awake()
	{
		// The static instance is what SaveIntoGallery uses to start its coroutine, and the fixed
		// object name is what outside code can address.
		WrapperPlugins.instance = this;
		this.gameObject.name = "AndroidPermission";
	}

	public static void SendEmail(string title, string message, string email, string pathToFile) {
		if (emailObject == null) {
			emailObject = new AndroidJavaClass("io.briralix.Email");
		}
		// Java receives title, email, message, path, which is not the C# parameter order.
		emailObject.CallStatic("Send", Activity, title, email, message, pathToFile);
	}

	public static void SendEmail(string title, string message, string email) {
		if (emailObject == null) {
			emailObject = new AndroidJavaClass("io.briralix.Email");
		}
		emailObject.CallStatic("Send", Activity, title, email, message);
	}

	public static void ShareApp(string message) {
		if (shareObject == null) {
			shareObject = new AndroidJavaClass("io.briralix.Share");
		}
		// Sharing the app passes empty strings for headline and subject, leaving only the message.
		shareObject.CallStatic("share", string.Empty, string.Empty, message);
	}

	public static void ShareText(string handline, string subject, string text) {
		if (shareObject == null) {
			shareObject = new AndroidJavaClass("io.briralix.Share");
		}
		shareObject.CallStatic("share", handline, subject, text);
	}

	public static void ShareImage(string handline, string subject, string text, string filePath) {
		if (shareObject == null) {
			shareObject = new AndroidJavaClass("io.briralix.Share");
		}
		var imagePath = "file://" + filePath;
		shareObject.CallStatic("shareImage", handline, subject, text, imagePath);
	}

	public static bool CanFacebookSharePhoto() {
		if (facebookObject == null) {
			facebookObject = new AndroidJavaClass("io.briralix.Facebook");
		}
		return facebookObject.CallStatic<bool>("CanSharePhoto");
	}

	public static bool CanFacebookShareVideo() {
		if (facebookObject == null) {
			facebookObject = new AndroidJavaClass("io.briralix.Facebook");
		}
		return facebookObject.CallStatic<bool>("CanShareVideo");
	}

	public static void ShareImageFacebook(byte[] bytes) {
		if (facebookObject == null) {
			facebookObject = new AndroidJavaClass("io.briralix.Facebook");
		}
		facebookObject.CallStatic("ShareImage", bytes);
	}

	public static void ShareImageFacebook(string filePath) {
		if (facebookObject == null) {
			facebookObject = new AndroidJavaClass("io.briralix.Facebook");
		}
		// The whole file is loaded into memory; File.ReadAllBytes throws if the path is missing or
		// unreadable.
		var bytes = File.ReadAllBytes(filePath);
		facebookObject.CallStatic("ShareImage", bytes);
	}

	public static void ShareVideoFacebook(string handline, string subject, string text, string filePath) {
		if (facebookObject == null) {
			facebookObject = new AndroidJavaClass("io.briralix.Facebook");
		}
		facebookObject.CallStatic("ShareVideo", filePath);
	}

	public static bool CanInstagrammSharePhoto() {
		if (instagramObject == null) {
			instagramObject = new AndroidJavaClass("io.briralix.Instagram");
		}
		return instagramObject.CallStatic<bool>("CanSharePhoto");
	}

	public static bool CanInstagrammShareVideo() {
		if (instagramObject == null) {
			instagramObject = new AndroidJavaClass("io.briralix.Instagram");
		}
		return instagramObject.CallStatic<bool>("CanShareVideo");
	}

	public static void ShareImageInstagram(string filePath) {
		if (instagramObject == null) {
			instagramObject = new AndroidJavaClass("io.briralix.Instagram");
		}
		var imagePath = "file://" + filePath;
		instagramObject.CallStatic("ShareImage", imagePath);
	}
	
	public static void ShareVideoInstagram(string filePath) {
		if (instagramObject == null) {
			instagramObject = new AndroidJavaClass("io.briralix.Instagram");
		}
		var videoPath = "file://" + filePath;
		instagramObject.CallStatic("ShareVideo", videoPath);
	}

	public static float Density
	{
		get
		{
			// The field starts at -1, so a negative value means not yet read; after the first Java
			// call later reads return the cached value, unless Java returned a negative number.
			if (WrapperPlugins.density < 0f)
			{
				if (screenObject == null) {
					screenObject = new AndroidJavaClass("io.briralix.Screen");
				}
				WrapperPlugins.density = screenObject.CallStatic<float>("getScreenDensity", new object[0]);
			}
			return WrapperPlugins.density;
		}
	}

	public static bool GetEnableAutoRotation() {
		if (screenObject == null) {
			screenObject = new AndroidJavaClass("io.briralix.Screen");
		}
		return screenObject.CallStatic<bool>("getEnableAutoRotation", new object[0]);
	}

	public static string IDFA() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<string>("GetAdid", new object[0]);
	}

	public static string GetInstallDate() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<string>("GetInstallDate", new object[0]);
	}

	public static string GetLocale() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<string>("GetLocale", new object[0]);
	}

	public static string GetInstanceId() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<string>("GetInstanceId", new object[0]);
	}

	public static string GetAndroidId() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<string>("GetAndroidId", new object[0]);
	}

	public static bool IsPackageInstalled() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<bool>("isPackageInstalled", new object[0]);
	}

	public static bool LaunchPackageInstalled() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		return systemObject.CallStatic<bool>("LaunchPackageInstalled", new object[0]);
	}

	public static void Toast(string message, bool isLong) {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		systemObject.CallStatic("Toast", message, isLong);
	}

	public static void OpenAppSettings() {
		if (systemObject == null) {
			systemObject = new AndroidJavaClass("io.briralix.System");
		}
		systemObject.CallStatic("OpenAppSettings", new object[0]);
	}

	public static bool IsVibroAvailable() {
		if (vibroObject == null) {
			vibroObject = new AndroidJavaClass("io.briralix.Vibro");
		}
		return vibroObject.CallStatic<bool>("IsVibroAvailable");
	}
	
	public static void PlayVibroRight() {
		if (vibroObject == null) {
			vibroObject = new AndroidJavaClass("io.briralix.Vibro");
		}
		vibroObject.CallStatic("PlayVibroRight");
	}

	public static void PlayVibroWrong() {
		if (vibroObject == null) {
			vibroObject = new AndroidJavaClass("io.briralix.Vibro");
		}
		vibroObject.CallStatic("PlayVibroWrong");
	}

	public static void PlayVibroCustom(long milliseconds, int amplitude) {
		if (vibroObject == null) {
			vibroObject = new AndroidJavaClass("io.briralix.Vibro");
		}
		vibroObject.CallStatic("PlayVibroCustom", milliseconds, amplitude);
	}
	
	public static void SaveIntoGallery(string imagePath, string title, string description, Action<bool> handler) {
		if (shareObject == null) {
			shareObject = new AndroidJavaClass("io.briralix.Share");
		}
		var writePermission = CheckWritePermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		// The incoming title is replaced by a new GUID string, so every saved image gets a unique
		// title.
		title = Guid.NewGuid().ToString();
		if (!writePermission) {
			// Without permission the save is deferred; instance is null unless Awake has run, so
			// this needs the component in the scene.
			instance.StartCoroutine(SaveIntoGalleryCoroutine(imagePath, title, description, handler));
		} else {
			handler?.Invoke(shareObject.CallStatic<bool>("saveIntoGallery", imagePath, title, description));
		}
	}

	private static System.Collections.IEnumerator SaveIntoGalleryCoroutine(string imagePath, string title, string description, Action<bool> handler) {
		RequestWritePermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		// There is no wait on the permission answer itself: after half a second the permission is
		// checked again, whatever the user has done by then.
		yield return new WaitForSeconds(0.5f);
		var writePermission = CheckWritePermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		// If permission is still missing, && short-circuits so saveIntoGallery is not called and
		// the handler receives false.
		handler?.Invoke(writePermission && shareObject.CallStatic<bool>("saveIntoGallery", imagePath, title, description));
	}

	public static bool CheckWritePermission(AndroidPermission permission)
	{
		// A new class handle is created on every check rather than cached like the other Java
		// classes.
		AndroidJavaClass permissionManager = new AndroidJavaClass("io.briralix.PermissionManager");
		return permissionManager.CallStatic<bool>("hasPermission", new object[]
		{
			WrapperPlugins.GetPermittionStr(permission)
		});
	}


	public static void RequestWritePermission(AndroidPermission permission, Action onPermit = null, Action notPermit = null)
	{
		AndroidJavaClass permissionManager = new AndroidJavaClass("io.briralix.PermissionManager");
		// Both callbacks are stored before the Java request so an answer arriving at any point
		// finds them in place; passing null leaves nothing to run on that outcome.
		WrapperPlugins.permitCallBack = onPermit;
		WrapperPlugins.notPermitCallBack = notPermit;
		permissionManager.CallStatic("requestPermission", new object[]
		{
			WrapperPlugins.GetPermittionStr(permission)
		});
	}
	
	public static void RequestWritePermission(List<AndroidPermission> listPermission, Action allPermessionComplete) {
		foreach (var permission in listPermission) {
			permissionQueue.Enqueue(permission);
		}
		// Replaces any earlier completion action, so with overlapping batches only the most recent
		// one is run when the queue empties.
		allPermissionRequested = () => { allPermessionComplete.Invoke(); };
		// An empty list reaches the else branch at once and runs the completion action
		// immediately.
		RequestPermission();
	}

	private static void RequestPermission() {
		if (permissionQueue.Count > 0) {
			var permission = permissionQueue.Dequeue();
			// Both outcomes call back into this method, so granting or denying each permission
			// moves the chain on. For [CAMERA, RECORD_AUDIO]: CAMERA is requested, its answer
			// requests RECORD_AUDIO, and that answer finds the queue empty and runs the completion
			// action.
			RequestWritePermission(permission, RequestPermission, RequestPermission);
		} else {
			allPermissionRequested.Invoke();
		}
	}

	private static string GetPermittionStr(AndroidPermission permittion)
	{
		// For example CAMERA becomes "android.permission.CAMERA".
		return "android.permission." + permittion.ToString();
	}

	/// <summary>
	/// Only called by name from outside C#, not from this file. It clears both callbacks and then
	/// runs the one it took, so that callback may set the next pair.
	/// </summary>
	private void OnPermit()
	{
		Action callBack = WrapperPlugins.permitCallBack;
		this.ResetCallBacks();
		if (callBack != null)
		{
			callBack();
		}
	}

	/// <summary>
	/// Mirrors OnPermit for a refusal: the stored refusal callback is taken, both callbacks are
	/// cleared, and only then is it run, so a callback that starts another request keeps its new
	/// pair.
	/// </summary>
	private void NotPermit()
	{
		Action callBack = WrapperPlugins.notPermitCallBack;
		this.ResetCallBacks();
		if (callBack != null)
		{
			callBack();
		}
	}

	private void ResetCallBacks()
	{
		// Both are cleared together so a stale grant callback can never run after a refusal, or
		// the other way round.
		WrapperPlugins.notPermitCallBack = null;
		WrapperPlugins.permitCallBack = null;
	}

    /// <summary>
    /// Negative sentinel read by Density; any value below zero triggers a fresh Java query.
    /// </summary>
    private static float density = -1f;
}
