/*
 * The Android picker controller. Init checks or requests READ_EXTERNAL_STORAGE and reports the
 * outcome through its callback. GetAllGalleryImagePaths needs IsInit, queries MediaStore over JNI
 * for the external and then the internal image store, and passes file URLs to
 * OnGetImageListPathComplete or OnGetImageListPathError. OpenGallery hands the controller to the
 * _imagePicker component.
 */
using Plugins.UniAndroidPermission;
using System; 
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using FenteNix;
using Fabric.Crashlytics;

public class PickerAndroid : AbstractPickerController
{

    private ImagePickerCallBack _imagePicker; 

    public override void Init(Action<bool> InitComplete)
    {
        if (IsInit) return;
        // Set before any permission prompt, so a second Init while the request is pending returns
        // early. The denial branch resets it to false, which allows a retry.
        IsInit = true;
        if (!UniAndroidPermission.IsPermitted(AndroidPermission.READ_EXTERNAL_STORAGE))
             UniAndroidPermission.RequestPermission(
                            AndroidPermission.READ_EXTERNAL_STORAGE,
                            () =>
                            {
                                IsInit = true;
                                InitPlugin();
                                InitComplete.Invoke(true);
                            },
                            () =>
                            {
                                DebugLogger.LogError("Picker Android Error Init Gallery");
                                IsInit = false;
                                InitComplete.Invoke(false);
                            }
                        );
        else {
            InitPlugin();
            InitComplete.Invoke(true);
        }
    }
    private void InitPlugin()
    {
        DebugLogger.LogError("Picker Android Init Plugin");
    } 
     
    public override void GetAllGalleryImagePaths()
    {
        List<string> result = new List<string>();
        if (!IsInit) 
        {
            DebugLogger.LogError("Gallery: Not initilized or you`re not have right permisions");
            OnGetImageListPathError();
            return;
        }
        HashSet<string> imgExtentions = new HashSet<string>()
        {
            ".png",
            ".jpg",
            ".jpeg"
        };

        try
        {
            string[] projection = new[] { "_data" };
            AndroidJavaClass mediaClass = new AndroidJavaClass("android.provider.MediaStore$Images$Media");
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // Both stores are queried in turn, so results list external images first.
            string[] urls = new[] { "EXTERNAL_CONTENT_URI", "INTERNAL_CONTENT_URI" };
            foreach (string url in urls)
            {
                AndroidJavaObject externalImageURI = mediaClass.GetStatic<AndroidJavaObject>(url);
                // With null selection and sort arguments, the query returns every row with only
                // the _data path column.
                AndroidJavaObject cursor = currentActivity.Call<AndroidJavaObject>("managedQuery", externalImageURI, projection, null, null, null);
                bool hasRow = cursor.Call<bool>("moveToFirst");
                while (hasRow)
                {
                    int dataColumnIndex = cursor.Call<int>("getColumnIndex", "_data");
                    string data = cursor.Call<string>("getString", dataColumnIndex);
                    if (imgExtentions.Contains(Path.GetExtension(data).ToLower()))
                    {
                        result.Add("file:///" + data);
                    }
                    hasRow = cursor.Call<bool>("moveToNext");
                }
            }
        }
        catch (Exception ex)
        {
            DebugLogger.LogError("Gallery: Something was wrong!!!");
            DebugLogger.LogError(ex.Message);
            Crashlytics.Log(ex.Message);
            OnGetImageListPathError();
            return;
        }

        OnGetImageListPathComplete(result);
    }


    public override void OpenGallery()
    {
        // Nothing happens unless _imagePicker references a component; otherwise the call only
        // logs.
        if (_imagePicker != null)
            _imagePicker.Init(this);
        else DebugLogger.Log("_imagePicker is null");
    }
}
