/*
 * Restores baked lightmaps at runtime. Load installs the serialized textures as the global
 * lightmap set, gives each child renderer its stored index and scale-offset, statically batches a
 * fixed set of named children and then hides two of them. It returns an empty string on success or
 * when already loaded, and returns the logged error text when data is missing or mismatched. The
 * loaded flag is set only after every step passes, so a failed call can be retried.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Lightmap
{
    /// <summary>
    /// Holds one entry per renderer. Load reads only LightmapIndex and LightmapOffsetScale, and
    /// matches entries to renderers by position.
    /// </summary>
    [Serializable]
    public class LightmapSettingData
    {
        public GameObject GO;
        public string GOName;
        public int LightmapIndex;
        public Vector4 LightmapOffsetScale;
    }

    public class LightmapDataController : MonoBehaviour
    {
        [SerializeField]
        public List<Texture2D> LightmapTextureList = new List<Texture2D>();

        [SerializeField]
        public List<LightmapSettingData> LightmapSettingDataList = new List<LightmapSettingData>();

        private LightmapsMode mLightmapsMode;
        private bool mLightmapLoaded;

        public string Load()
        {
            if (mLightmapLoaded)
            {
                Debug.LogWarning("LoadingLightMap:ignore when already static batched");
                return string.Empty;
            }

            Debug.Log("LoadingLightMap: begin");
            LightmapSettings.lightmapsMode = mLightmapsMode;

            if (LightmapTextureList == null || LightmapTextureList.Count == 0)
            {
                string errormsg = string.Format("对象 <color=red>{0}</color> 绑定的光照贴图丢失", this.gameObject.name);
                Debug.LogError(errormsg);
                return errormsg;
            }

            // Texture i becomes global lightmap slot i, so each entry's LightmapIndex must be a
            // position in LightmapTextureList. The global lightmaps are replaced before the
            // setting list is checked, so a later error return leaves the new textures installed.
            LightmapData[] lightmapdatas = new LightmapData[LightmapTextureList.Count];
            for (int i = 0; i < LightmapTextureList.Count; i++)
            {
                lightmapdatas[i] = new LightmapData();
                lightmapdatas[i].lightmapColor = LightmapTextureList[i];
            }
            LightmapSettings.lightmaps = lightmapdatas;

            if (LightmapSettingDataList == null || LightmapSettingDataList.Count == 0)
            {
                string errormsg = string.Format("对象 <color=red>{0}</color> 的光照信息为空", this.gameObject.name);
                Debug.LogError(errormsg);
                return errormsg;
            }

            // Includes inactive children. Entry i goes to renderer i, so the hierarchy order must
            // match the order the list was filled in. Adding or removing a renderer changes the
            // count and makes Load fail.
            Renderer[] renders = base.GetComponentsInChildren<Renderer>(true);
            if (renders.Length == LightmapSettingDataList.Count)
            {
                for (int i = 0; i < renders.Length; i++)
                {
                    renders[i].lightmapIndex = LightmapSettingDataList[i].LightmapIndex;
                    renders[i].lightmapScaleOffset = LightmapSettingDataList[i].LightmapOffsetScale;
                } 
            }
            else
            {
                string errormsg = string.Format("Renderer渲染器数量<color=red>({0})</color>与lightmap信息数量<color=red>({1})</color>不匹配，无法显示", renders.Length,LightmapSettingDataList.Count);
                Debug.LogError(errormsg);
                return errormsg;
            }

            string[] staticBatchingNames = new string[]
            {
                "Wall_undamage","Wall_Door","Floor","Furniture","Sign","plant","posters","Wall_01"
            };

            foreach (string item in staticBatchingNames)
            {
                // Find takes a child name or a path. Names not present are skipped.
                Transform transform = this.gameObject.transform.Find(item);
                if (null != transform)
                {
                    StaticBatchingUtility.Combine(transform.gameObject);
                }
            }

            string[] hideNames = new string[]
            {
                "Furniture/Furniture_uncollision","plant"
            };
            // Runs after batching, so "plant" is first combined and then deactivated.
            foreach (var item in hideNames)
            {
                Transform transform = this.gameObject.transform.Find(item);
                if (null != transform)
                {
                    transform.gameObject.SetActive(false);
                }
            }

            mLightmapLoaded = true;
            Debug.Log("LoadingLightMap: end");
            return string.Empty;
        }
    }
}
