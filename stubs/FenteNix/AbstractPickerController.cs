// Stand-in for the image picker plugin's platform controller base (global namespace, as the game's
// PickerAndroid/PickerUnsupported and FenteNix.ImagePickerData use it): the init state, the three
// operations each platform implements, and the result events with the raisers that platforms call.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractPickerController
{
    public bool IsInit { get; protected set; }

    public event Action<IList<string>> GetImageListPathComplete;

    public event Action GetImageListPathError;

    public event Action<Texture2D> GetImagePathComplete;

    public event Action<string> GetImagePathError;

    public abstract void Init(Action<bool> InitComplete);

    public abstract void GetAllGalleryImagePaths();

    public abstract void OpenGallery();

    protected void OnGetImageListPathComplete(IList<string> paths)
    {
        if (GetImageListPathComplete != null)
        {
            GetImageListPathComplete(paths);
        }
    }

    protected void OnGetImageListPathError()
    {
        if (GetImageListPathError != null)
        {
            GetImageListPathError();
        }
    }
}
