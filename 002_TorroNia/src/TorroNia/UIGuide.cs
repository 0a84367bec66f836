/*
 * Guide overlay panel that shows a background mask while a guide group runs and opens the panel
 * named in a step's address. A StartLoadSceneArgs event sets waitEvent, and FindUIIE waits on that
 * flag when the current GuideItem has a nonzero eventId, then optionally waits findControlInterval
 * seconds. FindTransformByAddress restarts that coroutine on each call and clears waitEvent first,
 * so only an event raised after the call releases the wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorroNia
{
    public class UIGuide : BaseUI
    {
        public GameObject fxFingerClick;
        public GameObject fxCircle;
        public GameObject fxJoyStick;
        public GameObject fxSigned;
        public GameObject fxCircleWithoutEvent;
        public GameObject backgroundMask;
        public Image imageMask;
        public GameObject curFinger;

        /// <summary>
        /// Set by the scene-load handler, and cleared before and after each wait in FindUIIE.
        /// </summary>
        private bool waitEvent = false;
        /// <summary>
        /// Handle kept so that a new lookup can stop the previous one.
        /// </summary>
        private Coroutine findUICoroutine;
        public override bool OnInit(System.Object arg)
        {
            backgroundMask.gameObject.SetActive(false);
            // Registered once at init; the flag stays set until FindTransformByAddress or FindUIIE
            // clears it.
            eventc.RegisterEvent(StartLoadSceneArgs.EventId, delegate
            {
                waitEvent = true;
            });
            return base.OnInit(arg);
        }

        protected void OnDisable()
        {
            ClearGuide();
        }
        
        public void ClearGuide()
        {
            Destroy(curFinger);
            backgroundMask.gameObject.SetActive(false);
        }
        private bool WaitUntilEvent()
        {
            return waitEvent;
        }

        private void StartGuideCallback(int majorStep, int smallIndex)
        {
            backgroundMask.gameObject.SetActive(true);
            // An index past the group's end means the group is finished, so the mask is hidden and
            // the major step is recorded. For example, with 3 items, index 3 ends the group.
            if (smallIndex >= Singleton<GuideMa>.I.curGroup.Count)
            {
                backgroundMask.gameObject.SetActive(false);
                Singleton<GuideMa>.I.RequestRecordGuideStep(majorStep);
                return;
            }
            Singleton<GuideMa>.I.GetCur(smallIndex);
        }
        public void FindTransformByAddress(string address, Action<string,Transform> action)
        {
        	// For example, "root/Shop,Open" yields panel "Shop" and timeline "Open". An address
        	// with fewer than two segments returns without showing anything.
        	string[] segments = address.Split('/');
			if (segments.Length < 2)
            {
                return;
            }
			string[] result = segments[1].Split(',');
			string panel = result[0];
			string timeline = null;
			// The timeline is set only when there are exactly two comma parts; three parts leave
			// it null.
			if (result.Length == 2)
			timeline = result[1];
			
			UIMa.ShowUI(panel,timeline);
			if (findUICoroutine != null)
			{
				StopCoroutine(findUICoroutine);
			}
			// Cleared after the old coroutine is stopped, so an earlier event cannot release the
			// new wait.
			waitEvent = false;
			findUICoroutine = StartCoroutine(FindUIIE());
        }
		
		private IEnumerator FindUIIE()
        {
			
			GuideItem curGuide = Singleton<GuideMa>.I.curGuide;
			if (curGuide != null && curGuide.eventId != 0)
            {
				// WaitUntil polls WaitUntilEvent once per frame.
				yield return new WaitUntil(WaitUntilEvent);
				waitEvent = false;
			}
			// Runs whether or not the event wait happened; a zero or negative interval skips the
			// delay.
			if (curGuide != null && curGuide.findControlInterval > 0)
			{
				yield return new WaitForSeconds(curGuide.findControlInterval);
			}
            yield return null;
        }
        public void ShowCacheUIWaitGuide(string ui)
        { 
        }

        public void ShowCacheGuide()
        {
            
        }
    }
}
