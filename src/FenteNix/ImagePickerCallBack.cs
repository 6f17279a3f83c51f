/*
 * A Unity component that, when Init is called with a controller, copies its inspector settings
 * into a new ImagePickerData and passes it to the inherited StartImagePicker. The request caps
 * images at 512 by 512, uses a fixed sub-directory, and carries this GameObject's name. Results
 * come back through ImagePickerCallback, which defers entirely to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenteNix
{ 
    public class ImagePickerCallBack : ImagePicker
    {
        public Texture2D image;   
        public RawImage raw;
        public bool useCamera;
        public bool useDefault;
        public bool bestFit = true;
        private AbstractPickerController _controller; 
        private ImagePickerData data; 
 
        private void Start()
        {
            DebugLogger.Log("ImagePickerCallBack Start");
        }
        public void Init(AbstractPickerController controller)
        { 
            _controller = controller;
            // A fresh data object is built on every Init, so edits to the public fields between
            // calls apply to the next pick.
            data = new ImagePickerData();
            data.loadImage = image;
            data.bestFit = bestFit;
            data.showCamera = useCamera;
            data.useDefault = useDefault;
            data.fileSubDir = "xxd";
            data.maxWidth = 512;
            data.maxHeight = 512;
            data.controller = _controller;
            data.fileName = null;
            data.gameObject = gameObject.name;
            // Routes the picker's result string back into the override below.
            data.callback = ImagePickerCallback;
            StartImagePicker(data);
        }
         
        public override void ImagePickerCallback(string result)
        {
            base.ImagePickerCallback(result);
        }
    }
}
