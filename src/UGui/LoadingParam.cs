/*
 * Holds the settings for one loading transition: which transition to play, which loading elements
 * to show, and callbacks for when entering and leaving finish. The static presets are ready-made
 * combinations for callers to pick from.
 */
using ZalviMex;
using System;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class LoadingParam
    {
        public ETransition Transition;
		public bool ShowLoading;
		public bool ShowTips;
		public bool ShowLoadingAni;
		public bool ShowLoadingBar;
		public bool ShowBackground;
		public Action OnTransitionEnterDone;
		public Action OnTransitionLeaveDone;
		/// <summary>
		/// The presets are shared instances with public fields. Assigning a callback or flag on one
		/// changes it for every later user of that preset. None of the presets sets the callbacks.
		/// </summary>
		public static readonly LoadingParam EnterSceneParam = new LoadingParam() { Transition = ETransition.EnterScene, ShowLoading = false, ShowLoadingAni = false, ShowTips = false, ShowLoadingBar = false, ShowBackground = false };
		public static readonly LoadingParam LeaveSceneParam = new LoadingParam() { Transition = ETransition.LeaveScene, ShowLoading = true, ShowLoadingAni = true, ShowTips = true, ShowLoadingBar = false, ShowBackground = true };
		/// <summary>
		/// This preset and LeaveLoadingBarParam are the only ones that show the loading bar. This
		/// preset and SigninParam use no transition.
		/// </summary>
		public static readonly LoadingParam AssetBundleParam = new LoadingParam() { Transition = ETransition.None, ShowLoading = true, ShowLoadingAni = true, ShowTips = true, ShowLoadingBar = true, ShowBackground = true };
		public static readonly LoadingParam SigninParam = new LoadingParam() { Transition = ETransition.None, ShowLoading = true, ShowLoadingAni = true, ShowTips = true, ShowLoadingBar = false, ShowBackground = true };
		/// <summary>
		/// WaveLeaveParam and WaveEnterParam show nothing but the transition itself. WaveEnterParam
		/// carries the same values as EnterSceneParam.
		/// </summary>
		public static readonly LoadingParam WaveLeaveParam = new LoadingParam() { Transition = ETransition.LeaveScene, ShowTips = false, ShowLoadingAni = false, ShowBackground = false, ShowLoading = false, ShowLoadingBar = false };
		public static readonly LoadingParam WaveEnterParam = new LoadingParam() { Transition = ETransition.EnterScene, ShowTips = false, ShowLoading = false, ShowLoadingAni = false, ShowLoadingBar = false, ShowBackground = false };
		public static readonly LoadingParam OnlyLoadingParam = new LoadingParam() { Transition = ETransition.LeaveScene,ShowTips = false, ShowLoading = true, ShowLoadingAni = true, ShowLoadingBar = false, ShowBackground = false };
		public static readonly LoadingParam BlackParam = new LoadingParam() { Transition = ETransition.Black, ShowTips = false, ShowLoading = true, ShowLoadingAni = true, ShowLoadingBar = false, ShowBackground = false };
		public static readonly LoadingParam LeaveLoadingBarParam = new LoadingParam() { Transition = ETransition.LeaveScene, ShowTips = false, ShowLoading = true, ShowLoadingAni = true, ShowLoadingBar = true, ShowBackground = false };
	}
}
