/*
 * Chooses a gallery-picker handler when constructed and forwards initialisation, gallery opening
 * and image-path requests to it. PickerAndroid is used only when running on Android, and
 * PickerUnsupported is used otherwise. Results come back through the handler's events, which
 * Subscribe and UnSubscribe wire to caller callbacks. InitComplete must be assigned before
 * Initilized is called, because the delegate's value at that moment is what the handler receives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Picker
{
	public class PickerController
	{
		private AbstractPickerController _handler;

		public Action<bool> InitComplete;

		public PickerController()
		{
			// This class is not a MonoBehaviour, so Unity never calls Awake itself and the
			// constructor must.
			Awake();
		}

		protected void Awake()
		{
			_handler = new PickerAndroid();
			// Every other platform, editor players included, falls back to PickerUnsupported.
			if (Application.platform != RuntimePlatform.Android)
			{
				_handler = new PickerUnsupported();
			}
		}

		public void Initilized()
		{
			_handler.Init(InitComplete);
		}

		/// <summary>
		/// Null arguments are skipped, so callers can hook only the results they care about.
		/// </summary>
		public void Subscribe(Action<Texture2D> GetImageComplete, Action<IList<string>> GetImageListComplete, Action<string> GetImageError, Action GetImageListError)
		{
		    if (GetImageListComplete != null)
		    {
		        _handler.GetImageListPathComplete += GetImageListComplete;
		    }

		    if (GetImageError != null)
		    {
		        _handler.GetImagePathError += GetImageError;
		    }

		    if (GetImageComplete != null)
		    {
		        _handler.GetImagePathComplete += GetImageComplete;
		    }

		    if (GetImageListError != null)
		    {
		        _handler.GetImageListPathError += GetImageListError;
		    }
		}

		/// <summary>
		/// Only a delegate equal to one passed to Subscribe is removed, so a fresh lambda here
		/// leaves the original attached.
		/// </summary>
		public void UnSubscribe(Action<Texture2D> GetImageComplete, Action<IList<string>> GetImageListComplete, Action<string> GetImageError, Action GetImageListError)
		{
		    if (GetImageListComplete != null)
		    {
		        _handler.GetImageListPathComplete -= GetImageListComplete;
		    }

		    if (GetImageError != null)
		    {
		        _handler.GetImagePathError -= GetImageError;
		    }

		    if (GetImageComplete != null)
		    {
		        _handler.GetImagePathComplete -= GetImageComplete;
		    }

		    if (GetImageListError != null)
		    {
		        _handler.GetImageListPathError -= GetImageListError;
		    }
		}

		public void GetAllGalleryImagePaths()
		{
			_handler.GetAllGalleryImagePaths();
		}

		public void OpenGallery()
		{
			_handler.OpenGallery();
		}

		public bool IsInit()
		{
			// Reflects the handler's own state.
			return _handler.IsInit;
		}
	}
}
