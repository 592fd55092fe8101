/*
 * Shows video on a UI Image in one of two ways. onUpdateTexture wraps a native texture handle;
 * onUpdateTextureData uploads raw RGB bytes into a fixed 1280x720 texture. Both ignore calls made
 * before Start has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BRIREREL.Robot.Component
{
	[RequireComponent(typeof(BRIRERELCamera))]
	public class FPVScreen : MonoBehaviour  
	{
		#pragma warning disable 0649
		[SerializeField]
		private Image mImageTex;

		[SerializeField]
		private Camera mCamera;
		#pragma warning restore 0649

		private bool mIsStart; 

		private Texture2D mRawVideoTexture;

		private Texture2D mExternalTexture;

		private Sprite mExternalSprite;

		private void Awake()
		{
			// Adds an Image component if none was assigned in the Inspector.
			if (mImageTex == null)
			{
				mImageTex = gameObject.AddComponent<Image>();
			}
		}

		private void Start()
		{	
			if (mCamera != null)
			{
				// A depth of -10 makes this camera draw before cameras with a higher depth.
				mCamera.depth = -10;
			}
			mIsStart = true; 
		}

		public void onUpdateTexture(long textureID, int width, int height)
		{
			if (!mIsStart) {
				return;
			}

			// Destroys the previous sprite and wrapper texture before creating new ones for the
			// incoming handle.
			if (mExternalSprite != null)
			{
				Destroy(mExternalSprite);
			}
			if (mExternalTexture != null)
			{
				Destroy(mExternalTexture);
			}

			Texture2D externalTexture = Texture2D.CreateExternalTexture(width, height, TextureFormat.RGB24, false, false, (IntPtr)textureID);
			mExternalTexture = externalTexture;
			externalTexture.wrapMode = TextureWrapMode.MirrorOnce;

			// The material is saved before the sprite is assigned and restored afterwards.
			Material orignMaterial = mImageTex.material;
			mExternalSprite = Sprite.Create(externalTexture, new Rect(0,0, externalTexture.width,externalTexture.height), new Vector2(0,0));
			mImageTex.sprite = mExternalSprite;
			mImageTex.material = orignMaterial;
		}
	
		public void onUpdateTextureData(byte[] buffer)
		{
			if (!mIsStart)
			{
				return;
			}

			if (mRawVideoTexture == null)
			{
				// Created once, on the first frame. Each buffer must supply 1280*720*3 = 2,764,800
				// bytes of RGB24 data.
				mRawVideoTexture = new Texture2D(1280, 720, TextureFormat.RGB24, false); 

				Material orignMaterial = mImageTex.material;
				mImageTex.sprite = Sprite.Create(mRawVideoTexture, new Rect(0,0, mRawVideoTexture.width,mRawVideoTexture.height), new Vector2(0,0));
				mImageTex.material = orignMaterial;
			}      
			mRawVideoTexture.LoadRawTextureData(buffer);
			mRawVideoTexture.Apply();    
		}      
	}  

}
