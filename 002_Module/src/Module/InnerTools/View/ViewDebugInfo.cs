/*
 * Keeps a singleton overlay Text that shows a header, the frame rate in red and the strings from
 * registered info delegates, rebuilt every frame. It moves itself to sibling index 101 whenever a
 * view-open event fires.
 */
namespace Module.InnerTools.View{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;
    using COMMON;
    using BRIREREL.Foundations;
    using Base.TOOL;

	public class ViewDebugInfo : U3DSingleton<ViewDebugInfo> {
		private List<InfoDelegate> mInfoDelegates = new List<InfoDelegate>();

		public delegate string InfoDelegate();

		private string mInfoStr;
		private Text mText;

        void Awake() {
            mText = transform.Find("Text").GetComponent<Text>();

            EventMachine.Register (CommonEventID.Event_UIView_Open, OnOpenNewView);
		}

		void OnDestroy(){
            EventMachine.Unregister (CommonEventID.Event_UIView_Open, OnOpenNewView);
		}

		/// <summary>
		/// FPS is 1/deltaTime with "F" formatting, e.g. a deltaTime of 0.02 gives 50.00. Every
		/// delegate is called each frame, and their outputs follow in registration order, separated
		/// by tabs.
		/// </summary>
		void Update(){

			mInfoStr = "---------------------------INFO-----------------------\t";
			mInfoStr += "<color=#FF0000>FPS : " + (1f/Time.deltaTime).ToString ("F") + "</color>";
			for (int i = 0; i < mInfoDelegates.Count; i++) {
				mInfoStr = mInfoStr + "\t" + mInfoDelegates[i] ();  
			}

			mText.text = mInfoStr;
		}

		/// <summary>
		/// Adding the same delegate twice shows its text twice. RemoveInfo removes only the first
		/// match.
		/// </summary>
		public void AddInfo(InfoDelegate info)
		{
			mInfoDelegates.Add (info);
		}

		public void RemoveInfo(InfoDelegate info)
        { 
			mInfoDelegates.Remove (info);
		}

        void OnOpenNewView(params object[] args)
        {
            this.transform.SetSiblingIndex(101);
        }
            
	}
}
