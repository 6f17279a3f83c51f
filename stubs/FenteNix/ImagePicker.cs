// Stand-in for the FenteNix image picker plugin (namespace FenteNix): the ImagePicker component, its
// request (ImagePickerData) and its result callback. There is no gallery UI here: a request is recorded
// and logged and no picture comes back. Stand-in API: ImagePicker.Calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteNix
{
    public class ImagePickerData
    {
        public Texture2D loadImage;
        public bool bestFit;
        public bool showCamera;
        public bool useDefault;
        public string fileSubDir;
        public int maxWidth;
        public int maxHeight;
        public AbstractPickerController controller;
        public string fileName;
        public string gameObject;
        public Action<string> callback;
    }

    public class ImagePicker : MonoBehaviour
    {
        // Stand-in API: the calls made, oldest first: method name and argument.
        public static readonly List<(string Method, object Arg)> Calls = new List<(string Method, object Arg)>();

        public void StartImagePicker(ImagePickerData data)
        {
            Record("StartImagePicker", data);
            Debug.Log("ImagePicker: picker requested by " + data.gameObject + " (max " + data.maxWidth + "x" + data.maxHeight + ")");
        }

        public virtual void ImagePickerCallback(string result)
        {
            Record("ImagePickerCallback", result);
            Debug.Log("ImagePicker: result " + (result ?? "null"));
        }

        private static void Record(string method, object arg)
        {
            lock (Calls)
            {
                Calls.Add((method, arg));
            }
        }
    }
}
