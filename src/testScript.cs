/*
 * Groups unrelated public methods that each do one action: logging, removing a saved PlayerPrefs
 * key, building a JSONObject, clearing toggles in a grid, opening a message board, changing scene
 * after a second, and showing or hiding three serialized tweeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obrivel.Util;
using UGui;
using UnityEngine;

public class testScript : MonoBehaviour
    {
        [SerializeField]
        private UITweener GashaponDone;

        [SerializeField]
        private UITweener GashaponOne;

        [SerializeField]
        private UITweener GashaponTen;

        private UI2DSprite _temp;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnGUI()
        {
        }

        public void ShowMessage()
        {
            Debug.LogError("Here I am");
        }

        public void Test_ClearSave()
        {
            Debug.Log("'spSave' has been cleared.");
            // Only the spSave key is removed; other PlayerPrefs entries stay.
            PlayerPrefs.DeleteKey("spSave");
        }

        public void Test_myTest()
        {
            // Builds an object with Name, a two-element Characters array and abc set to 10, then
            // logs it. SetField then replaces abc with 5 in place, and the object is logged again.
            var jsonObject = new JSONObject();
            jsonObject.AddField("Name", "AAA");
            jsonObject.AddField("Characters", new JSONObject(JSONObject.Type.ARRAY));
            jsonObject["Characters"].Add(10001);
            jsonObject["Characters"].Add(10002);
            jsonObject.AddField("abc", 10);
            Debug.LogError(jsonObject.ToString());

            jsonObject.SetField("abc", 5);
            Debug.LogError(jsonObject.ToString());
        }

        public void Test_ToggleClear(UIGrid _grid)
        {
            foreach (Transform _each in _grid.GetChildList())
            {
                // A child without a UIToggle gives null here and the next line throws. Each
                // toggle's value is logged before and after Set(false).
                var _eachToggle = _each.GetComponent<UIToggle>();
                Debug.Log(_eachToggle.gameObject.name + " - " + _eachToggle.value);
                _eachToggle.Set(false);
                Debug.Log(_eachToggle.gameObject.name + " - " + _eachToggle.value);
                Debug.Log("***** " + _eachToggle.gameObject.name + " *****");
            }
        }

        public void Test_GetMessage()
        {
            ManagerUI.GameUI.UI_GetMessage.BoardOpen("exetc", string.Empty);
        }

        public void Test_LeaveBattle()
        {
            StartCoroutine(LateTest_LeaveBattle());
        }

        private IEnumerator LateTest_LeaveBattle()
        {
            // Waits one scaled second before changing to the MainEvent scene.
            yield return new WaitForSeconds(1);
            ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
        }

        public void Test_ShowGashaponDone()
        {
            GashaponDone.PlayForward();
        }

        public void Test_ShowGashaponOne()
        {
            GashaponOne.PlayForward();
        }

        public void Test_ShowGashaponTen()
        {
            GashaponTen.PlayForward();
        }

        /// <summary>
        /// Reverses all three tweeners at once, whichever one was shown.
        /// </summary>
        public void Test_HideGashapon()
        {
            GashaponDone.PlayReverse();
            GashaponOne.PlayReverse();
            GashaponTen.PlayReverse();
        }

        public void Test_UIToggle(UIToggle _toggle)
        {
            Debug.LogError(_toggle.value);
        }
    }
