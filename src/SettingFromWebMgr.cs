/*
 * Supplies the base class with the address of its settings text file.
 */
using UnityEngine;
using System;


public class SettingFromWebMgr : SettingFromWebMgrBase<SettingFromWebMgr>
{
    const string filePath = "http://studio.example/flash/Kowase/WebSetting/";
    const string fileName = "Android.txt";

    protected override string settingFileURL
    {
        get
        {
            // Today's tick count changes the query string once per day, so caches keyed on the
            // full address miss daily.
            return filePath + fileName + "?c=" + DateTime.Today.Ticks;
        }
    }

}
