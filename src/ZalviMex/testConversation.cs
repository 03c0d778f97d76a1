/*
 * Start adds ManagerBundle, starts its bundle setup and plays background music. OnGUI draws a
 * readout of the left and right character offsets, plus buttons that show or hide a talk trigger
 * and start conversation ConversationID. Starting a talk hides the buttons until the TalkPanel
 * reports back through ExcuteAfterTalk.
 */
using UnityEngine;
using System.Collections;
using UGui;

namespace ZalviMex
{
    public class testConversation : MonoBehaviour
    {
		public int	ConversationID;
		public Transform EventTarget;
		[HideInInspector]
		public string		strTalkIdx;
		/// <summary>
		/// Set while a talk is running; it hides the buttons and stops a second talk from starting.
		/// </summary>
		private bool			bHideGUI = false;
		[HideInInspector]
		public bool 	bToggle = true;
		
		public bool	DisplayCharacterDelta = true;
		public Transform leftCharTran, rightCharTran;

        void OnDestroy()
        {
            EventTarget = null;
            leftCharTran = null;
            rightCharTran = null;
        }

		// Use this for initialization
		IEnumerator Start () {
            gameObject.AddComponent<ManagerBundle>();
			// Waits one frame after adding ManagerBundle before its GameBundle is used.
			yield return 0;

            StartCoroutine(ManagerBundle.GameBundle.Initialize());
			
			Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM(InfoSP.MusicGameBase, true, true, 2f);
		}
		
		void OnGUI()
        {
            if (DisplayCharacterDelta)
            {
                UICamera uicam = FindObjectOfType<UICamera>();
                if (uicam != null)
                {
                    GameObject obj = GameObject.Find("Container_Left");
                    if (obj != null)
                    {
                        // The found child is stored in the field on every GUI pass, replacing
                        // whatever was assigned before, even with null.
                        leftCharTran = obj.transform.FindChild("LeftCharac");
                        if (leftCharTran != null)
                        {
                            Vector2 vec2 = RectTransformUtility.WorldToScreenPoint(uicam.GetComponent<UnityEngine.Camera>(), obj.transform.position);
                            // Only non-negative values get a '+', since negatives already carry
                            // '-': x 12.5 shows 'x:+12.5' and x -3 shows 'x:-3'.
                            string str_x = (leftCharTran.localPosition.x >= 0) ? "+" : string.Empty;
                            str_x += leftCharTran.localPosition.x;
                            string str_y = (leftCharTran.localPosition.y >= 0) ? "+" : string.Empty;
                            str_y += leftCharTran.localPosition.y;
                            GUI.Label(new Rect(vec2.x, vec2.y, 200, 50), "x:" + str_x + "  y:" + str_y);
                        }
                    }

                    GameObject obj2 = GameObject.Find("Container_Right");
                    if (obj2 != null)
                    {
                        rightCharTran = obj2.transform.FindChild("RightCharac");
                        if (rightCharTran != null)
                        {
                            Vector2 vec2 = RectTransformUtility.WorldToScreenPoint(uicam.GetComponent<UnityEngine.Camera>(), obj2.transform.position);
                            string str_x = (rightCharTran.localPosition.x >= 0) ? "+" : string.Empty;
                            str_x += rightCharTran.localPosition.x;
                            string str_y = (rightCharTran.localPosition.y >= 0) ? "+" : string.Empty;
                            str_y += rightCharTran.localPosition.y;
                            GUI.Label(new Rect(vec2.x, vec2.y, 200, 50), "x:" + str_x + "  y:" + str_y);
                        }
                    }
                }
            }

			if(bHideGUI)
				return;
			
            // Buttons are a tenth of the screen wide and a twelfth high, along the top right. At
            // 1920x1080 each is 192x90, with Talk at x 1728 and the ID button at x 1536.
            int Size_X = Screen.width / 10;
            int Size_Y = Screen.height / 12;
			
            if (GUI.Button(new Rect(Screen.width - Size_X, 0, Size_X, Size_Y), "Talk"))
			{
				bToggle = !bToggle;
			}
			
			if(!bToggle)
                return;
			
			strTalkIdx = ConversationID.ToString();

            if (GUI.Button(new Rect(Screen.width - Size_X * 2, 0, Size_X, Size_Y), strTalkIdx))
			{
				ExcutePreTalk(ConversationID);
			}		
		}
	
		public void ExcutePreTalk(int inID)
        {
			baseConversation talk = ManagerData.GameData.GetConversation(inID);
		    ExcutePreTalk(talk);
		}

		void ExcuteAfterTalk()
        {
			bHideGUI = false;
		}

		public void ExcutePreTalk(baseConversation inTalk)
        {
			// While a talk is already on screen, this call does nothing.
			if(bHideGUI)
				return;
			
			bToggle = false;
			bHideGUI = true;

		    ConversationID = inTalk.ID;

		    // If ShowPanel returns null, no talk plays and bHideGUI stays set, because
		    // ExcuteAfterTalk is the only place that clears it.
		    TalkPanel talkPanel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel", null);

			if(talkPanel != null)
            {
				talkPanel.Play(inTalk, ExcuteAfterTalk, EventTarget);
			}
		}
	}
}
