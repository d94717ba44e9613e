/*
 * Loads map configs from newline-separated JSON, counts completed levels, and picks maps by
 * weighted random draw. removeMap keeps maps out of the draw until ResetMap clears it.
 * completedProgress and isCompleteAllLevels are shared static state, updated by BeginInit and
 * SetLevelCompleteProgress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{

    public class MapConfig
    {
        public int Id;                  //地图ID
        public string MapName;          //地图名称
        public MapType MapType;         //地图类型
        public int Probability;         //抽取地图的概率
        public int Time;                //单局游戏时长
        public int SkillUse;            //道具使用情况
    }

    public static class MapConfigMgr
    {
        public static Dictionary<int, MapConfig> dict;
        public static List<int> removeMap = new List<int>();
        private static int completedProgress = 0;
        public static bool isCompleteAllLevels = false;
        public static void BeginInit(string jsonConfig)
        {
            dict = new Dictionary<int, MapConfig>();

            // Each non-blank line is one JSON object, and Trim also drops a trailing \r from CRLF
            // text.
            string[] lines = jsonConfig.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i].Trim();
                if (line == "")
                    continue;

                var cfg = ConfigHelper.ToObject<MapConfig>(line);
                // A repeated Id makes Add throw.
                dict.Add(cfg.Id, cfg);
                if(LocalDB.GetLevelState(cfg.MapName))
                {
                    completedProgress++;
                }
                
            }

            // With an empty config on first load, 0 equals 0 and the flag is set.
            if (completedProgress == dict.Values.Count)
                isCompleteAllLevels = true;
        }

        public static MapConfig TryGet(int id) => dict.TryGetValue(id, out MapConfig cfg) ? cfg : null;
        public static MapConfig[] GetAll() => dict.Values.ToArray();
        /// <summary>
        /// First throws when no maps are loaded.
        /// </summary>
        public static MapConfig GetOne() => dict.Values.First();
        public static int GetCount() => dict.Count;

        private static bool IsRemoveMap(int id)
        {
            for (var i = 0; i < removeMap.Count; i++)
            {
                if (id == removeMap[i]) { return true; }
            }
            return false;
        }

        //获取-概率-抽地图
        public static MapConfig GetRandomMap()
        {
            var probabilityCount = 0;

            foreach (var item in dict.Values)
            {
                if (!IsRemoveMap(item.Id))
                {
                    probabilityCount += item.Probability;
                }
            }

            // Random.Range with ints excludes the max, so randomNum runs from 0 to the total minus
            // 1.
            var randomNum = UnityEngine.Random.Range(0, probabilityCount);

            probabilityCount = 0;

            // Example: weights A=10, B=30 (removed) and C=60 give a total of 70; 0 to 9 picks A
            // and 10 to 69 picks C. A removed map adds nothing, so it can never be the first to
            // exceed randomNum.
            foreach (var item in dict.Values)
            {
                if (!IsRemoveMap(item.Id))
                {
                    probabilityCount += item.Probability;
                }

                if (randomNum < probabilityCount)
                {
                    return item;
                }
            }
            // Reached only when the total weight is zero, and then it returns the first map even
            // if that map was removed.
            return GetOne();
        }

        //去除地图
        public static void RemoveMap(int id)
        {
            // Duplicates are harmless, since IsRemoveMap only checks presence.
            removeMap.Add(id);
        }

        //重置地图
        public static void ResetMap()
        {
            removeMap.Clear();
        }

        //获取地图类型
        public static MapType GetMapType(int id)
        {

            if(!dict.TryGetValue(id,out MapConfig cfg))
            {
                return MapType.None;
            }
            return cfg.MapType;
        }

        public static void SetLevelCompleteProgress()
        {
            completedProgress = completedProgress + 1;
            // The flag is set only when the count equals the number of maps exactly.
            if (completedProgress == dict.Values.Count)
                isCompleteAllLevels = true;
        }
    }
}
