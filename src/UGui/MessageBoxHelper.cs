/*
 * Wraps common message boxes: working, not-enough-crystal and server-maintenance notices. Titles
 * and texts come from game messages, and any callback is passed through to the box.
 */
using UnityEngine;
using System;
using UGui;

namespace UGui
{
    public static class MessageBoxHelper
    {
        public static void ShowWorking(Action inCallback = null)
        {
            MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"),
                ManagerData.GameData.GetMessage("MessageBox_Working"),inCallback);
        }

        public static void CrystalNotEnougth(Action inCallback=null)
        {
            MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Notice"),
                        ManagerData.GameData.GetMessage("Connect_NoCrystal"),inCallback);
        }


        public static void ShowMaintains(JSONObject inJson,System.Action inCallback=null)
        {
            // A fixed default text is shown unless the JSON has a "description" field, which
            // replaces it.
            string msg = "伺服器維修中";
            if(inJson.HasField("description"))
            {
                msg = inJson.GetStrValue("description");
            }
            MessageBox.Instance.Show("伺服器通知", msg, inCallback);
        }
    }
}
