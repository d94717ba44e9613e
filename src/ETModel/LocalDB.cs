/*
 * Reads and writes small player values through DataPersist under fixed string keys. Flags are
 * stored as 1 or 0, and any positive stored value reads back as true. Several setters add to the
 * stored count rather than replace it (skill counts, microphone use and daily voice tries), so
 * callers pass deltas. Microphone defaults depend on ClientStaticConfig.Instance, which must be
 * loaded first. The player name is kept in MyName and written straight to PlayerPrefs instead of
 * DataPersist.
 */
using System;
using UnityEngine;

namespace ETModel
{
    public static class LocalDB
    {
        /// <summary>
        /// Only UpdateMyName uses this key, and it writes through PlayerPrefs.
        /// </summary>
        private static readonly string K_NAME = "K_N";

        /// <summary>
        /// The Unix epoch, built without a DateTimeKind. SetPlayerRegistTime subtracts it from
        /// local DateTime.Now.
        /// </summary>
        public static DateTime start_timestamp = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static string MyName;

        public static void Init()
        {
        }

        public static void SetPlayerRegistTime()
        {
            // The registration time is written only once. Any non-empty stored value blocks later
            // writes, and the value stored is the TimeSpan's ToString text.
            if(GetPlayerRegistTime() != "")
                return;
            DataPersist.SetString("PlayerAcount_",(DateTime.Now - start_timestamp).ToString());
        }
        
        public static string GetPlayerRegistTime()
        {
            return DataPersist.GetString("PlayerAcount_","");
        }
        
        public static void SetColorState(string _colorname,bool state)
        {
            DataPersist.SetInt(_colorname,BoolToInt(state));
        }

        public static bool GetColorState(string _colorname)
        {
            return IntToBool(DataPersist.GetInt(_colorname));
        }
        
        
        /// <summary>
        /// Counts of zero or more are added. A negative count is applied only while the stored
        /// value is above zero, and it is not clamped, so a stored 1 with -3 becomes -2.
        /// </summary>
        public static void SetMicrophoneUseNum(int count)
        {
            if (count >= 0)
            {
                DataPersist.SetInt("MicroPhoneUseNum_",GetMicrophoneUseNum() + count);
            }
            else if (GetMicrophoneUseNum() > 0)
            {
                DataPersist.SetInt("MicroPhoneUseNum_",(GetMicrophoneUseNum() + count));
            }
            // Each positive call raises the lifetime count by exactly 1, whatever the size of
            // count.
            if (count > 0)
            {
                SetMicrophoneEverNum(GetMicrophoneEverNum() + 1);
            }
        }

        public static int GetMicrophoneUseNum()
        {
            // When the key has never been written, this returns 0 if daily free voice is enabled
            // and MicDefaultNumber otherwise.
            return DataPersist.GetInt("MicroPhoneUseNum_", ClientStaticConfig.Instance.EnableDayFreeVoice ? 0 : ClientStaticConfig.Instance.MicDefaultNumber);
        }        
        
        private static void SetMicrophoneEverNum(int count)
        {
            DataPersist.SetInt("MicroPhoneEverNum_", count);
            // Once the lifetime count reaches PermanentVoiceNumber, the permanent flag is set
            // true. Nothing in this class sets it back to false.
            if (GetMicrophoneEverNum() >= ClientStaticConfig.Instance.PermanentVoiceNumber)
            {
                SetMirophoneEverState(true);
            }
        }

        public static int GetMicrophoneEverNum()
        {
            return DataPersist.GetInt("MicroPhoneEverNum_");
        }

        private static void SetMirophoneEverState(bool state)
        {
            DataPersist.SetInt("MicroPhoneEverState_", BoolToInt(state));
        }

        public static bool GetMicrophoEverState()
        {
           return IntToBool(DataPersist.GetInt("MicroPhoneEverState_"));
        }

        public static void SetLevelState(string _scenename)
        {
            // The flag is stored under "SCENE" plus the scene name.
            // MapConfigMgr.SetLevelCompleteProgress is called on every call, including when the
            // flag was already set.
            DataPersist.SetInt("SCENE"+_scenename,BoolToInt(true));
            MapConfigMgr.SetLevelCompleteProgress();
        }

        public static bool GetLevelState(string _scenename)
        {
            return IntToBool(DataPersist.GetInt("SCENE"+_scenename));
        }

        /// <summary>
        /// With use true, count is added to today's tries. With use false, the value is reset to 0,
        /// then replaced by count only when daily free voice is enabled.
        /// </summary>
        public static void SetDayMicrophoneNum(int count,bool use=true)
        {
            if (use)
            {
                DataPersist.SetInt("DAYVOICETRY_",GetDayMicrophoneNum() + count);
            }
            else
            {
                DataPersist.SetInt("DAYVOICETRY_",0);
                if (ClientStaticConfig.Instance.EnableDayFreeVoice)
                {
                    DataPersist.SetInt("DAYVOICETRY_",count);
                }
            }
        }

        public static int GetDayMicrophoneNum()
        {
            return DataPersist.GetInt("DAYVOICETRY_");
        }
        
        public static void SetSoundVolume(SoundType type, float value)
        {
            DataPersist.SetFloat($"SOUND_{type}", value);
        }

        public static float GetSoundVolume(SoundType type)
        {
            // A volume that has never been set reads as 1.
            return DataPersist.GetFloat($"SOUND_{type}",1);
        }
        
        public static void SetSkillCount(SkillType type,int count)
        {
            // Adds count to the stored total instead of replacing it.
            DataPersist.SetInt($"SKILL_{type}",GetSkillCount(type) + count);
        }

        public static int GetSkillCount(SkillType type)
        {
            return DataPersist.GetInt($"SKILL_{type}");
        }
        
        public static void SetSkillADCount(int count)
        {
            // Unlike SetSkillCount, this replaces the stored value.
            DataPersist.SetInt("SKILLAD_",count);
        }

        public static int GetSkillADCount()
        {
            return DataPersist.GetInt("SKILLAD_");
        }

        public static void SetControllerMode(ControllerMode mode)
        {
            DataPersist.SetInt("CONTROLLERMODE_",(int)mode);
        }
        
        public static ControllerMode GetControllerMode()
        {
            // Falls back to Button_Left when no mode has been saved.
            return (ControllerMode)DataPersist.GetInt("CONTROLLERMODE_",(int)ControllerMode.Button_Left);
        }

        private static bool IntToBool(int value)
        {
            return value > 0;
        }

        private static int BoolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static bool FirstLoginGame()
        {
            string key = "FIRSTLOGINGAME_";
            // The local long date text depends on the current culture. This returns true on the
            // first call of each calendar day and stores the date, so later calls that day return
            // false. A culture change also produces new text and counts as a new day.
            string currentTime = DateTime.Now.ToLongDateString();
            bool firstLogin = DataPersist.GetString(key,"") != currentTime;
            if (firstLogin)
            {
                DataPersist.SetString(key, currentTime);
            }

            return firstLogin;
        }
        
        public static bool UpdateMyName(string newName)
        {
            // Returns false without saving when the name is unchanged. A null newName throws here.
            if (newName.Equals(MyName))
                return false;
            MyName = newName;
            PlayerPrefs.SetString(K_NAME, newName);
            return true;
        }
    }
}
