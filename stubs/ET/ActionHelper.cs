// Part of the small working replacement for the ET framework: adds a plain Action as a button click listener.
using System;
using UnityEngine.UI;

namespace ETModel
{
    public static class ActionHelper
    {
        public static void Add(this Button.ButtonClickedEvent buttonClickedEvent, Action action)
        {
            buttonClickedEvent.AddListener(() => action());
        }
    }
}
